/*
 * Flies and tracks the player helicopter each frame. Update uses rigidbody speed to spin the
 * rotors and drive the FMOD rotor sound, eases pitch back to level, and treats a slow, tipped-over
 * helicopter as crashed. It also raycasts down to set the tunnel flag, altitude and ground dust.
 * FixedUpdate adds a constant lift force. Collisions and triggers change the health kept on the
 * game manager, and every death goes through KillHeli, which runs once, leaves the wreck and
 * passengers or cargo behind and fails the mission. Outside level 0, LateUpdate scales damage
 * smoke and checks achievement conditions.
 */
using UnityEngine;
using System.Collections.Generic;
using FMOD.Studio;

public class Helicopter : MonoBehaviour 
{
	public HelicopterInfo.eType Type;
	public Transform rotorMain;
	public Transform rotorSecondary;
	public float velocity;
	public float altitude;
	public Vector3 WeaponPosition;
	public float liftForce;
	public float torqueForce;
	public float proTorqueForce;
	public float maxRot;
	public float maxDeTorque;
	public GameObject playable;
	public GameObject destroyed;
	public SoldierCollector soldierCollector;
	public ParticleSystem dust;
	public ParticleSystem smoke;
	public ParticleSystem treeHit;
	Color dustColor;
	public LayerMask groundLayer;
	public float maxHealth;
	public List<AwakeTrigger> awakeTriggers;
	float extraLift;
	bool asleep;
	[HideInInspector]
	public bool isLanded = true;
	Transform tr;
	Rigidbody r;
	bool isKilled;
	int levelN;
	/// <summary>
	/// Tree-hit timer in seconds; -1 means no timer is running. TreeHit sets it to 0 and
	/// CheckTreeHit counts it up.
	/// </summary>
	float _lastTreeHit = -1f;
	public HelicopterInfo Info;
	 EventInstance rotorSound;
	 ParameterInstance rotorDistance;
	 ParameterInstance rotorSpeed;
	 ParameterInstance rotorReverb;
	/// <summary>
	/// Not serialized, so it is only set at runtime; KillHeli checks it for null.
	/// </summary>
	[System.NonSerializedAttribute]
	public HeliWeapon weapon;
	
	Vector3 actualEulerAngle = Vector3.zero;
	public GameObject glass;
	float cameraDistance;
	/// <summary>
	/// Makes sure CheckBuddha reports its achievement at most once.
	/// </summary>
	bool buddhaChecked = false;
	/// <summary>
	/// Counts the turns CheckRotation detects; it is never reset.
	/// </summary>
	int rotateCounter;
	/// <summary>
	/// Roll state for CheckRotation, always 0, 90, 180 or 270.
	/// </summary>
	int actualRotation;
	bool justTurned;
	
	void Awake()
	{
		// Looked up in Awake so Info exists before any Start runs. It is null for None and
		// TheCrane, which have no catalog entry.
		Info = HelicopterInfo.GetHelicopterInfo(Type);
	}
	
	void Start()
	{
		// Only the particle GameObjects are turned off, so Update and LateUpdate can still set
		// properties on the components they reference.
		if (CGame.IsSlowDevice())
		{
			dust.gameObject.SetActive(false);
			smoke.gameObject.SetActive(false);
			treeHit.gameObject.SetActive(false);
			Destroy(glass);
		}
		extraLift = 1f;
		// Level 0 counts as non-gameplay here. There the collector stays off, ground collisions
		// are ignored and LateUpdate does nothing.
		levelN = Application.loadedLevel;
		tr = transform;
		r = rigidbody;
		if (levelN != 0) {
			soldierCollector.gameObject.SetActive(true);
		}
		else {
			soldierCollector.gameObject.SetActive(false);
		}
		isKilled = false;
		// Saved so a hit on a "Ground"-tagged surface can restore the tint after a non-ground
		// surface turned the dust white.
		dustColor = dust.startColor;
		InitVoices();
 	}
	
