/*
 * Enemy jeep that, once told to attack, turns toward the helicopter on the ground plane and drives
 * at it while its EnemyMG fires. It swaps itself for a wreck when its life runs out, when it tips
 * over or when the player rams it. AttackHeli switches the gun and the chase flag, Update moves
 * the jeep and keeps the engine sound in step with the voice setting and the jeep's position, and
 * KillJeep runs the teardown a single time.
 */
using UnityEngine;
using System.Collections;

public class JeepController : MonoBehaviour {
    [Tooltip("Is the jeep stationary?")] 
	public bool stationary;
    [Tooltip("Jeep mount machine gun.")]
	public EnemyMG enemyMG;
	public float speed;
	public float life;
	public GameObject alive;
	public GameObject destroyed;

    private Transform tr;
    private int wIdx;
    private int cpIdx;

    private int frameC;
    private float frameCp;
    private float cpOffset;
    private Material[] newMats;

    private Vector3 mPos;
    private Vector3 tPos;
    private Quaternion nR;

	private bool attackStarted;
	private bool go;
	private bool isKilled;

    private FMOD.Studio.EventInstance audio_movement = null;
    private FMOD.Studio.ParameterInstance audio_movement_distance = null;
	
	void Start () {
		tr = transform;
		// Each jeep spawns with a random heading, keeping its pitch and roll.
		tr.eulerAngles = new Vector3(
			tr.eulerAngles.x,
			Random.Range(0f, 360f),
			tr.eulerAngles.z
		);

        InitVoices();
    }
	
	void Update () {
		if (!isKilled) 
        {
			if (go && CGame.gameManager.isHeliAlive) {
				// Both positions drop their height, so the jeep only yaws toward the helicopter
				// and never tilts its nose.
				tPos = new Vector3(
					CGame.gameManager.helicopter.transform.position.x, 
					0f, 
					CGame.gameManager.helicopter.transform.position.z
				);
				mPos = new Vector3(tr.position.x, 0f, tr.position.z);
				nR = Quaternion.LookRotation(tPos - mPos);
				tr.rotation = Quaternion.Slerp(
					tr.rotation, 
					nR, 
					Time.deltaTime * speed
				);
				// Speed doubles as turn rate and grows while chasing; it decays twice as fast, down to
				// zero, once the chase stops.
				speed += Time.deltaTime;
			} else {
				speed = Mathf.Max(speed - Time.deltaTime * 2f, 0f);
			}


			
            // Only moving jeeps clamp speed to 0..2 and drive forward. A stationary jeep just
            // turns, and its speed, used here only as turn rate, is not capped while chasing.
            if (!stationary) 
            {
				speed = Mathf.Clamp(speed, 0f, 2f);
				tr.Translate(Vector3.forward * Time.deltaTime * speed);
			}
			
			// A dot product below 0.5 means the up axis is more than 60 degrees from vertical,
			// which counts as overturned.
			if (life<=0 || Vector3.Dot(tr.up, Vector3.up) < 0.5f) {
				KillJeep();
			}

            //audio update

            if (!isKilled) //avoid doubleing move sound
            {
                //start
                if (User.IsVoiceEnabled)
                {
                    // Creating the sound when voices are on and destroying it when they are off
                    // keeps the engine in step with the user setting; for a stationary jeep
                    // InitVoices creates nothing, so this check runs each frame to no effect.
                    if (audio_movement == null)
                    {
                        InitVoices();
                    }
                }
                //stop
                else if (audio_movement != null)
                {
                    DestroyVoices();
                }
            }

            if (audio_movement != null)
            {
                audio_movement.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(gameObject));
            }
            if (audio_movement_distance != null)
            {
                audio_movement_distance.setValue(Mathf.Clamp(Vector3.Distance(tr.position, Camera.main.transform.position), 0f, 20f));
            }
        }
	}
    	
	/// <summary>
	/// Coroutine: starting sets go immediately, while stopping silences the gun at once but keeps
	/// the jeep chasing for 5 more seconds, or on if a new attack starts meanwhile.
	/// </summary>
	public IEnumerator AttackHeli (bool i) {
		if (i) {
			if (!attackStarted) {
				enemyMG.Activate(true);
				attackStarted = true;
			}
			//initiate attack
			go = true;
		} else {
			attackStarted = false;
			enemyMG.Activate(false);
			yield return new WaitForSeconds(5f);
			if (!attackStarted)
				go = false;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Projectile") {
			Ammo a = other.gameObject.GetComponent<Ammo>();
			// A trigger tagged Projectile is expected to carry an Ammo component; its damage
			// lowers life, and the check in Update acts on the result.
			life -= a.damage;
		}
    }
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            KillJeep();
        }
    }

    void OnDisable()
    {
        DestroyVoices();
    }

    void KillJeep () {
		if (!isKilled) {
			alive.SetActive(false);
			// Detaching the wreck keeps it in the scene after this object is deactivated, and the
			// isKilled guard limits explosion and KillConfirm to one time even if a ram and lethal
			// damage coincide.
			destroyed.transform.parent = null;
			destroyed.SetActive(true);
			isKilled = true;

            DestroyVoices();

			if (stationary) {
				SoundManager.Instance.PlayExplosion(tr, 15f);
            } else {
				SoundManager.Instance.PlayExplosion(tr, 25f);
			}
			if (CGame.gameManager.weapon != null) {
				CGame.gameManager.weapon.KillConfirm();
			}
			gameObject.SetActive(false);
		}
	}

    void InitVoices()
    {
        // Only moving jeeps get an engine sound.
        if (!stationary)
        {
            audio_movement = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Vehicle_Movement_01);
            if (audio_movement != null)
            {
                audio_movement.start();

                audio_movement.getParameter("Distance", out audio_movement_distance);
            }
        }
    }

    void DestroyVoices()
    {
        if (audio_movement != null)
        {
            audio_movement.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            audio_movement.release();
            audio_movement = null;
            audio_movement_distance = null;
        }
    }
}
