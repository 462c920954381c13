/*
 * Trigger zone where the player helicopter unloads soldiers and repairs, and where hooked cargo is
 * handed in. calledSave makes unloading start once per visit; leaving clears it and cancels
 * unloading.
 */
using UnityEngine;

public class SafeZone : MonoBehaviour 
{
	bool calledSave;

	void Start()
	{
		calledSave = false;
	}
	
	void OnTriggerStay(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Helicopter heli = other.GetComponent<Helicopter>();
			if (calledSave == false)
			{
				if (CGame.gameManager.mission.Mode == Mission.eMissionMode.RescueHostages || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj)
				{
					// Unloading waits until the helicopter is at 1.4 or lower.
					if (heli.altitude <= 1.4f)
					{
						heli.soldierCollector.StartSave(transform);
						calledSave = true;
					}
				}
				CGame.gameManager.InSafeZone(true);
			}
			// Heals 0.4% of maxHealth per physics step. With maxHealth 200, that is 0.8.
			heli.AddHealth(0.4f*(CGame.gameManager.maxHealth/100f), GameManager.eDeathType.none);
		}
		else if (other.gameObject.tag == "SavedCargo")
		{	
			// Changing the tag stops the same cargo from being delivered again.
			other.gameObject.tag = "Saved";
			CargoCollector cG = GameObject.Find("hook").GetComponent<CargoCollector>();
			cG.SetFree();
			Destroy(other.GetComponent<FixedJoint>());
			CGame.gameManager.CargoSaved();
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Helicopter heli = other.GetComponent<Helicopter>();
			heli.soldierCollector.CancelSave();
			calledSave = false;
			CGame.gameManager.InSafeZone(false);
		}
	}
}