	void Update()
	{
		velocity = r.velocity.magnitude;
		if (rotorSound != null)
		{
			var attributes = FMOD.Studio.UnityUtil.to3DAttributes(this.gameObject);
			rotorSound.set3DAttributes(attributes);
			if (rotorSpeed != null) 
			{
				// Speed 0.1 per m/s, clamped to 0..1. For example, 4 m/s gives 0.4, and anything
				// from 10 m/s up gives 1.
				rotorSpeed.setValue(Mathf.Clamp(velocity*0.1f, 0, 1));
			}
			cameraDistance = Vector3.Distance(tr.position, Camera.main.transform.position);
			if (rotorDistance != null) 
			{
				// Camera distance is capped at 20, so the parameter stops changing beyond that
				// range.
				rotorDistance.setValue(Mathf.Clamp(cameraDistance, 0, 20.0f));
			}
		}
		// Each frame moves the x (pitch) angle a deltaTime fraction of the way to 0 and leaves yaw
		// and roll alone.
		tr.localEulerAngles = new Vector3(Mathf.LerpAngle(tr.localEulerAngles.x, 0, Time.deltaTime), tr.localEulerAngles.y, tr.localEulerAngles.z);
		// Degrees per second = velocity*100 + 1000. At 5 m/s that is 1500. The tail rotor spins at
		// the same rate in the opposite direction.
		rotorMain.Rotate(Vector3.up * Time.deltaTime * (velocity * 100f + 1000f));
		rotorSecondary.Rotate(Vector3.up * Time.deltaTime * (-velocity * 100f -1000f));
		// A dot product below 0.5 means the up axis is tilted more than 60 degrees from vertical.
		// Combined with a speed of 0.3 or less, the helicopter is lying on its side.
		if (velocity <= 0.3f && Vector3.Dot(tr.up, Vector3.up) < 0.5f)
		{
			KillHeli(GameManager.eDeathType.crash);
		}
		RaycastHit rHit = new RaycastHit();
		// The ray starts 10000 units up, so it finds the highest ground surface above this spot.
		// If that surface is above the helicopter, the helicopter is under geometry and counts as
		// being in a tunnel.
		if (Physics.Raycast(tr.position + new Vector3(0,10000,0), -Vector3.up, out rHit, float.MaxValue, groundLayer.value))
		{
			if (rHit.point.y < tr.position.y)	//hits the ground from above
			{
				CGame.gameManager.isInTunnel = false;
			}
			else
			{
				CGame.gameManager.isInTunnel = true;
			}
			// The second ray runs only in a tunnel (short-circuit), and then rHit becomes the
			// floor within 300 units below. Otherwise the first hit is kept.
			if (rHit.point.y < tr.position.y || Physics.Raycast(tr.position, -Vector3.up, out rHit, 300.0f, groundLayer.value))
			{
				// The ray is vertical, so this distance is the height above the hit point.
				altitude = Vector3.Distance(transform.position, rHit.point);
				if (altitude < 8.0f)
				{
					dust.enableEmission = true;
					// Emission falls linearly with altitude: 150 at 0, 76 at 4, 2 just under 8. At
					// 8 or more, emission is off.
					dust.emissionRate = 150-18.5f*altitude;
				}
				else
				{
					dust.enableEmission = false;
				}
				dust.transform.position = rHit.point;
				// A fixed world rotation, so the helicopter's tilt does not tilt the dust emitter.
				dust.transform.eulerAngles = new Vector3(270, 0, 0);
				if (rHit.transform.gameObject.tag == "Ground")
				{
					dust.startColor = dustColor;
				}
				else
				{
					dust.startColor = new Color(1,1,1,1);
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		// The force is applied in local space, so tilting the body turns part of the lift into
		// horizontal thrust.
		r.AddRelativeForce(Vector3.up*0.5f*liftForce);
	}
	
	void LateUpdate()
	{
		if (levelN != 0)
		{
			// For example, a LifeRatio of 0.25 gives a smoke size of 0.75 and 15 particles per
			// second.
			float smokerate = 1-CGame.gameManager.LifeRatio();
			smoke.startSize = smokerate;
			smoke.emissionRate = smokerate*20;
			CheckRotation();
			CheckTreeHit();
			CheckBuddha();
		}
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "Ground" && levelN != 0)
		{
			// Damage is 2*v² and only applies above 3 m/s. At 5 m/s it removes 50 health. isLanded
			// is set on any ground contact, fast or slow.
			if (velocity > 3)
			{
				CGame.gameManager.AddHealth(-velocity*velocity*2f);
				Debug.Log("Ground Hit!");
			}
			if (CGame.gameManager.health <= 0)
			{
				KillHeli(GameManager.eDeathType.crash);
			}	
			isLanded = true;	
		}
		else if (other.gameObject.tag == "Tank")
		{
			// Hitting a tank or a jeep kills at once, whatever the health.
			KillHeli(GameManager.eDeathType.collideWithTank);
		}
		else if (other.gameObject.tag == "Jeep")
		{
			KillHeli(GameManager.eDeathType.collideWithJeep);
		}
		else if (other.gameObject.tag == "Projectile")
		{
			// Enemy rockets take health but skip the bullet-hit sound.
			Ammo ammo = other.gameObject.GetComponent<Ammo>();
			CGame.gameManager.AddHealth(-ammo.damage);
			if (ammo.type != WeaponInfo.eType.Enemy_Rocket)
			{
				SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.BulletHit, tr.position);
			}
			if (CGame.gameManager.health <= 0)
			{
				KillHeli(GameManager.eDeathType.shotDown);
			}
			Debug.Log("Projectile Hit!");
		}
	}

	void OnCollisionExit(Collision other)
	{
		if (other.gameObject.tag == "Ground" && levelN != 0)
		{
			isLanded = false;
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		// The same damage path as the collision handler, for projectiles that arrive as triggers.
		if (other.gameObject.tag == "Projectile")
		{
			Ammo ammo = other.gameObject.GetComponent<Ammo>();
			CGame.gameManager.AddHealth(-ammo.damage);
			if (ammo.type != WeaponInfo.eType.Enemy_Rocket)
			{
				SoundManager.Instance.PlayOneShot(SoundManager.eSoundType.BulletHit, tr.position);
			}
			if (CGame.gameManager.health <= 0)
			{
				KillHeli(GameManager.eDeathType.shotDown);
			}
		}
	}
	
	void OnDisable()
	{
		// KillHeli deactivates this object, which triggers OnDisable, so the rotor sound is
		// released on death.
		DestroyVoices();
	}
	
	private void KillHeli(GameManager.eDeathType deathType)
	{
		// isKilled stops a second death from being processed. Deaths are also ignored outside the
		// in-progress state and while infinite lives are on.
		if (!isKilled && CGame.gameManager.State == GameManager.eState.inprogress && !GameManager.infiniteLives)
		{
			// The wreck is unparented before this object is deactivated, otherwise it would become
			// inactive along with it.
			destroyed.transform.parent = null;
			destroyed.SetActive(true);
			if (CGame.gameManager.mission.Mode != Mission.eMissionMode.Cargo)
			{
				// Outside Cargo mode, one soldier per passenger is spawned at the wreck and placed
				// under map/entities.
				for (int i = 0; i < CGame.gameManager.onHeli; i++)
				{
					Soldier sold = (Soldier)Instantiate(CGame.Instance.soldierPrefab, destroyed.transform.position, Quaternion.identity);
					sold.transform.parent = GameObject.Find("map").transform.FindChild("entities");
				}
			} 
			else if (CGame.gameManager.onHeli > 0 && CGame.gameManager.mission.Mode == Mission.eMissionMode.Cargo)
			{
				CargoCollector cG;
				// In Cargo mode with a load, the hook's collector drops the cargo at the wreck.
				cG = GameObject.Find("hook").GetComponent<CargoCollector>();
				cG.DetachOnDeath(destroyed.transform.position);
			}
			if (weapon != null)
			{
				weapon.StopAudioShoot();
			}
			SoundManager.Instance.PlayExplosion(tr, 5.0f);
			CGame.gameManager.deathType = deathType;
			CGame.gameManager.ChangeState(GameManager.eState.failed);
			isKilled = true;
			tr.eulerAngles = Vector3.zero;
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Lets other scripts deal damage or heal; the death type is used only if health drops to 0 or
	/// below.
	/// </summary>
	public void AddHealth (float extraHealth, GameManager.eDeathType deathType)
	{
		CGame.gameManager.AddHealth(extraHealth);
		if (CGame.gameManager.health <= 0)
		{
			KillHeli(deathType);
		}
	}
	
	public void TreeHit()
	{
		// Every hit restarts the count, so the achievement fires 5 seconds after the last tree
		// hit.
		_lastTreeHit = 0;
		treeHit.Play();
	}
	
	public void SetAwakeTriggersEnabled(bool enabled) 
	{
		if (awakeTriggers != null) 
		{
			foreach (AwakeTrigger obj in awakeTriggers) 
			{
				obj.gameObject.SetActive(enabled);
			}
		}
	}
		
	public void InitVoices()
	{
		// Does nothing while an event exists, so repeated calls never create a second instance.
		// Types without their own sound use Chopper_02.
		if (rotorSound == null) 
		{
			switch (Type) 
			{
				case HelicopterInfo.eType.Scout:
					rotorSound = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Chopper_01);
					break;
				case HelicopterInfo.eType.Huey:
					rotorSound = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Chopper_02);
					break;
				case HelicopterInfo.eType.Chinook:
					rotorSound = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Chopper_03);
					break;
				default:
					rotorSound = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Chopper_02);
					break;
			}
			if (rotorSound != null) 
			{
				rotorSound.start();
				// These names must match the event's parameters, or the references stay null and
				// Update skips them.
				rotorSound.getParameter("speed", out rotorSpeed);
				rotorSound.getParameter("Distance", out rotorDistance);
				rotorSound.getParameter("Reverb", out rotorReverb);
				UpdateRotorReverb();
			}
		}
	}
	/// <summary>
	/// Stops the sound at once, releases it and clears the references, so a later InitVoices can
	/// create a new instance.
	/// </summary>
	public void DestroyVoices()
	{
		if (rotorSound != null) 
		{
			rotorSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			rotorSound.release();
			rotorSound = null;
			rotorSpeed = null;
			rotorDistance = null;
		}
	}
	
