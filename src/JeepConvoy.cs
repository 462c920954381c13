/*
 * Convoy jeep that drives along the ConvoyManager waypoints while the game is in progress and
 * detours toward a soldier target when one is set. If it reaches the end of its route still
 * carrying soldiers, the mission fails. SoldierCapturer writes the target, waypoint triggers
 * advance wpIdx through CheckWPIdx, and KillJeep spawns a replacement convoy and releases the
 * collected soldiers at the wreck. AttackHeli switches only the mounted gun and never affects the
 * route.
 */
using UnityEngine;
using System.Collections;

public class JeepConvoy : MonoBehaviour {
	[Tooltip("JeepConvoy mount machine gun.")]
	public EnemyMG enemyMG;
	public SoldierCollector collector;
    [Tooltip("Trigger for soldiers, added as extra in case soldier collector doesn't work as planned.")]
    public SoldierCapturer soldierTrigger;

    [Tooltip("Add to follow jeep without collecting hostages.")] 
	public Transform target;
	public float speed;
	public float life;
	public GameObject alive;
	public GameObject destroyed;

    private Transform tr;
    private ConvoyManager cM;
    private Transform targetTr;
    private int wpIdx;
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
		// The manager is looked up by root path, so an object named ConvoyManager carrying that
		// component must sit at the hierarchy root.
		cM = GameObject.Find("/ConvoyManager").GetComponent<ConvoyManager>();
		tr = transform;
		tr.eulerAngles = new Vector3(
			tr.eulerAngles.x,
			Random.Range(0f, 360f),
			tr.eulerAngles.z
		);
		go = true;
		wpIdx = 0;
		targetTr = cM.waypoints[wpIdx];

        //init voices
        InitVoices();
    }
	
	void Update () {
		if (go && !isKilled) {
			if (CGame.gameManager.State == GameManager.eState.inprogress) {
				// With a collector, a soldier target is followed only while the collector has
				// room; once it is full, or when no target is set, the jeep heads for the current
				// waypoint. Without a collector, any set target wins.
				if (collector) {
					if (target && !collector.isFull) {
						targetTr = target;
					} else {
						targetTr = cM.waypoints[wpIdx];
					}
				} else {
					if (target) {
						targetTr = target;
					} else {
						targetTr = cM.waypoints[wpIdx];
					}
				}
				tPos = new Vector3(targetTr.position.x, 0f, targetTr.position.z);
				mPos = new Vector3(tr.position.x, 0f, tr.position.z);
				nR = Quaternion.LookRotation(tPos - mPos);
				tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime * speed);
				speed += Time.deltaTime;
				// Speed never decays here: it climbs by one per second to 1.5 and stays there,
				// also serving as turn rate.
				speed = Mathf.Clamp(speed, 0f, 1.5f);
				tr.Translate(Vector3.forward * Time.deltaTime * speed);
				// Damage and rollover are checked only while the game is in progress.
				if (life <= 0f || Vector3.Dot(tr.up, Vector3.up) < 0.5f) {
					KillJeep();
				}
			}

            //voice update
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
	/// Only the gun is switched, and only when one is assigned; go is left untouched, so the convoy
	/// keeps driving either way.
	/// </summary>
	public IEnumerator AttackHeli (bool i) {
		if (enemyMG) {
			if (i) {
				if (!attackStarted) {
					enemyMG.Activate(true);
					attackStarted = true;
				}
			} else {
				attackStarted = false;
				enemyMG.Activate(false);
				yield return new WaitForSeconds(5f);
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Projectile") {
			Ammo a = other.gameObject.GetComponent<Ammo>();
			life -= a.damage;
		} else if (other.CompareTag("Waypoint")) {
			// The returned index is that of the touched waypoint, so the jeep aims for the next
			// one; touching waypoint 2 sets wpIdx to 3. A result of -1 stops the convoy.
			wpIdx = cM.CheckWPIdx(other.transform);
			if (wpIdx != -1) {
				wpIdx++;
			} else {
				Stop();
			}
		}
	}

    void OnDisable()
    {
        DestroyVoices();
    }

    void KillJeep () {
		if (!isKilled) {
			// A jeep with a collector spawns the next convoy and empties its slots at this
			// position before the collector and soldier trigger are switched off.
			if (collector) {
				cM.SpawnNewConvoy();
				StartCoroutine(collector.EmptySlots(tr));
				collector.gameObject.SetActive(false);
				soldierTrigger.gameObject.SetActive(false);
			}
			alive.SetActive(false);
			destroyed.transform.parent = null;
			destroyed.SetActive(true);
			isKilled = true;

			DestroyVoices();


            SoundManager.Instance.PlayExplosion(tr, 25f);

            if (CGame.gameManager.weapon != null) {
				CGame.gameManager.weapon.KillConfirm();
			}
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stopping while soldiers are still held during play fails the mission with the hostages death
	/// type; an empty collector, or none at all, just parks the jeep.
	/// </summary>
	void Stop () {
		go = false;
		if (collector && !collector.isEmpty && CGame.gameManager.State == GameManager.eState.inprogress) {
			CGame.gameManager.deathType = GameManager.eDeathType.hostages;
			CGame.gameManager.ChangeState(GameManager.eState.failed);
		}
	}


    void InitVoices()
    {
        audio_movement = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Vehicle_Movement_02);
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
}
