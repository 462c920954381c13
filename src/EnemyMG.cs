/*
 * Turret gun that, while activated and the helicopter is alive, turns toward the helicopter with a
 * turning speed that builds up and fires pooled rounds at a fixed interval. When idle it eases
 * back to its starting pose. Activate resets the shot timer and starts the shot sound, Update
 * aims, shoots and positions the 3D sound, and Shoot takes rounds from the ammoBox children and
 * flashes the muzzle. The sound instance is released when the round ends or the object is
 * disabled.
 */
using UnityEngine;

public class EnemyMG : MonoBehaviour {

	[Tooltip("Fire rate in rounds per second.")]
	public float rateOfFire;
	[Tooltip("How spread out the shooting is.")] 
	public float fireCone;
	[Tooltip("The ammo manager.")]
	public Transform ammoBox;
	[Tooltip("The weapon's muzzle mesh.")] 
	public Transform muzzleMesh;
	public bool isActive;
	
	private Transform tr;
	private GameObject gO;
	private float timer;
	private float rotSpeed;
	private bool firstShot;
	private GameObject ammo;
    private Quaternion startRot;

    public FMOD.Studio.EventInstance audio_shot;
    public FMOD.Studio.ParameterInstance audio_shot_distance;
    public FMOD.Studio.ParameterInstance audio_shot_reverb;

    void Start () {
		tr = transform;
		gO = gameObject;
		// Converts rounds per second into seconds between shots, so 4 becomes 0.25; from here on
		// the field holds the interval, not the rate.
		rateOfFire = 1f / rateOfFire;
		timer = Time.time;
		firstShot = true;
		startRot = tr.localRotation;
		muzzleMesh.renderer.enabled = false;

        //audio setup

        audio_shot = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Enemy_Shot);
        if (audio_shot != null)
        {
            audio_shot.getParameter("Distance", out audio_shot_distance);
            audio_shot.getParameter("Reverb", out audio_shot_reverb);
        }
    }
	
	void Update () {
		if (isActive && CGame.gameManager.isHeliAlive) {
			rotSpeed += Time.deltaTime;
			// Turning speed rises by one per second of tracking and is held to 2..20, so the aim
			// starts loose and tightens; the idle branch puts it back to 2.
			rotSpeed = Mathf.Clamp(rotSpeed, 2f, 20f);
			if (Time.time > timer + rateOfFire) {
				Shoot();
			}

			tr.rotation = Quaternion.Slerp(
				tr.rotation,
				Quaternion.LookRotation(
					CGame.gameManager.helicopter.transform.position - tr.position, 
					Vector3.up),
				Time.deltaTime * rotSpeed
			);

			// Limits pitch to 60 degrees up and 30 degrees down, which needs ClampAngle because
			// localEulerAngles reports 0..360.
			tr.localEulerAngles = new Vector3(
				ClampAngle(tr.localEulerAngles.x, -60f, 30f), 
				tr.localEulerAngles.y, 
				tr.localEulerAngles.z
			);
		} else {
			rotSpeed = 2f;
			tr.localRotation = Quaternion.Slerp(tr.localRotation, startRot, Time.deltaTime * 10f);
		}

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

	public void Activate (bool i) {
		isActive = i;
		if (isActive) {
			timer = Time.time;

            //sound
            if (audio_shot != null && User.IsVoiceEnabled)
            {
                audio_shot.start();
                if (audio_shot_reverb != null)
                {
                    audio_shot_reverb.setValue((CGame.gameManager != null && CGame.gameManager.isInCave) ? 1 : 0);
                }
            }
        }
        else
        {
            //sound
            if (audio_shot != null)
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

	void Shoot () {
		// The first call only schedules a half-second delay, so the first real shot comes that
		// delay plus one interval later, for example 0.75 s at 4 rounds per second.
		if (firstShot) {
			firstShot = false;
			timer = Time.time + 0.5f;
		} else {
			// With no round left the timer is not reset, so Shoot is retried every frame.
			if (ammoBox.childCount > 0) {
				ammo = ammoBox.GetChild(0).gameObject;
				ammo.transform.localEulerAngles = new Vector3(
					Random.Range(-fireCone, fireCone), 
					Random.Range(-fireCone, fireCone), 
					0f
				);
				ammo.SetActive(true);
				timer = Time.time;
				StartCoroutine(Muzzle());
			}
		}
	}

	/// <summary>
	/// Shows the muzzle mesh for 0.05 s with a random roll of 0..90 degrees, so repeated flashes
	/// look different.
	/// </summary>
	System.Collections.IEnumerator Muzzle () {
		muzzleMesh.localEulerAngles = new Vector3(
			muzzleMesh.localEulerAngles.x,
			muzzleMesh.localEulerAngles.y,
			Random.Range(0f, 90f)
		);
		muzzleMesh.renderer.enabled = true;
		yield return new WaitForSeconds(0.05f);
		muzzleMesh.renderer.enabled = false;
	}

	/// <summary>
	/// Angles below 90 or above 270 are moved into -180..180 along with the bounds, clamped, then
	/// returned to 0..360; 350 becomes -10, stays inside -60..30 and comes back as 350, while 290
	/// becomes -70, clamps to -60 and returns as 300.
	/// </summary>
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
}