	public void CheckBuddha()
	{
		if (CGame.gameManager.State == GameManager.eState.inprogress && !buddhaChecked)
		{
			// The trigger points are x ≥ 60 on level 7 and x ≥ 180 on level 13.
			if (((levelN == 7 && transform.position.x >= 60) ||(levelN == 13 && transform.position.x >= 180)))
			{
				   buddhaChecked = true;
					PluginManager.social.ReportAchievement(eAchievement.buddha, 100);
			}
		}
	}
	
	void CheckTreeHit()
	{
		// Runs only while the timer is 0 or above; resetting it to -1 keeps the report from
		// repeating.
		if (CGame.gameManager.State == GameManager.eState.inprogress && _lastTreeHit >= 0) {
			_lastTreeHit +=Time.deltaTime;
			if (_lastTreeHit > 5) {
				_lastTreeHit = -1;
				PluginManager.social.ReportAchievement(eAchievement.jungle_pilot, 100);
			}
		}
	}
	
	/// <summary>
	/// Tracks roll as a quadrant state from the z angle (0..360) and only runs for the Scout. A
	/// turn is counted when state 90 sees z in 270..360, or state 270 sees z in 0..90; both set the
	/// state back to 0. An exact boundary angle such as 180 matches no band.
	/// </summary>
	void CheckRotation()
	{
		justTurned = false;
		if (CGame.gameManager.State == GameManager.eState.inprogress && Type == HelicopterInfo.eType.Scout)
		{
			actualEulerAngle = tr.eulerAngles;
			switch (actualRotation) {
			case 0:
				if (actualEulerAngle.z > 90 && actualEulerAngle.z < 180)
					actualRotation = 90;
				if (actualEulerAngle.z > 180  && actualEulerAngle.z < 270)
					actualRotation = 270;
				break;
			case 90:
				if (actualEulerAngle.z > 180 && actualEulerAngle.z < 270)
					actualRotation = 180;
				if (actualEulerAngle.z > 270 && actualEulerAngle.z < 360) {
					rotateCounter++;
					actualRotation = 0;
					justTurned = true;
				}
				break;
			case 180:
				if (actualEulerAngle.z > 270 && actualEulerAngle.z < 360)
					actualRotation = 270;
				if (actualEulerAngle.z > 0 && actualEulerAngle.z < 90)
					actualRotation = 90;
				break;
			case 270:
				if (actualEulerAngle.z > 0 && actualEulerAngle.z < 90) {
					rotateCounter++;
					actualRotation = 0;
					justTurned = true;
				}
				if (actualEulerAngle.z > 90 && actualEulerAngle.z < 180)
					actualRotation = 180;
				break;
			}
			if (justTurned) 
			{
				// The counter is only ever 2 once, so the spinning achievement fires on the second
				// counted turn. The full-load achievement can fire on any turn while the collector
				// is full.
				if (rotateCounter == 2)
				{
					PluginManager.social.ReportAchievement(eAchievement.scout_spinning, 100);
				}
				if (soldierCollector != null && soldierCollector.isFull) 
				{
					PluginManager.social.ReportAchievement(eAchievement.scout_spinning_full, 100);
				}
			}
		}
	}
	
	public void UpdateRotorReverb()
	{
		if (rotorReverb != null) 
		{
			// 1 inside a cave, otherwise 0, including when there is no game manager yet.
			rotorReverb.setValue((CGame.gameManager != null && CGame.gameManager.isInCave) ? 1 : 0);
		}
	}
}
