/*
 * Runs one helicopter rescue level. Init sets up the HUD, the FMOD ambient and music events, the
 * input device, the helicopter, the weapon and the dogtag pickups. Update then turns touch,
 * keyboard or controller input into the steering values xF and yF, and FixedUpdate converts these
 * into forces and torques on the helicopter's rigidbody. LateUpdate ends the level in success once
 * the counted soldiers or cargo are saved and the helicopter is in the safe zone; ChangeState then
 * records results and opens a result popup after one second. Other objects report pickups,
 * deliveries, damage, projectiles, caves and flames through the public methods, which update
 * shared counters, health, the HUD, achievements and FMOD parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using FMOD;
using FMOD.Studio;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// On keyboard, Tap steers only on the frame a key goes down, while Hold steers as long as the
	/// key stays pressed. MoveHeli uses impulses for Tap and continuous forces for Hold.
	/// </summary>
	[System.Serializable]
	public enum cMode{
		Tap, Hold
	}

	public enum eState{
		waitToStart, inprogress, failed, success
	}
	
	public eState State;
	public cMode control;
	
	public Mission mission;
	
	[HideInInspector]
	public eCamMode camMode = eCamMode.cam2;
	
	[NonSerialized]
	public Helicopter helicopter;
	[NonSerialized]
	public HeliWeapon weapon;
	public List<GameObject> ropePrefabs;
	[NonSerialized]
	public GameObject rope;
	
	/// <summary>
	/// Helicopter world height plus 5, refreshed each physics step and used to derive yForce.
	/// </summary>
	public float elevation;
	public float altitude;
	/// <summary>
	/// Lift input strength from 0 to 1, set in FixedUpdate from elevation; Update copies it, or 1.5
	/// times it, into yF.
	/// </summary>
	public float yForce;
	/// <summary>
	/// Soldiers or cargo currently carried; raised on pickup and lowered on delivery.
	/// </summary>
	public int onHeli;
	/// <summary>
	/// Delivered count; LateUpdate compares it with soldiers.Length to detect success.
	/// </summary>
	public int saved;
	public float health;
	
	public ThunderManager thunder;
	public float maxWindSpeed;
	
	public GameObject[] flag;
	public Transform[] flagPos;

	public List<Transform> dogtagPlaces = new List<Transform>();
	
	private ParticleSystem rain;
	
	private Transform hT;
	private Rigidbody hR;
	private Vector3 hV;
	
	private float elapsedTime;
	
	/// <summary>
	/// Objects the mission counts toward success, gathered by tag in Init. The array is empty for
	/// other mission modes, so a saved count of 0 already matches it.
	/// </summary>
	private GameObject[] soldiers;
	
	/// <summary>
	/// Input source chosen in Init: 0 touch, 1 keyboard, 2 controller.
	/// </summary>
	private int deviceID;
	
	private float liftForce;
	private float torqueForce;
	private float proTorqueForce;
	
	private float maxRot;
	private float maxDeTorque;
	
	/// <summary>
	/// Steering values written by Update and applied by FixedUpdate: xF is 1, 0 or -1 for tilt
	/// direction, and yF is the lift input.
	/// </summary>
	private float xF;
	private float yF;
	
	/// <summary>
	/// Wind state, used only when thunder is assigned: windAcceleration is re-rolled once Time.time
	/// passes windTime, and windSpeed integrates it.
	/// </summary>
	private float windSpeed;
	private float windAcceleration;
	private float windTime;
	private bool changeWind;
	
	public float maxHealth;
	
	public HUD p_HUD;
	[NonSerialized]
	public HUD hud;
	
	private EventInstance audio_music;
	private ParameterInstance audio_music_param;
	private EventInstance audio_ambient;
	private ParameterInstance audio_ambient_thunder;
	private ParameterInstance audio_ambient_flames;
	
	private EventInstance audio_warfare;
	private ParameterInstance audio_warfare_distance;
	private ParameterInstance audio_warfare_intensity;

	//military radio bg
	private EventInstance audio_military_radio_bg;
	private ParameterInstance audio_military_radio_bg_intensity;

	public bool isHeliAlive;
	public bool isInSafeZone;
	
	[NonSerialized]
	public eDeathType deathType;
	
	/// <summary>
	/// When true, ContinueGame leaves the HUD hidden.
	/// </summary>
	[NonSerialized]
	public static bool disableHUD;
	
	//Level design params
	public bool isInTunnel;
	/// <summary>
	/// Seconds of play since the last alarm; it starts at 100 so the first PlayAlarmSound call
	/// plays.
	/// </summary>
	private float alarmTime;
	
	/// <summary>
	/// Accumulates play time between music changes; lastIngameMusicState mirrors the Attack value
	/// last sent, 1 or 6.
	/// </summary>
	private float musicCheckTime;
	private int lastIngameMusicState;

    /// <summary>
    /// Every projectile registered through AddAmmo; enemyAmmos and enemyRocketAmmos hold the enemy
    /// shot and rocket subsets.
    /// </summary>
    [NonSerialized]
    public List<Ammo> ammos = new List<Ammo>();
    public List<Ammo> enemyAmmos = new List<Ammo>();
    public List<Ammo> enemyRocketAmmos = new List<Ammo>();

    /// <summary>
    /// Indices into dogtagPlaces that get a dogtag spawned this run.
    /// </summary>
    private List<int> currentDogtagPlaces = new List<int>();
	
	public bool isInCave;
	
	public bool isInflames;

	public enum eDeathType
	{
		none,
		crash,
		shotDown,
		hostages,
		collideWithTank,
		collideWithJeep,
		tree,
		water
	}
	
	#region Init
	
	/// <summary>
	/// The mission is resolved first because InitVoices, the soldier search and the dogtag setup
	/// read it, and ChangeHelicopter needs it to decide on a cargo rope.
	/// </summary>
	public void Init()
	{
		alarmTime = 100;

		musicCheckTime = 0;
		lastIngameMusicState = 1;

		// The tutorial starts in cam2, and other levels start in cam1.
		if(CGame.Instance.IsTutorial)
		{
			camMode = eCamMode.cam2;
		}
		else
		{
			camMode = eCamMode.cam1;
		}

		mission = Mission.GetMissionByApplevel(Application.loadedLevel);

		//Init HUD
		InitHUD();
		
		//Init voices
		InitVoices();
		
		//Init music
		InitMusic();
		
		ChangeState(eState.waitToStart);
		
		// The HUD stays hidden while waiting to start; ContinueGame shows it again.
		hud.gameObject.SetActive(false);
		
		// Touch is used on Android and iPhone unless a controller is connected; every other
		// platform uses the keyboard.
		if(Application.platform == RuntimePlatform.Android)
		{
			if(ControlManager.IsControllerConnected)
			{
				deviceID = 2;
			}
			else
			{
				deviceID = 0;
			}
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(ControlManager.IsControllerConnected)
			{
				deviceID = 2;
			}
			else
			{
				deviceID = 0;
			}
		}
		else
		{
			deviceID = 1;
		}
		
		Input.multiTouchEnabled = true;
		
		ChangeHelicopter(User.ActHelicopterType);
		
		// Convoy and hostage missions count Soldier-tagged objects, and cargo missions count
		// Cargo-tagged ones. The count becomes the HUD maximum and the success target.
		if(mission.Mode == Mission.eMissionMode.Convoj)
		{
			soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		}
		else if(mission.Mode == Mission.eMissionMode.RescueHostages)
		{
			soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		}
		else if(mission.Mode == Mission.eMissionMode.Cargo)
		{
			soldiers = GameObject.FindGameObjectsWithTag("Cargo");
		}
		else
		{
			soldiers = new GameObject[0];
		}
		
		hud.SetSavedAct(0);
		hud.SetHeliAct(0);
		
		hud.SetSavedMax(soldiers.Length);
		
		isHeliAlive=true;
		
		xF=0;
		yF=0;
		
		// Weather levels parent the thunder effect to the main camera so it follows the view, and
		// schedule the first wind change 3 to 5 seconds out.
		if(thunder)
		{
			thunder.transform.parent = Camera.main.transform;
			thunder.transform.localPosition = new Vector3(0,2,5);
			
			windTime = Time.time + UnityEngine.Random.Range(3f,5f);
		}
		
		if(User.IsJustLevelUp)
		{
		}
		
		//Init dogtag places
		List<int> gotDogtags = new List<int>();
		// Collects the place indices already picked up on this level; only the first matching
		// level entry is read.
		foreach(DogtagData d in User.dogtagData)
		{
			if(d.level == mission.Level)
			{
				foreach(int index in d.places)
				{
					gotDogtags.Add(index);
				}
				break;
			}
		}
		// Keeps every place index not found in gotDogtags.
		for(int i = 0; i < dogtagPlaces.Count; i++)
		{
			bool contains = false;
			for(int j = 0; j < gotDogtags.Count; j++)
			{
				if(gotDogtags[j] == i)
				{
					contains = true;
					break;
				}
			}
			
			if(!contains)
			{
				currentDogtagPlaces.Add(i);
			}
		}
		
		int rem;
		int cnt;
		// When the stored S_A_D value is 548, collected places are ignored and every place is
		// kept, because the removal loop then runs from Count to Count and removes nothing.
		if(PlayerPrefs.GetInt("S_A_D",0)==548)
		{
			gotDogtags = new List<int>();
			rem = dogtagPlaces.Count;
			cnt = dogtagPlaces.Count;
			
			currentDogtagPlaces = new List<int>();
			for(int i = 0; i < dogtagPlaces.Count; i++)
			{
				currentDogtagPlaces.Add(i);
			}
		}
		else
		{
			rem = 5;
			cnt = currentDogtagPlaces.Count;
		}
		
		// Otherwise, random entries are removed until 5 minus the collected count remain. With 10
		// places and 2 collected, 8 are candidates and i runs from 3 to 7, so five removals leave
		// 3. With 6 of 10 collected, five removals are tried on four entries; the Count check
		// skips the removal once the list is empty.
		for(int i = rem - gotDogtags.Count; i < cnt; i++)
		{
			int remI = UnityEngine.Random.Range(0, currentDogtagPlaces.Count);
			if(currentDogtagPlaces.Count > remI)
			{
				currentDogtagPlaces.RemoveAt(remI);
			}
		}
		
		// Spawns one dogtag per remaining index at its place and stores the place and level
		// indices on it.
		for(int i = 0; i < currentDogtagPlaces.Count; i++)
		{
			Dogtag t = Instantiate(Storage.Instance.p_dogtag) as Dogtag;
			t.transform.parent = dogtagPlaces[currentDogtagPlaces[i]].transform;
			t.transform.localPosition = new Vector3(0,0,0);
			t.placeIndex = currentDogtagPlaces[i];
			t.levelIndex = mission.Level;
		}
	}
	
	/// <summary>
	/// Instantiates the HUD prefab under this object and initializes it; hud must exist before Init
	/// calls its setters.
	/// </summary>
	private void InitHUD()
	{
		hud = Instantiate(p_HUD) as HUD;
		hud.transform.parent = transform;
		hud.transform.localPosition= new Vector3(0,0,0);
		hud.Init();
	}
	
	#endregion
	
	#region Update
	
	/// <summary>
	/// Reads input and advances timers only while the level is in progress; FMOD 3D positions and
	/// the warfare distance are refreshed in every state.
	/// </summary>
	private void Update()
	{
		if(State == eState.inprogress)
		{
			// When the tutorial disables input, steering is zeroed so the helicopter gets no
			// player force.
			if(Tutorial.isInputEnabled)
			{
				// Touch: one finger on the right half tilts with xF -1, and on the left half with
				// xF 1. Two fingers on opposite halves climb straight at 1.5 times lift. Two
				// fingers on the same half leave xF and yF as the previous frame set them.
				if(deviceID == 0)
				{
					if(Input.touchCount == 0)
					{
						xF = 0f;
						yF = 0f;
					}
					else if(Input.touchCount == 1)
					{
						if(Input.GetTouch(0).position.x > Screen.width/2.0f)
						{
							xF = -1;
							yF = yForce;
						}    
						else
						{
							xF = 1;
							yF = yForce;
						}
					}
					else if(Input.touchCount >= 2)
					{
						if(Input.GetTouch(0).position.x > Screen.width/2.0f && Input.GetTouch(1).position.x <= Screen.width/2.0f)
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
						else if(Input.GetTouch(1).position.x > Screen.width/2.0f && Input.GetTouch(0).position.x <= Screen.width/2.0f)
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
					}
				}
				else if(deviceID == 1)
				{
					// Keyboard: Left Control gives xF 1, Right Control gives xF -1, and both
					// together climb at 1.5 times lift. Tap uses GetKeyDown, so it acts only on
					// the frame the key goes down.
					if(control == cMode.Tap)
					{
						if(Input.GetKeyDown(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.RightControl))
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
						else if(Input.GetKeyDown(KeyCode.LeftControl))
						{
							xF = 1;
							yF = yForce;
						}
						else if(Input.GetKeyDown(KeyCode.RightControl))
						{
							xF = -1;
							yF = yForce;
						}
						else
						{
				            xF = 0f;
							yF = 0f;
						}
					}
					else if(control == cMode.Hold)
					{
						if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.RightControl))
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
						else if(Input.GetKey(KeyCode.LeftControl))
						{
							xF = 1;
							yF = yForce;
						}
						else if(Input.GetKey(KeyCode.RightControl))
						{
							xF = -1;
							yF = yForce;
						}
						else
						{
				            xF = 0f;
							yF = 0f;
						}
					}
				}
				else if(deviceID == 2)
				{
					// Controller: the same mapping from the LEFT and RIGHT buttons; both modes
					// query GetButton with identical arguments.
					if(control == cMode.Tap)
					{
						if(ControlManager.GetButton(ControlManager.eControlButton.LEFT, true) && ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true))
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
						else if(ControlManager.GetButton(ControlManager.eControlButton.LEFT, true))
						{
							xF = 1;
							yF = yForce;
						}
						else if(ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true))
						{
							xF = -1;
							yF = yForce;
						}
						else
						{
				            xF = 0f;
							yF = 0f;
						}
					}
					else if(control == cMode.Hold)
					{
						if(ControlManager.GetButton(ControlManager.eControlButton.LEFT, true) && ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true))
						{
							xF = 0f;
							yF = yForce * 1.5f;
						}
						else if(ControlManager.GetButton(ControlManager.eControlButton.LEFT, true))
						{
							xF = 1;
							yF = yForce;
						}
						else if(ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true))
						{
							xF = -1;
							yF = yForce;
						}
						else
						{
				            xF = 0f;
							yF = 0f;
						}
					}
				}
			}
			else
			{
				xF = 0f;
				yF = 0f;
			}
			
			// Keeps health within 0..maxHealth after any AddHealth changes.
			health = Mathf.Clamp(health,0,maxHealth);
			
			if(thunder)
			{
				// Every 3 to 5 seconds a new wind acceleration in -200..200 is picked; windSpeed
				// integrates it and is clamped to plus or minus maxWindSpeed.
				if(Time.time > windTime)
				{
					changeWind = true;
				}
				
				if(changeWind)
				{
					changeWind = false;
					windAcceleration = UnityEngine.Random.Range(-200f,200f);
					windTime = Time.time + UnityEngine.Random.Range(3f,5f);
				}
				
				windSpeed+=windAcceleration * Time.deltaTime;
				windSpeed = Mathf.Clamp(windSpeed,-maxWindSpeed,maxWindSpeed);
				
				// Flag wave speed grows with wind strength: a windSpeed of 500 gives 1.5 times
				// normal speed.
				foreach(GameObject f in flag)
				{
					f.animation["wave"].speed =Mathf.Abs( windSpeed * 0.001f) + 1;
				}
				
				// Flags turn toward a target yaw of 0 for non-negative windSpeed and -180 for
				// negative, and turn faster when acceleration is larger.
				foreach(Transform t in flagPos)
				{
					t.localEulerAngles = new Vector3(t.localEulerAngles.x, Mathf.LerpAngle(t.localEulerAngles.y, 90 * Mathf.Sign(windSpeed) - 90, Time.deltaTime * (Mathf.Abs(windAcceleration) * 0.01f)), t.localEulerAngles.z);
				}
			}
			
			if(hud!=null)
			{
				hud.SetLife(LifeRatio());
				
				hud.SetTime(elapsedTime);
				
				// Control hint buttons are hidden once 5 seconds of play have passed.
				if(elapsedTime >= 5f)
				{
					hud.HideControlButtons();
				}
			}
			
			elapsedTime+=Time.deltaTime;
			alarmTime += Time.deltaTime;
			
			musicCheckTime += Time.deltaTime;
			CheckMusic();
		}
		
		// Ambient and warfare events are positioned at the main camera; the warfare distance is
		// the camera-to-helicopter distance, capped at 20.
		if(audio_warfare!=null)
		{
			audio_warfare.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes( Camera.main.transform.gameObject));
		}
		
		if(audio_ambient!=null)
		{
			audio_ambient.set3DAttributes(FMOD.Studio.UnityUtil.to3DAttributes( Camera.main.transform.gameObject));
		}
		
		if(audio_warfare_distance!=null)
		{
			audio_warfare_distance.setValue(Mathf.Clamp(Vector3.Distance(helicopter.transform.position, Camera.main.transform.position), 0, 20));
		}
	}
	
	#endregion
	
	#region Fixed Update
	
	/// <summary>
	/// Torque from xF tilts the body, a world force pushes opposite to xF and upward with yF, and a
	/// force along the helicopter's own up axis adds lift that follows its tilt.
	/// </summary>
	private void FixedUpdate()
	{
		if(State == eState.inprogress)
		{
			if(isHeliAlive)
			{
				// Pro control uses proTorqueForce with no auto-leveling; other difficulty levels
				// add a counter-torque.
				if(User.ControlDifficulty == eControl.pro)
				{
					hR.AddTorque(Vector3.forward * xF * proTorqueForce);
				}
				else
				{
					hR.AddTorque(Vector3.forward * xF * torqueForce);
				
					// Auto-leveling applies only outside the 1.5 boost. The counter-torque grows
					// linearly with tilt zR up to maxDeTorque at maxRot, so half maxRot gets half
					// maxDeTorque.
					if(yF < yForce * 1.1f)
					{
						float zR = Util.AngleDiffFromZero(hT.localEulerAngles.z);
						
						hR.AddTorque(Vector3.back * Mathf.Sign(zR) * Mathf.Lerp(0,maxDeTorque, Mathf.Abs(zR) / maxRot));
					}
				}
				
				hR.AddForce(new Vector3(-xF * liftForce, yF * liftForce, 0f));
				
				// Amateur players in tunnels get an extra world force with doubled lift and a
				// second counter-torque instead of the relative lift; the boost keeps the normal
				// relative lift.
				if(isInTunnel && User.ControlDifficulty == eControl.amateur)
				{
					if(yF < yForce * 1.1f)
					{
						hR.AddForce(new Vector3(-xF * liftForce, yF * liftForce * 2f, 0f));
						float zR = Util.AngleDiffFromZero(hT.localEulerAngles.z);
						hR.AddTorque(Vector3.back * Mathf.Sign(zR) * Mathf.Lerp(0,maxDeTorque, Mathf.Abs(zR) / maxRot));
					}
					else
					{
						hR.AddRelativeForce(Vector3.up * yF * liftForce * 6f);
					}
				}
				else
				{
					hR.AddRelativeForce(Vector3.up * yF * liftForce * 6f);
				}
			}
			
			// Wind pushes sideways in proportion to windSpeed and to the helicopter's altitude
			// value.
			if(thunder)
			{
				hR.AddForce(Vector3.right * windSpeed * helicopter.altitude);
			}
			
			elevation = hT.position.y + 5;
			altitude = helicopter.altitude + 5;
			
			// Lift input fades with height: yForce is (15 / (y + 5)) squared, capped at 1. It is 1
			// up to y = 10 and 0.25 at y = 25.
			yForce = 15/elevation;
			
			yForce = Mathf.Clamp(yForce * yForce, 0, 1);
			
			// Yaws the model toward -5 times its horizontal velocity, so vx = -12 gives a target
			// of 60 degrees.
			hT.localEulerAngles = new Vector3(hT.localRotation.eulerAngles.x, Mathf.LerpAngle( hT.localRotation.eulerAngles.y, hR.velocity.x * -5, Time.fixedDeltaTime * 2), hT.localRotation.eulerAngles.z);
			
			// Pins z to 0 so the helicopter stays in the play plane.
			hT.position = new Vector3(hT.position.x, hT.position.y, 0);
		}
	}
	
	#endregion
	
	#region Late Update
	
	/// <summary>
	/// Success needs saved to equal the target count and the helicopter in the safe zone; with no
	/// counted objects, reaching the safe zone is enough.
	/// </summary>
	private void LateUpdate()
	{
		if(State == eState.inprogress)
		{
			if(saved == soldiers.Length)
			{
				if(isInSafeZone)
				{
					ChangeState(eState.success);
				}
			}
			
			// The thunder effect drifts and rolls with the wind: a windSpeed of 1000 shifts it by
			// -1 in x and rolls it 30 degrees.
			if(thunder)
			{
				thunder.transform.localPosition = new Vector3(-windSpeed * 0.001f, thunder.transform.localPosition.y, thunder.transform.localPosition.z);
				thunder.transform.localEulerAngles = new Vector3(0, 0, windSpeed * 0.03f);
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Stops and releases the FMOD events when this object is disabled.
	/// </summary>
	private void OnDisable()
	{
		DestroyVoices();
		DestroyMusic();
	}
	
	#region Changers
	
	/// <summary>
	/// Only success and failed have side effects; other states just set State. Both of these stop
	/// the helicopter, hide the HUD, destroy the music and show a popup after one second.
	/// </summary>
	public void ChangeState(eState newState)
	{
		State = newState;
		
		switch(State)
		{
		case eState.success:
			
			CGame.popupLayer.CloseTutorialGUI();
			
			// Finishing the last level with the M60 equipped reports its achievement.
			if(mission.Level == CGame.LEVELCOUNT)
			{
				if(weapon!=null)
				{
					if(weapon.Info.Type == WeaponInfo.eType.M60)
					{
						PluginManager.social.ReportAchievement(eAchievement.tough_pilot, 100);
					}
				}
			}
			
			if(PluginManager.analytics != null)
			{
				PluginManager.analytics.TrackEvent(eEvent.levelComplete, new Dictionary<string, string>{{"level", mission.Level.ToString()}}, false);
			}
			
			isHeliAlive = false;
			
			hud.gameObject.SetActive(false);
			
			Result r = new Result();
			r.mission = mission;
			r.ElapsedTime = elapsedTime;
			// Progress advances only when this is the highest unlocked level. CompleteMission and
			// Save run before BestTime is read, so BestTime includes this run.
			if(mission.Level == User.ActLevel)
			{
				User.ActLevel+=1;
				User.IsJustLevelUp = true;
			}
			User.CompleteMission(mission.Level,r.ElapsedTime);
		    User.Save();
			r.BestTime = User.GetMissionTime(mission.Level);
			DestroyMusic();
			
			if(mission.AppLevel == CGame.eApplicationLevel.tutorial)
			{
				StartCoroutine(ShowTutorialSuccessGUI(r));
			}
			else
			{
				StartCoroutine(ShowMissionCompleted(r));
			}
		break;
		
		case eState.failed:
			
			CGame.popupLayer.CloseTutorialGUI();
			
			// Dying within 5 seconds of play reports the matching achievement.
			if(elapsedTime < 5f)
			{
				PluginManager.social.ReportAchievement(eAchievement.die_4sec,100f);
			}
			
			if(PluginManager.analytics != null)
			{
				PluginManager.analytics.TrackEvent(eEvent.levelFail, new Dictionary<string, string>{{"level", mission.Level.ToString()}}, false);
			}
			
			isHeliAlive = false;
			
			hud.gameObject.SetActive(false);
			
			Result result = new Result();
			result.mission = mission;
			result.deathType = deathType;
			DestroyMusic();
			StartCoroutine(ShowMissionFailed(result));
		break;
		}
	}
	
	/// <summary>
	/// Delays the popup by one second; the two coroutines below do the same for the other popups.
	/// </summary>
	IEnumerator ShowTutorialSuccessGUI(Result r)
	{
		yield return new WaitForSeconds(1.0f);
		CGame.popupLayer.ShowTutorialSuccessGUI(r);
	}
	
	IEnumerator ShowMissionCompleted(Result r)
	{
		yield return new WaitForSeconds(1.0f);
		CGame.popupLayer.ShowMissionCompletedGUI(r);
	}
	
	IEnumerator ShowMissionFailed(Result r)
	{
		yield return new WaitForSeconds(1.0f);
		CGame.popupLayer.ShowMissionFailedGUI(r);
	}
	
	public void StartGame()
	{
	}
	
	#endregion
	
	#region Helpers
	
	/// <summary>
	/// Tap applies one-off impulses, and Hold applies continuous forces five times larger per call;
	/// nothing is applied once the helicopter is not alive.
	/// </summary>
	public void MoveHeli(float x, float y)
	{
		if(isHeliAlive)
		{
			if(control == cMode.Tap)
			{
				hR.AddTorque(Vector3.forward * x * 0.05f, ForceMode.Impulse);
				
				hR.AddForce(new Vector3(-x * 0.5f, y * 0.5f, 0f), ForceMode.Impulse);
				hR.AddRelativeForce(Vector3.up * y * 3f, ForceMode.Impulse);
			}
			else if(control == cMode.Hold)
			{
				hR.AddTorque(Vector3.forward * x * 0.25f);
				
				hR.AddForce(new Vector3(-x * 2.5f, y * 2.5f, 0f));
				hR.AddRelativeForce(Vector3.up * y * 15f);
			}
		}
	}
	
	/// <summary>
	/// Counts a boarded soldier and resets both camera targets. It reports progress toward 20
	/// pickups made while not landed, so 7 pickups give 35 percent.
	/// </summary>
	public void SoldierOnHeli()
	{
		onHeli+=1;
        hud.SetHeliAct(onHeli);
		CGame.cameraManager.ResetTarget();
		CGame.cameraManager1.ResetTarget();
		SoundManager.Instance.PlayGUISoilderPickUp();
		
		if(!helicopter.isLanded)
		{
			User.PickedUpSoldiersWithoutLanding+=1;
		}
		
		PluginManager.social.ReportAchievement(eAchievement.hurry_guys, Mathf.Min(User.PickedUpSoldiersWithoutLanding / 20.0f * 100.0f, 100.0f));
	}
	
	public void CargoOnHeli()
	{
		onHeli+=1;
        hud.SetHeliAct(onHeli);
		CGame.cameraManager.ResetTarget();
		CGame.cameraManager1.ResetTarget();
	}
	
	/// <summary>
	/// Moves one soldier from carried to saved and reports lifetime progress toward 50, 100 and 200
	/// saved soldiers; at 60 saved these are 100, 60 and 30 percent.
	/// </summary>
	public void SoldierSaved(Soldier s)
	{
		onHeli-=1;
		saved+=1;
        hud.SetHeliAct(onHeli);
		hud.SetSavedAct(saved);
		
		User.SavedSoldiers+=1;
		
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_1, Mathf.Min(User.SavedSoldiers / 50.0f * 100.0f, 100.0f));
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_2, Mathf.Min(User.SavedSoldiers / 100.0f * 100.0f, 100.0f));
		PluginManager.social.ReportAchievement(eAchievement.dustoff_lvl_3, Mathf.Min(User.SavedSoldiers / 200.0f * 100.0f, 100.0f));

		if(s.isRambo)
		{
			PluginManager.social.ReportAchievement(eAchievement.rambo, 100.0f);
		}
	}
	
	/// <summary>
	/// Once every cargo is delivered, the HUD tells the player to land on the helipad; success
	/// still waits for the safe zone in LateUpdate.
	/// </summary>
	public void CargoSaved()
	{
		onHeli-=1;
		saved+=1;
        hud.SetHeliAct(onHeli);
		hud.SetSavedAct(saved);
		
		if(saved >= soldiers.Length)
		{
			if(hud!=null)
			{
				hud.SetIngameInfo(Localization.Localize("HUD_landingonhelipad"));
			}
		}
	}
	
	public void InSafeZone(bool i)
	{
		isInSafeZone = i;
	}
	
	/// <summary>
	/// Does nothing while infiniteLives is set; a negative amount lowers health. The change goes to
	/// CGame.gameManager, and Update clamps the result.
	/// </summary>
	public void AddHealth(float plus)
	{
		if(infiniteLives)
		{
			return;
		}
		CGame.gameManager.health+=plus;
	}
	
	/// <summary>
	/// Fraction of health left, 0..1 once Update has clamped health; Update passes it to the HUD.
	/// </summary>
	public float LifeRatio()
	{
		return health/maxHealth;
	}
	#endregion

    /// <summary>
    /// Every projectile joins ammos, and enemy shots and rockets also join their own list; while
    /// ammos is non-empty, CheckMusic switches to the attack music.
    /// </summary>
    public void AddAmmo(Ammo ammo) {
        if (ammo != null) {
            ammos.Add(ammo);
            if (ammo.type == WeaponInfo.eType.Enemy_Shot)
            {
                enemyAmmos.Add(ammo);
            }
            if (ammo.type == WeaponInfo.eType.Enemy_Rocket) {
                enemyRocketAmmos.Add(ammo);
            }
        }
    }

    /// <summary>
    /// Removes the projectile from each list that holds it, mirroring AddAmmo.
    /// </summary>
    public void RemoveAmmo(Ammo ammo) {
        if (ammos.Contains(ammo))
            ammos.Remove(ammo);
        if(enemyAmmos.Contains(ammo))
            enemyAmmos.Remove(ammo);
        if(enemyRocketAmmos.Contains(ammo))
            enemyRocketAmmos.Remove(ammo);
    }

    /// <summary>
    /// Unlocked types spawn at (0,1,0) under this object; otherwise the method calls itself with
    /// Scout. It then rebuilds the cargo rope, caches the transform, rigidbody and handling values,
    /// refills health and re-equips the weapon, which needs the new helicopter as parent.
    /// </summary>
    public void ChangeHelicopter(HelicopterInfo.eType type) {
        if (helicopter != null) {
            Destroy(helicopter.gameObject);
            helicopter = null;
        }

        if (type != HelicopterInfo.eType.None) {
            if (User.IsHelicopterUnlocked(type)) {
                helicopter = Instantiate(Storage.Instance.GetHelicopterPrefab(type), new Vector3(0, 1, 0), transform.rotation) as Helicopter;
                helicopter.transform.parent = transform;
            }
        }

        if (helicopter == null) {
            type = HelicopterInfo.eType.Scout;
            ChangeHelicopter(HelicopterInfo.eType.Scout);
        }

        if (rope != null) {
            Destroy(rope.gameObject);
            rope = null;
        }

        if (mission.Mode == Mission.eMissionMode.Cargo) {
            // The rope prefab index follows the helicopter type, so ropePrefabs needs entries 0 to
            // 3 in that order.
            int rI = 0;
            switch (helicopter.Type) {
                case HelicopterInfo.eType.Scout:
                    rI = 0;
                    break;
                case HelicopterInfo.eType.Huey:
                    rI = 1;
                    break;
                case HelicopterInfo.eType.Chinook:
                    rI = 2;
                    break;
                case HelicopterInfo.eType.TheCrane:
                    rI = 3;
                    break;
            }

            rope = Instantiate(ropePrefabs[rI], helicopter.transform.position - helicopter.transform.up * .8f,
                               transform.rotation) as GameObject;
        }

        hT = helicopter.transform;
        hR = helicopter.rigidbody;

        liftForce = helicopter.liftForce;
        torqueForce = helicopter.torqueForce;
        proTorqueForce = helicopter.proTorqueForce;
        maxRot = helicopter.maxRot;
        maxDeTorque = helicopter.maxDeTorque;
        maxHealth = helicopter.maxHealth;
        health = maxHealth;

        CGame.cameraManager.SetHelicopterParams();
        CGame.cameraManager1.SetHelicopterParams();

        ChangeWeapon(User.ActWeaponType);
    }

    /// <summary>
    /// Spawns the requested weapon only if unlocked, at the helicopter's weapon offset, turned 180
    /// degrees on y and z and parented to its playable part; None or a locked type leaves no
    /// weapon.
    /// </summary>
    public void ChangeWeapon(WeaponInfo.eType type) {
        if (weapon != null) {
            Destroy(weapon.gameObject);
            weapon = null;
        }

        if (type != WeaponInfo.eType.None) {
            if (User.IsWeaponUnlocked(type)) {
                weapon = Instantiate(Storage.Instance.GetWeaponPrefab(type), helicopter.transform.position + helicopter.WeaponPosition, Quaternion.Euler(0, 180, 180)) as HeliWeapon;
                weapon.transform.parent = helicopter.playable.transform;
                helicopter.weapon = weapon;
            }
        }
    }

    #region Music & Voices
    /// <summary>
    /// Music is created only if missing, while voices are always torn down and rebuilt when
    /// enabled.
    /// </summary>
    public void RefreshMusic() {
		if(User.IsSoundEnabled)
		{
			if(audio_music==null)
			{
				InitMusic();
			}
		}
		else
		{
			DestroyMusic();
		}
		
		if(User.IsVoiceEnabled)
		{
			DestroyVoices();
			InitVoices();
		}
		else
		{
			DestroyVoices();
		}
	}

    /// <summary>
    /// Jungle day keeps Flames in step with isInflames, and rain sets Thunder to 0; other ambiences
    /// leave those parameters null, so the thunder and flame methods do nothing. The radio
    /// background starts after a delay of 3, only if voices are on and it isn't already running.
    /// </summary>
    private void InitVoices() {
        audio_ambient_thunder = null;
        audio_ambient_flames = null;

        switch (mission.AmbientType) {
            case Mission.eAmbient.jungle_day:
                audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleDay);
                if(audio_ambient!=null)
                {
                    audio_ambient.getParameter("Flames", out audio_ambient_flames);
                    if(audio_ambient_flames!=null)
                    {
                        audio_ambient_flames.setValue(isInflames?1:0);
                    }
                }
                break;
			case Mission.eAmbient.jungle_sunset:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleSunset);
				break;
			case Mission.eAmbient.jungle_rain:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleRain);
				if(audio_ambient!=null)
                {
					audio_ambient.getParameter("Thunder", out audio_ambient_thunder);
					audio_ambient_thunder.setValue(0);
				}
				break;
			default:
				audio_ambient = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_JungleDay);
				break;
		}
		
		if(audio_ambient!=null)
        {
			audio_ambient.start();
		}
		
		audio_warfare = SoundManager.Instance.GetEvent(SoundManager.eSoundType.AMB_Warfare);
		if(audio_warfare!=null)
        {
			audio_warfare.start();
			
			audio_warfare.getParameter("Distance", out audio_warfare_distance);
			audio_warfare.getParameter("Intensity", out audio_warfare_intensity);

			audio_warfare_intensity.setValue(mission.WarfareIntensity);
		}

		Util.CallWithDelay(() => {
		
			if(CGame.gameManager != null && User.IsVoiceEnabled
			   && audio_military_radio_bg == null)
			{
				audio_military_radio_bg = SoundManager.Instance.GetEvent(SoundManager.eSoundType.MilitaryRadioBG);
				if(audio_military_radio_bg!=null)
				{
					audio_military_radio_bg.start();
				
					audio_military_radio_bg.getParameter("Intensity", out audio_military_radio_bg_intensity);
					
					audio_military_radio_bg_intensity.setValue(mission.MilitaryIntensity);
				}
			}
		}, 3);
		
		if(helicopter!=null)
		{
			helicopter.InitVoices();
		}
	}
	
	
	
	/// <summary>
	/// Stops each event immediately, releases it and nulls the field so the null checks in Update
	/// skip it.
	/// </summary>
	private void DestroyVoices()
	{
		if(audio_ambient!=null)
		{
			audio_ambient.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			audio_ambient.release();
			audio_ambient = null;
		}
		
		if(audio_warfare!=null)
		{
			audio_warfare.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			audio_warfare.release();
			audio_warfare = null;
		}
		
		if(audio_military_radio_bg!=null)
		{
			audio_military_radio_bg.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			audio_military_radio_bg.release();
			audio_military_radio_bg = null;
		}
		
		if(helicopter!=null)
		{
			helicopter.DestroyVoices();
		}
	}

    /// <summary>
    /// Starts the in-game music with Attack at 1, the value CheckMusic returns to.
    /// </summary>
    private void InitMusic() {
        audio_music = SoundManager.Instance.GetEvent(SoundManager.eSoundType.Music_Ingame);
        if (audio_music != null) {
			audio_music.start();
            audio_music.getParameter("Attack", out audio_music_param);
            audio_music_param.setValue(1);
			
			lastIngameMusicState = 1;
        }
    }
	
	/// <summary>
	/// Acts only once musicCheckTime reaches 1. Any projectile switches Attack from 1 to 6 and
	/// restarts the timer; with none, Attack drops back to 1 only after 15. For example, switched
	/// at 0 and cleared at 3, it returns at 15.
	/// </summary>
	public void CheckMusic()
	{
		if(musicCheckTime >= 1f)
		{
			if(audio_music!=null)
			{
				if(ammos.Count > 0)
				{
					if(lastIngameMusicState == 1)
					{
						audio_music_param.setValue(6);
						lastIngameMusicState = 6;
						musicCheckTime = 0f;
					}
				}
				else
				{
					if(lastIngameMusicState == 6)
					{
						if(musicCheckTime >= 15f)
						{
							audio_music_param.setValue(1);
							lastIngameMusicState = 1;
							musicCheckTime = 0f;
						}
					}
				}
			}
		}
	}
	
	private void DestroyMusic()
	{
		if(audio_music!=null)
		{
			audio_music.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			audio_music.release();
			audio_music = null;
		}
	}
	
	/// <summary>
	/// Plays at most once per 10 seconds of play.
	/// </summary>
	public void PlayAlarmSound()
	{
		if(State == eState.inprogress && alarmTime > 10)
		{
			alarmTime = 0;
			SoundManager.Instance.PlayAlarm();
		}
	}
	
	/// <summary>
	/// Raises Thunder to 6 and resets it to 0 after a delay of 2.
	/// </summary>
	public void PlayThunderSound()
	{
		if(audio_ambient_thunder!=null)
		{
			audio_ambient_thunder.setValue(6);
			
			Util.CallWithDelay(() => {
				
				StopThunderSound();
				
			}, 2);
		}
	}
	
	public void StopThunderSound()
	{
		if(audio_ambient_thunder!=null)
		{
			audio_ambient_thunder.setValue(0);
		}
	}
	#endregion
	/// <summary>
	/// The flag changes before the helicopter and weapon reverb updates are called.
	/// </summary>
	public void EnterCave()
	{
		isInCave = true;
		if(helicopter!=null)
		{
			helicopter.UpdateRotorReverb();
		}
		
		if(weapon!=null)
		{
			weapon.UpdateShootReverb();
		}
	}
	
	public void ExitCave()
	{
		isInCave = false;
		if(helicopter!=null)
		{
			helicopter.UpdateRotorReverb();
		}
		
		if(weapon!=null)
		{
			weapon.UpdateShootReverb();
		}
	}

	/// <summary>
	/// When true, AddHealth changes nothing.
	/// </summary>
	[NonSerialized]
	public static bool infiniteLives = false;
	
	/// <summary>
	/// The flag is kept even without a Flames parameter, so InitVoices can restore the parameter.
	/// </summary>
	public void EnterFlames()
	{
		isInflames = true;
		if(audio_ambient_flames!=null)
		{
			audio_ambient_flames.setValue(1);
		}
	}
	
	public void ExitFlames()
	{
		isInflames = false;
		if(audio_ambient_flames!=null)
		{
			audio_ambient_flames.setValue(0);
		}
	}

    /// <summary>
    /// A new helicopter restores full health, the state returns to in progress, the HUD shows
    /// unless disableHUD is set, the camera resets and music restarts because failure destroyed it.
    /// The carried count is zeroed, and saved is kept.
    /// </summary>
    public void ContinueGame() {
        ChangeHelicopter(User.ActHelicopterType);
        isHeliAlive = true;
        ChangeState(eState.inprogress);
        CGame.gameManager.hud.gameObject.SetActive(!disableHUD);
        CGame.cameraManager.mCamera.transform.position = new Vector3(0, 1, -3);
        CGame.cameraManager.tP = Vector3.zero;
        CGame.cameraManager.ResetTarget();
        StartGame();
        InitMusic();

        CGame.gameManager.hud.SetHeliAct(0);

        onHeli = 0;
    }

    /// <summary>
    /// Same guarded start as the delayed call in InitVoices.
    /// </summary>
    void StartMilitaryRadioBG() {

        if (CGame.gameManager != null && User.IsVoiceEnabled
           && audio_military_radio_bg == null) {
            audio_military_radio_bg = SoundManager.Instance.GetEvent(SoundManager.eSoundType.MilitaryRadioBG);
            if (audio_military_radio_bg != null) {
                audio_military_radio_bg.start();

                audio_military_radio_bg.getParameter("Intensity", out audio_military_radio_bg_intensity);

                audio_military_radio_bg_intensity.setValue(mission.MilitaryIntensity);
            }
        }
    }
}
