/*
 * Seats soldiers in fixed slots. A "Soldier"-tagged collider entering the trigger takes the first
 * free slot. The friendly collector on the helicopter reports boarding and unloading to the game
 * manager; a non-friendly collector with a convoy parent clears the convoy's target. Unloading is
 * the EmptySlots coroutine, started and stopped by name through StartSave and CancelSave.
 */
using UnityEngine;
using System.Collections;

public class SoldierCollector : MonoBehaviour 
{
	public bool isFull;
	public bool isEmpty;
	public slot[] slots;
	public bool isFriendly;
	public GameObject signal;
	public GameObject[] carrierMesh;
	
	[System.Serializable]
	public class slot
	{
		public Transform position;
		public bool isStanding;
		public bool isTaken;
	}
	
	void Start()
	{
		if (isFriendly && (CGame.gameManager.mission.Mode == Mission.eMissionMode.RescueHostages || CGame.gameManager.mission.Mode == Mission.eMissionMode.Convoj))
		{
			CGame.gameManager.hud.SetHeliMax(slots.Length);
			// Both entries 0 and 1 are used, so a non-empty carrierMesh needs at least two.
			if (carrierMesh.Length > 0) 
			{
				carrierMesh[0].SetActive(true);
				carrierMesh[1].SetActive(true);
			}
		}
		else if (isFriendly && CGame.gameManager.mission.Mode == Mission.eMissionMode.Cargo && carrierMesh.Length > 0)
		{
			carrierMesh[0].SetActive(false);
			carrierMesh[1].SetActive(false);
		}
		
		isEmpty = true;
		if (signal) 
			signal.SetActive(false);
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Soldier"))
		{
			Soldier soldier = other.GetComponent<Soldier>();
			bool wasEnabled = soldier.enabled;
			DisableIfNotVisible vis = soldier.GetComponentInChildren<DisableIfNotVisible>();
			
			if (!wasEnabled)
			{
				// A disabled soldier is restored through OnBecameVisible before it is seated. If
				// no slot is free, OnBecameInvisible is called at the end to undo it.
				vis.OnBecameVisible();
			}
			
			if (!isFriendly && transform.parent.CompareTag("Convoy"))
			{
				JeepConvoy jConvoy = transform.parent.GetComponent<JeepConvoy>();
				jConvoy.target = null;
			}
			
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i].isTaken == false)
				{
					if (isFriendly)
					{
						CGame.gameManager.SoldierOnHeli();
					}
					soldier.GrabSlot(slots[i].isStanding, slots[i].position);
					slots[i].isTaken = true;
					if (isFriendly || isFull == false)
					{
						soldier.GoToHeli(false);
					}
					// Full once every slot is taken; a cancelled unloading can leave later slots
					// taken, so the slot filled last need not be the last one.
					if (System.Array.TrueForAll(slots, s => s.isTaken))
					{
						isFull = true;
					}
					isEmpty = false;
					if (signal) 
						signal.SetActive(true);
					// Only one slot is filled per trigger entry.
					return;
				}
			}
			if (!wasEnabled)
			{
				vis.OnBecameInvisible();
			}
		}
	}

	public IEnumerator EmptySlots(Transform t)
	{
		// Friendly mode: each seated soldier runs to t, is counted as saved, frees its slot, and
		// the next one waits 1 second, so CancelSave can stop partway. Non-friendly mode: convoy
		// soldiers are sent to the player helicopter.
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i].isTaken)
			{
				Soldier soldier = slots[i].position.GetComponentInChildren<Soldier>();
				if (soldier)
				{
					if (isFriendly)
					{
						soldier.BeSaved(t);
						CGame.gameManager.SoldierSaved(soldier);
						slots[i].isTaken = false;
						yield return new WaitForSeconds(1);
					}
					else
					{
						soldier.SavedFromConvoy();
					}
				}
				
			}
			isFull = false;
		}
		isEmpty = true;
		if (signal) 
			signal.SetActive(false);
	}
	
	public void StartSave (Transform t)
	{
		// Started by name so CancelSave's StopCoroutine with the same name can stop it.
		StartCoroutine("EmptySlots", t);
	}
	
	public void CancelSave()
	{
		StopCoroutine("EmptySlots");
	}
}
