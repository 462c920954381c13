/*
 * Turns a trigger collider into one of three zones chosen by awakeType. A Soldiers zone sends
 * tagged soldiers toward the helicopter on entry and back on exit, and fires flares that enter it.
 * An Enemies zone tells tanks, jeeps and convoys to attack the helicopter while they stay inside
 * and to stop when they leave. A CameraTarget zone points both camera managers at whatever stays
 * inside, except flares and saved objects, and resets them when anything leaves.
 */
using UnityEngine;

public class AwakeTrigger : MonoBehaviour {
    public enum tType { Soldiers = 0, Enemies = 1, CameraTarget = 2 }

    public tType awakeType;

	void Start () {
	}

    void OnTriggerEnter(Collider other)
    {
        // Only Soldiers zones react on entry; the other zone types act in OnTriggerStay and
        // OnTriggerExit.
        if (awakeType == tType.Soldiers)
        {
            if (other.gameObject.tag == "Soldier")
            {
                Soldier sc = other.GetComponent<Soldier>();

                sc.GoToHeli(true);
            }
            else if (other.gameObject.tag == "Flare")
            {
                SoldierFlare sF = other.GetComponent<SoldierFlare>();
                sF.Shoot();
            }
        }
    }

    /// <summary>
    /// Runs every physics step while a collider remains inside, so both camera targets are set
    /// again and a new AttackHeli(true) coroutine is started on each step for as long as an enemy
    /// stays.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (awakeType == tType.CameraTarget)
        {
            if (!other.CompareTag("Flare") && !other.CompareTag("Saved"))
            {
                CGame.cameraManager.SetTarget(other.transform);
                CGame.cameraManager1.SetTarget(other.transform);
            }
        }

        if (awakeType == tType.Enemies && other.gameObject.tag == "Tank")
        {
            TankController sc = other.GetComponent<TankController>();
            
            if (sc)
            {
                StartCoroutine(sc.AttackHeli(true));
            }
        }
        else if (awakeType == tType.Enemies && other.gameObject.tag == "Jeep")
        {
            JeepController sc = other.GetComponent<JeepController>();

            if (sc)
            {
                StartCoroutine(sc.AttackHeli(true));
            }
        }
        else if (awakeType == tType.Enemies && other.gameObject.tag == "Convoy")
        {
            JeepConvoy sc = other.GetComponent<JeepConvoy>();

            if (sc)
            {
                StartCoroutine(sc.AttackHeli(true));
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (awakeType == tType.Soldiers && other.gameObject.tag == "Soldier")
        {
            Soldier sc = other.GetComponent<Soldier>();

            sc.GoToHeli(false);
        }
        else if (awakeType == tType.Enemies && other.gameObject.tag == "Tank")
        {
            TankController sc = other.GetComponent<TankController>();

            StartCoroutine(sc.AttackHeli(false));
        }
        else if (awakeType == tType.Enemies && other.gameObject.tag == "Jeep")
        {
            JeepController sc = other.GetComponent<JeepController>();

            StartCoroutine(sc.AttackHeli(false));
        }
        else if (awakeType == tType.Enemies && other.gameObject.tag == "Convoy")
        {
            JeepConvoy sc = other.GetComponent<JeepConvoy>();

            if (sc)
            {
                StartCoroutine(sc.AttackHeli(false));
            }
        }

        // Both cameras are reset on any exit, whatever the leaving collider's tag.
        if (awakeType == tType.CameraTarget)
        {
            CGame.cameraManager.ResetTarget();
            CGame.cameraManager1.ResetTarget();
        }
    }
}
