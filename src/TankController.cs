/*
 * Enemy tank that, once told to attack, turns and drives toward the helicopter on the ground plane
 * while its RocketShooter fires. It animates wheel and track materials by swapping frames at a
 * pace that follows its speed. It becomes a wreck when its life reaches zero or it tips over.
 * AttackHeli switches the launcher and the chase flag, Update handles movement, material frames,
 * the engine sound and the kill check, and KillTank runs the teardown a single time.
 */
using UnityEngine;
using System.Collections;

public class TankController : MonoBehaviour {
    [Tooltip("Is the tank stationary?")]
	public bool stationary;
    [Tooltip("Wheels!")]
	public wheel wheelControl;
    [Tooltip("The tank's rocket shooter.")]
	public RocketShooter rocketShooter;
    [Tooltip("Caterpillar control!")]
	public wheel cPControl;
	public float speed;
	public float life;
	public GameObject alive;
	public GameObject destroyed;
	public Renderer body;

    private Transform tr;
    private int wIdx;
    private int cpIdx;

    private float frameC;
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
        // Working array of the body's material slots; Update overwrites the wheel and track slots
        // and assigns the whole array back.
        newMats = body.sharedMaterials;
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
			// A stationary tank neither turns nor moves and its materials stay fixed, yet it can
			// still be destroyed and its launcher still aims by itself.
			if (!stationary) {
				if (go && CGame.gameManager.isHeliAlive) {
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
						Time.deltaTime
					);
					speed += Time.deltaTime;
				} else {
					speed -= Time.deltaTime * 2f;
				}
				speed = Mathf.Clamp(speed, 0f, 2f);
				tr.Translate(Vector3.forward * Time.deltaTime * speed);
				//texture mat is animatin
				frameC += Time.deltaTime * speed;
				frameCp += Time.deltaTime * speed;
				
				if (frameC > 0.3f) {
					wIdx++;
					frameC = 0f;
				}
				if (frameCp > 0.15f) {
					cpIdx++;
					frameCp = 0f;
				}
				
				// Wrapping keeps each index inside its frame list; both lists must be non-empty or
				// the modulo throws.
				wIdx = wIdx % wheelControl.frameMaterial.Length;
				cpIdx = cpIdx % cPControl.frameMaterial.Length;
				
				newMats[wheelControl.materialID] = wheelControl.frameMaterial[wIdx];
				newMats[cPControl.materialID] = cPControl.frameMaterial[cpIdx];
				body.materials = newMats;
			}

			if (!isKilled) //avoid doubleing move sound
            {
                //start
                if (User.IsVoiceEnabled)
                {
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


			// A dot below 0.5 puts the up axis more than 60 degrees off vertical, which counts as
			// tipped over.
			if (life <= 0f || Vector3.Dot(tr.up, Vector3.up) < 0.5f) {
				KillTank();
			}

            //audio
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
	/// Starting sets go immediately; stopping disables the launcher at once but keeps the chase for
	/// 5 more seconds, or on if a new attack starts meanwhile.
	/// </summary>
	public IEnumerator AttackHeli (bool i) {
		if (i) {
			if (!attackStarted) {
				rocketShooter.Activate(true);
				attackStarted = true;
			}
			//initiate attack
			go = true;
		} else {
			attackStarted = false;
			rocketShooter.Activate(false);
			yield return new WaitForSeconds(5f);
			if (!attackStarted)
				go = false;
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Projectile") {
			Ammo a = other.gameObject.GetComponent<Ammo>();
			life -= a.damage;
		}
	}

    void OnDisable()
    {
        DestroyVoices();
    }

    /// <summary>
    /// The isKilled guard limits teardown to one run. Detaching the wreck keeps it visible after
    /// deactivation, and the OnDisable that follows finds the sound already released.
    /// </summary>
    void KillTank () {
		if (!isKilled) {
			alive.SetActive(false);
			destroyed.transform.parent = null;
			destroyed.SetActive(true);
			isKilled = true;

            DestroyVoices();


            SoundManager.Instance.PlayExplosion(tr, 35f);

            if (CGame.gameManager.weapon != null) {
				CGame.gameManager.weapon.KillConfirm();
			}
			gameObject.SetActive(false);
		}
	}

    void InitVoices()
    {
        audio_movement = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Vehicle_Movement_03);
        if (audio_movement != null)
        {
            audio_movement.start();

            //distance
            audio_movement.getParameter("Distance", out audio_movement_distance);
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

	/// <summary>
	/// Describes one animated material slot: materialID indexes the body's materials and
	/// frameMaterial holds the frames cycled into it; it is serializable so it can be set in the
	/// inspector.
	/// </summary>
	[System.Serializable]
	public class wheel {
		public Material[] frameMaterial;
		public int materialID;
	}
}
