/*
 * Rocket turret that, while active and the helicopter is alive, yaws its base toward the
 * helicopter, aims rocketHolder at it within a fixed pitch band and runs the Shoot coroutine once
 * each interval has passed. Shoot shows a warning line and casts a ray along the holder. If the
 * ray hits the player, it waits half a second, then sounds the rocket and alarm and launches the
 * holder's first child rocket. Activate restarts the timer, or hides the line and stops the sound.
 */
using UnityEngine;
using System.Collections;

public class RocketShooter : MonoBehaviour {
    [Tooltip("Where rocket warning line originates from.")]
	public Transform rocketHolder;

    private Transform tr;
	private Vector3 mXPos;
	private Vector3 tXPos;
	private Vector3 mYPos;
	private Vector3 tYPos;
	private Quaternion nXR;
	private Quaternion nYR;

	[Tooltip("Fire rate in rounds per second.")] 
	public float rateOfFire;
	public float timer;
	private bool isActive;

	private GameObject[] rockets;
	private GameObject nextRocket;

    private LineRenderer rHLine;

    private bool isShooting;

    public FMOD.Studio.EventInstance audio_shot;
    public FMOD.Studio.ParameterInstance audio_shot_distance;
    public FMOD.Studio.ParameterInstance audio_shot_reverb;

    void Start () {
		tr = transform;
		timer = Time.time;
		rHLine = rocketHolder.GetComponent<LineRenderer>();
		rHLine.enabled = false;
        isShooting = false;

        //audio setup

        audio_shot = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Enemy_Rocket);
        if (audio_shot != null)
        {
            audio_shot.getParameter("Distance", out audio_shot_distance);
            audio_shot.getParameter("Reverb", out audio_shot_reverb);
        }
    }
	
	void Update () {
		if (isActive && CGame.gameManager.isHeliAlive) {
			if (Time.time > timer + rateOfFire) {
				StartCoroutine(Shoot());
			}
			
			tYPos = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0f, CGame.gameManager.helicopter.transform.position.z);
			mYPos = new Vector3(tr.position.x, 0f, tr.position.z);
			nYR = Quaternion.LookRotation(tYPos-mYPos);
			tr.rotation = Quaternion.Slerp(tr.rotation, nYR, Time.deltaTime * 5f);
			
			// Keeps the base level so only yaw remains; pitch belongs to rocketHolder.
			tr.localEulerAngles = new Vector3(0f,tr.localEulerAngles.y, 0f);
			
			rocketHolder.LookAt(CGame.gameManager.helicopter.transform);
			// Pitch is held to 300..340, that is 20 to 60 degrees above horizontal. For example,
			// 350 shifts to -10 against bounds -60..-20 and returns as 340, while 200 falls
			// outside the shifted range and clamps straight to 300.
			rocketHolder.localEulerAngles = new Vector3(
				ClampAngle(rocketHolder.localEulerAngles.x,300f,340f),
				0f,
				0f
			);
		}

        // A Shoot attempt that did not reach the player can leave the warning line on, so it is
        // hidden once the helicopter dies.
        if(CGame.gameManager != null && !CGame.gameManager.isHeliAlive && rHLine.enabled)
                rHLine.enabled = false;

        //audio update
        if (audio_shot != null)
        {
            audio_shot.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes(gameObject));
        }
        if (audio_shot_distance != null)
        {
            audio_shot_distance.setValue(Mathf.Clamp(Vector3.Distance(tr.position, Camera.main.transform.position), 0f, 20f));
        }

        if (CGame.gameManager == null || CGame.gameManager.State == GameManager.eState.failed ||
            CGame.gameManager.State == GameManager.eState.success)
        {
            DestroyAudioShot();
        }
    }
	
	float ClampAngle (float angle, float min, float max) {
		if (angle < 90f || angle > 270f) {
			if (angle > 180f) angle -= 360f;
			if (max > 180f) max -= 360f;
			if (min > 180f) min -= 360f;
		}
		angle = Mathf.Clamp(angle, min, max);
		if (angle < 0f) angle += 360f;
		return angle;
	}
	
	public void Activate (bool i) {
		isActive = i;
		if (isActive) {
			// A fresh activation waits a full rateOfFire before the first attempt.
			timer = Time.time;
		} else {
			rHLine.enabled = false;

            //sound
            if(audio_shot != null)
            {
                audio_shot.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
		}
	}

    void DestroyAudioShot()
    {
        if (audio_shot != null)
        {
            audio_shot.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            audio_shot.release();
            audio_shot = null;
        }
    }

    void OnDisable()
    {
        DestroyAudioShot();
    }

    IEnumerator Shoot () {
        // Update starts a new coroutine every frame once the interval has passed; this flag makes
        // any call arriving while one is running, including during its half-second wait, return at
        // once.
        if (!isShooting)
        {
            isShooting = true;
            rHLine.enabled = true;
            RaycastHit hit = new RaycastHit();
            // The ray reaches 300 units. If it hits nothing, or hits the player while no rocket is
            // left, the timer is unchanged, so the attempt repeats next frame with the line still
            // shown.
            if (Physics.Raycast(rocketHolder.position, rocketHolder.forward, out hit, 300f))
            {
                if (hit.transform.tag == "Player")
                {
                    if (rocketHolder.childCount > 0) {
                        nextRocket = rocketHolder.GetChild(0).gameObject;
                        
                        //wait for a bit
                        yield return new WaitForSeconds(0.5f);

                        //sound
                        if (audio_shot != null && User.IsVoiceEnabled)
                        {
                            audio_shot.start();
                            if (audio_shot_reverb != null)
                            {
                                audio_shot_reverb.setValue((CGame.gameManager != null && CGame.gameManager.isInCave) ? 1 : 0);
                            }
                        }

                        if (CGame.gameManager != null)
                        {
                            CGame.gameManager.PlayAlarmSound();
                        }
                        nextRocket.SetActive(true);
                        rHLine.enabled = false;
                        timer = Time.time;
                    }
                }
                else
                {
                    // Setting the timer one second back makes the next attempt come one second
                    // early, for example after 2 s with rateOfFire 3.
                    timer = Time.time - 1f;
                }
            }

            isShooting = false;
        }
	}
}
