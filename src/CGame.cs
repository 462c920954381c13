/*
 * Sets up each scene and holds it together. Awake applies the quality and shader LOD settings,
 * creates the popup and menu layers, wakes Storage and looks up the scene's GameManager and camera
 * managers. Start then chooses menu, mission or tutorial behaviour from the loaded scene index and
 * hooks the in-app purchase events. The static fields expose the live instance, layers and
 * managers to other scripts, and a new scene's instance overwrites them. Scene changes go through
 * ChangeApplicationLevel, and Update polls for a gamepad.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using UnityEngine;

using FMOD.Studio;

public class CGame : MonoBehaviour {

	public const int LEVELCOUNT = 25;
	public static int width = Screen.width;
	public static int height = Screen.height;
	public static string VERSION = "1.0";

	/// <summary>
	/// These values are scene build indices, used with Application.LoadLevel and
	/// Application.loadedLevel; mission N sits at index N + 2, so mission25 is 27.
	/// </summary>
	public enum eApplicationLevel
	{
		intro = 0,
		menu = 1,
		tutorial = 2,
		mission1 = 3,
		mission2 = 4,
		mission3 = 5,
		mission4 = 6,
		mission5 = 7,
		mission6 = 8,
		mission7 = 9,
		mission8 = 10,
		mission9 = 11,
		mission10 = 12,
		mission11 = 13,
		mission12 = 14,
		mission13 = 15,
		mission14 = 16,
		mission15 = 17,
		mission16 = 18,
		mission17 = 19,
		mission18 = 20,
		mission19 = 21,
		mission20 = 22,
		mission21 = 23,
		mission22 = 24,
		mission23 = 25,
		mission24 = 26,
		mission25 = 27,
	}

	public static bool IsFree = false;

	public Soldier soldierPrefab;

	[Space(8)]
	public GamepadHint GamepadCanvas;

	public static CGame Instance        = null;
	public static PopupLayer popupLayer = null;
	public static MenuLayer menuLayer   = null;
	public static GameManager gameManager = null;
	public static CameraManager cameraManager = null;
	public static CameraManager1 cameraManager1 = null;

	public bool IsTutorial;

	public PopupLayer p_PopupLayer;
	public MenuLayer p_MenuLayer;
	public Camera GUICamera;

	public Material[] materialQueue;

	/// <summary>
	/// Only low quality counts as slow, along with any value not listed here.
	/// </summary>
	public static bool IsSlowDevice ()
	{
		switch (User.Quality) {
		case eQuality.mid:
		case eQuality.high:
		case eQuality.max:
			return false;
		case eQuality.low:
		default:
			return true;
		}
	}

	/// <summary>
	/// Autodetects the quality.
	/// </summary>
	public static void AutodetectQuality ()
	{
		CultureInfo culturaInfo = Thread.CurrentThread.CurrentCulture;
		int index = culturaInfo.CompareInfo.IndexOf (SystemInfo.deviceName, "nvidia", CompareOptions.IgnoreCase);

		User.Quality = eQuality.high;
	}

	void Awake ()
	{
		// The PlayerPrefs flag makes autodetection run once per install, so a quality level chosen
		// later is kept.
		if (PlayerPrefs.GetInt ("QUALITY_AUTODETECTED", 0) == 0) {
			AutodetectQuality ();
			PlayerPrefs.SetInt ("QUALITY_AUTODETECTED", 1);
		}

		UpdateQualitySettings ();

		if (IsSlowDevice ()) {
			// A limit of 200 makes Unity skip shader subshaders above LOD 200 on slow devices;
			// int.MaxValue removes the limit.
			Shader.globalMaximumLOD = 200;
		} else {
			Shader.globalMaximumLOD = int.MaxValue;
		}

		// Render queues follow array order from 3000, Unity's transparent queue: the first
		// material gets 3000 and the third 3002, so reordering the array changes draw order.
		int i = 0;
		foreach (Material mat in materialQueue) {
			mat.renderQueue = 3000 + i;
			i = i + 1;
		}

		if (User.Version != VERSION) {
			User.Version = VERSION;
		}

		Application.targetFrameRate = 60;

		Instance = this;

		IsMultiTouchEnabled = false;

		IsTutorial = Application.loadedLevel == (int)eApplicationLevel.tutorial;

		InitLayers ();

		Storage storage = GameObject.Find ("Storage").GetComponent<Storage> ();
		storage.Awaken ();

		// The leading slash makes Find look only at root objects. When none is found, the static
		// managers keep the values from the previous scene.
		GameObject gameManagerObj = GameObject.Find ("/GameManager");
		if (null != gameManagerObj) {
			IsMultiTouchEnabled = true;
			gameManager = gameManagerObj.GetComponent<GameManager> ();
			cameraManager = gameManagerObj.GetComponent<CameraManager> ();
			cameraManager1 = gameManagerObj.GetComponent<CameraManager1> ();

			if (null != gameManager) {
				gameManager.Init ();
			}
		}

		ScreenSetter ();

		ControlManager.ControlManagerUpdateInput = false;
	}

	public void UpdateQualitySettings ()
	{
		// The eQuality value is used directly as the project quality level index, so the enum
		// order must match those levels. The main camera must carry a PostEffect component, whose
		// Start is run again.
		QualitySettings.SetQualityLevel ((int)User.Quality);
		Camera.main.gameObject.GetComponent<PostEffect> ().Start ();
	}

	/// <summary>
	/// The flag is static, so the resolution changes at most once per run; for example, 2560x1440
	/// becomes 1920x1080 fullscreen.
	/// </summary>
	static bool isResolutionSet = false;
	static bool debug_isMainMenuEnabled = true;
	void ScreenSetter ()
	{
		if (isResolutionSet) {
			return;
		}
		isResolutionSet = true;
		if (Screen.width > 1920) {
			Screen.SetResolution ((int)(Screen.width * 0.75f), (int)(Screen.height * 0.75f), true);
		}
	}

	void Start ()
	{
		// The menu runs at time scale 0.1 and missions at 1. The tutorial keeps the current scale
		// and needs gameManager to have been set in Awake.
		switch (Application.loadedLevel) {
		case (int)eApplicationLevel.menu:
			Time.timeScale = 0.1f;

			menuLayer.ShowMainMenuGUI ();

			InitMenuMusic ();
			break;
		case (int)eApplicationLevel.mission1:
		case (int)eApplicationLevel.mission2:
		case (int)eApplicationLevel.mission3:
		case (int)eApplicationLevel.mission4:
		case (int)eApplicationLevel.mission5:
		case (int)eApplicationLevel.mission6:
		case (int)eApplicationLevel.mission7:
		case (int)eApplicationLevel.mission8:
		case (int)eApplicationLevel.mission9:
		case (int)eApplicationLevel.mission10:
		case (int)eApplicationLevel.mission11:
		case (int)eApplicationLevel.mission12:
		case (int)eApplicationLevel.mission13:
		case (int)eApplicationLevel.mission14:
		case (int)eApplicationLevel.mission15:
		case (int)eApplicationLevel.mission16:
		case (int)eApplicationLevel.mission17:
		case (int)eApplicationLevel.mission18:
		case (int)eApplicationLevel.mission19:
		case (int)eApplicationLevel.mission20:
		case (int)eApplicationLevel.mission21:
		case (int)eApplicationLevel.mission22:
		case (int)eApplicationLevel.mission23:
		case (int)eApplicationLevel.mission24:
		case (int)eApplicationLevel.mission25:
			Time.timeScale = 1f;
			menuLayer.ShowStartGameGUI ();
			break;
		case (int)eApplicationLevel.tutorial:
			gameManager.hud.gameObject.SetActive (true);
			gameManager.ChangeState (GameManager.eState.inprogress);
			gameManager.StartGame ();
			break;

		default:
			break;
		}

		// Each handler is removed before it is added, so it is never registered twice; OnDestroy
		// removes them again.
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseSuccess += OnIAPPurchasedGeneral;
		 
		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseCancelled += OnPurchaseCancelledGeneral;

		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnPurchaseFailed += OnPurchaseFailedGeneral;

		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;
		PluginManager.iap.OnProductsSet += OnIAPProductsSet;
	}

	void OnDestroy ()
	{
		ControlManager.ControlManagerUpdateInput = false;
		ControlManager.ResetButtons ();
		if (null == PluginManager.iap) {
			return;
		}
		PluginManager.iap.OnPurchaseSuccess -= OnIAPPurchasedGeneral;
		PluginManager.iap.OnPurchaseCancelled -= OnPurchaseCancelledGeneral;
		PluginManager.iap.OnPurchaseFailed -= OnPurchaseFailedGeneral;
		PluginManager.iap.OnProductsSet -= OnIAPProductsSet;
	}

	void OnApplicationFocus (bool paused)
	{
		// Unity passes true when the app gains focus, so this pauses only when focus is lost
		// during a running non-tutorial mission with no pause popup already open.
		if (!paused && (gameManager != null) && (gameManager.State == GameManager.eState.inprogress) && (gameManager.mission.AppLevel != eApplicationLevel.tutorial) && (!popupLayer.HasPauseGUI ())) {
			Time.timeScale = 0f;
			popupLayer.ShowPauseGUI ();
		}
	}

	void LateUpdate ()
	{
		ControlManager.UpdateInput ();

		if (Input.GetMouseButtonUp (0)) {
			StartCoroutine (SetMultitouch ());
		}
	}

	IEnumerator SetMultitouch ()
	{
		// Waits until no finger is touching, then assigns the property to itself so that its
		// setter finally applies the stored value.
		while (Input.touchCount != 0) {
			yield return new WaitForEndOfFrame ();
		}
		IsMultiTouchEnabled = IsMultiTouchEnabled;
	}

	public static bool IsMultiTouchEnabled {
		get {
			return _isMultiTouchEnabled;
		}
		// The requested value is always stored, but Unity's flag changes only while no touch is
		// active.
		set {
			_isMultiTouchEnabled = value;
            
			if (Input.touchCount == 0) {
				Input.multiTouchEnabled = value;
			}
		}
	}

	static bool _isMultiTouchEnabled = false;
	[NonSerialized]
	public FMOD.Studio.EventInstance audio_menumusic;
	public FMOD.Studio.ParameterInstance audio_menumusic_end;

	public void InitMenuMusic ()
	{
		audio_menumusic = SoundManager.Instance.GetEvent (SoundManager.eSoundType.Music_Menu);
		Debug.Log ("audio_menumusic: " + audio_menumusic);
		if (audio_menumusic != null) {
			audio_menumusic.start ();
			audio_menumusic.getParameter ("End", out audio_menumusic_end);
		}
	}

	public void DestroyMenuMusic ()
	{
		// Stops the music at once, releases the event and clears both handles; the null check
		// makes any later call do nothing.
		if (audio_menumusic != null) {
			audio_menumusic.stop (STOP_MODE.IMMEDIATE);
			audio_menumusic.release ();
			audio_menumusic = null;
			audio_menumusic_end = null;
		}
	}

	public void ChangeApplicationLevel (eApplicationLevel level)
	{
		if (level == eApplicationLevel.menu) {
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		} else {
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		popupLayer.ShowLoadingGUI ();
		StartCoroutine (DelayMapLoad (level));
	}

	public void CheckMissionsForGameCenter ()
	{
		if (User.ActLevel >= LEVELCOUNT) {
			PluginManager.social.ReportAchievement (eAchievement.dustoff_survivor, 100);
		}

		// The counters are floats so the division below is not integer division: 10 gold medals
		// give 10 / 25 * 100 = 40 percent. The hero count includes gold and silver medals.
		float goldMedalCount = 0;
		float medalCount = 0;
		foreach (Mission mission in Mission.Missions) {
			Mission.eMedal medal = User.GetMedal (mission.Level);
			if (medal == Mission.eMedal.gold) {
				goldMedalCount = goldMedalCount + 1;
			}
			if (medal == Mission.eMedal.gold || medal == Mission.eMedal.silver) {
				medalCount = medalCount + 1;
			}
		}
		PluginManager.social.ReportAchievement (eAchievement.dustoff_legend, Mathf.Min (goldMedalCount / LEVELCOUNT * 100.0f, 100f));
		PluginManager.social.ReportAchievement (eAchievement.dustoff_hero, Mathf.Min (medalCount / LEVELCOUNT * 100.0f, 100f));
	}

	IEnumerator DelayMapLoad (eApplicationLevel level)
	{
		//---------------------- Don't change below ---------------
		ControlManager.sleep = 1f;
		//---------------------------------------------------------

		float t = 0.1f;

		// Waits 0.1 s of unscaled time, so the wait also ends while the time scale is 0 or 0.1;
		// the loading popup gets at least one frame to show.
		while (t > 0.0f) {
			t -= Time.unscaledDeltaTime;
			yield return null;
		}

		Application.LoadLevel ((int)level);

		if (level == eApplicationLevel.menu) {
			ControlManager.ResetButtons ();
			ControlManager.sleep = 1f;
		}

		StopCoroutine (DelayMapLoad (level));
	}

	void OnDisable ()
	{
		DestroyMenuMusic ();
	}

	void Update ()
	{
		// Counts down from 3 s, clamped at 0. At 0 with no controller, Android shows an alert and
		// sets -1, which halts both the countdown and further alerts until the button handler
		// restores 3 s.
		if (ControllerDetectTimeout > 0.0f) {
			ControllerDetectTimeout = Mathf.Clamp (ControllerDetectTimeout - Time.unscaledDeltaTime, 0.0f, PopupTimeout);
		}
		if (ControllerDetectTimeout == 0.0f && ControlManager.IsControllerConnected == false) {


			if (PlatformChecker.PlatformType == PlatformTypes.Android) {

				EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;

				string controllersDetected = string.Empty;
				string[] androidGamepads = Input.GetJoystickNames ();
				foreach (string controllerName in androidGamepads) {
					controllersDetected = controllersDetected + "- '" + controllerName + "' \n";
				}

				EtceteraAndroid.showAlert ("Gamepad Not Connected", "This game requires a Gamepad. Please connect your gamepad.", "Ok");
				ControllerDetectTimeout = -1.0f;
			}
     
		} 

	}

	public void alertButtonClickedEvent (string str)
	{
		ControllerDetectTimeout = PopupTimeout;
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
	}

	void InitLayers ()
	{
		popupLayer = GameObject.Instantiate (p_PopupLayer) as PopupLayer;
		popupLayer.transform.localPosition = new Vector3 (0f, 0f, -1f);
		popupLayer.Init ();

		menuLayer = GameObject.Instantiate (p_MenuLayer) as MenuLayer;
		menuLayer.transform.localPosition = new Vector3 (0f, 0f, -1f);
	}

	public void OnIAPPurchasedGeneral (eIAP iapId)
	{
		// ukn stays true for a first purchase or an unhandled product, which shows the success
		// popup; buying an already owned Huey or Chinook only saves again.
		bool ukn = true;
		switch (iapId) {
		
		case eIAP.Huey:			
			if (User.HasIAP_Huey) {
				ukn = false;
			}
			User.HasIAP_Huey = true;
			User.Save ();
			break;
		
		case eIAP.Chinook:
			if (User.HasIAP_Chinook) {
				ukn = false;
			}
			User.HasIAP_Chinook = true;
			User.Save ();

			menuLayer.StartGameGUI_Refresh ();
			menuLayer.SelectMissionGUI_RefreshBuyButton (); 

			break;
		
		}


		popupLayer.ClosePurchaseLoadingGUI ();


		if (ukn) {
			popupLayer.ShowInfoPopupGUI (Localization.Localize ("GENERAL_purchase_success"));
		}
	}

	public void OnPurchaseFailedGeneral (eIAP iapId, string message)
	{
		// Failures and cancellations only close the loading popup; the message is not shown.
		popupLayer.ClosePurchaseLoadingGUI ();
	
	}

	public void OnPurchaseCancelledGeneral (eIAP iapId)
	{
		popupLayer.ClosePurchaseLoadingGUI ();
	}

	void OnIAPProductsSet ()
	{
	}

	private const float PopupTimeout = 3.0f;
	private float ControllerDetectTimeout = PopupTimeout;
}
