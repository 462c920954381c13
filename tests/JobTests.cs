/*
 * Drives the game from end to end. Each test starts the program, loads scenes, advances frames
 * through Host, presses keys or taps buttons, and then asserts on CGame, GameManager, User and
 * PlayerPrefs state. The helpers build on one another: Until holds keys frame by frame against a
 * condition, FlyTo chains Untils into a climb, a drift and a landing, and Chase steers toward a
 * moving target. Play saves progress and starts a mission from its start screen. Time limits are
 * counted as frames at 60 per second.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, each run through the scenes and the frame loop as the example runs
/// them: keys held for a while, GUI buttons tapped, the project's own state read.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Holding both L and R gives lift, while one alone tilts and drifts toward its side, as the
	/// Fly tests check.
	/// </summary>
	const KeyCode L = KeyCode.LeftArrow, R = KeyCode.RightArrow;

	static GameManager GM { get { return CGame.gameManager; } }
	/// <summary>
	/// The helicopter is looked up through CGame.gameManager on every read, so Pos follows a
	/// reloaded scene.
	/// </summary>
	static Vector3 Pos { get { return GM.helicopter.transform.position; } }

	static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// A touch on the button, then a frame.
	/// </summary>
	static void Tap(UIButton button)
	{
		// Sends a TAP event straight to the button's OnInput without any screen position, then
		// runs one frame so the handler's effects show.
		button.OnInput(new POINTER_INFO { targetObj = button, evt = POINTER_INFO.INPUT_EVENT.TAP });
		Host.Frame();
	}

	static void Press(KeyCode key)
	{
		// The key is down for one frame and up for the next, so code that reacts to a key going
		// down sees exactly one press.
		Host.SetKeys(key);
		Host.Frame();
		Host.SetKeys();
		Host.Frame();
	}

	/// <summary>
	/// Holds the keys until done (or maxSeconds of real time pass), as a player watching the screen.
	/// </summary>
	static bool Until(Func<bool> done, float maxSeconds, params KeyCode[] keys)
	{
		Host.SetKeys(keys);
		// maxSeconds becomes frames at 60 per second, so 4 seconds is 240 frames. done is checked
		// before every frame and once more after the keys are released, and that last result is
		// returned, so a state reached on the final frame still counts.
		for (int n = (int)(maxSeconds * 60); n > 0 && !done(); n--)
		{
			Host.Frame();
		}
		// Keys are always released before returning, so the next helper starts from no input.
		Host.SetKeys();
		return done();
	}

	/// <summary>
	/// Follows the target from about height y, drifting toward it (and up to 8 higher) while more than 5 away, as a
	/// player would, until done.
	/// </summary>
	static void Chase(Transform target, float y, float seconds, Func<bool> done)
	{
		for (int n = (int)(seconds * 60); n > 0 && !done(); n--)
		{
			// dx is the target's x minus the helicopter's x. With y at 6: at dx 12 and height 10
			// it holds R, because 10 < 14; at dx 12 and height 15 it lets go and sinks; within 5
			// either way and below 6 it holds both to climb; otherwise it holds no keys.
			float dx = target.position.x - Pos.x;
			if (dx > 5f && Pos.y < y + 8f)
				Host.SetKeys(R);
			else if (dx < -5f && Pos.y < y + 8f)
				Host.SetKeys(L);
			else if (Pos.y < y)
				Host.SetKeys(L, R);
			else
				Host.SetKeys();
			Host.Frame();
		}
		Host.SetKeys();
	}

	static bool Landed()
	{
		// Both the landed flag and a speed under 0.2 are needed, so touching the ground while
		// still moving does not count.
		return GM.helicopter.isLanded && GM.helicopter.rigidbody.velocity.magnitude < 0.2f;
	}

	/// <summary>
	/// Climbs to y, drifts to about x, lets go and waits for the touch-down.
	/// </summary>
	static void FlyTo(float x, float y = 5f)
	{
		// Climbs with both sides first, since a single side tilts the helicopter as well as
		// drifting it.
		Until(() => Pos.y > y, 4, L, R);
		// The direction is chosen once from the starting position, and passing x ends that leg.
		// With no keys held, the last Until waits for Landed.
		if (x > Pos.x)
			Until(() => Pos.x > x, 12, R);
		else
			Until(() => Pos.x < x, 12, L);
		Until(Landed, 12);
	}

	/// <summary>
	/// A mission from the start screen: progress set as given, the mission loaded (on the platform
	/// given with no controller, if one is given), Start tapped.
	/// </summary>
	static void Play(int scene, int actLevel = 1, WeaponInfo.eType weapon = WeaponInfo.eType.None, RuntimePlatform? noController = null)
	{
		TestHost.Start(1);
		// Progress is saved before LoadScene, so the mission scene starts with it.
		User.ActLevel = actLevel;
		User.ActWeaponType = weapon;
		User.Save();
		if (noController != null)
		{
			// Clearing the joystick names reports no controller, so the platform's own input is
			// what the test drives: touch on a phone, Control keys on Windows.
			Host.Platform = noController.Value;
			Host.SetJoystickNames();
		}
		Host.LoadScene(scene);
		Host.Frame();
		Tap(Find<StartGameGUI>().btn_start);
		// Every mission test starts from the in-progress state that tapping Start must produce.
		Assert.Equal(GameManager.eState.inprogress, GM.State);
	}

	static bool Playing(string pathPart)
	{
		// True if any live FMOD event whose path contains the given text is playing.
		return FMOD_StudioSystem.instance.live.Any(e => e.playing && e.path.Contains(pathPart));
	}

	[Fact]
	public void Menu_DetectsQualityOnce_PlaysMusic_PlayLeadsToTutorialThenMissionSelect()
	{
		TestHost.Start(1);
		Host.Run(0.5f);
		// Automatic detection is recorded in PlayerPrefs, and this run expects it to pick high.
		Assert.Equal(1, PlayerPrefs.GetInt("QUALITY_AUTODETECTED", 0));
		Assert.Equal(eQuality.high, User.Quality);
		Assert.True(Playing("Music_Menu"));
		Assert.NotNull(Find<MainMenuGUI>());

		// Detection runs once: a quality chosen later stays.
		User.Quality = eQuality.mid;
		Host.LoadScene(1);
		Host.Run(0.5f);
		Assert.Equal(eQuality.mid, User.Quality);

		// With TUTORIAL_PLAYED unset, play shows the loading popup and then loads scene 2.
		Tap(Find<MainMenuGUI>().btn_play);
		Assert.NotNull(Find<LoadingGUI>());
		Host.Run(0.5f);
		Assert.Equal(2, Application.loadedLevel);

		// With the flag set, play opens mission selection, and mission 1's button loads scene 3
		// with a hint shown on the loading popup.
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		Host.LoadScene(1);
		Host.Run(0.5f);
		Tap(Find<MainMenuGUI>().btn_play);
		SelectMissionGUI select = Find<SelectMissionGUI>();
		Assert.NotNull(select);
		Tap(select.btn_missions[0]);
		LoadingGUI loading = Find<LoadingGUI>();
		Assert.NotEqual("", loading.lbl_hint.text);
		Host.Run(0.5f);
		Assert.Equal(3, Application.loadedLevel);
		Assert.NotNull(Find<StartGameGUI>());
	}

	[Fact]
	public void StartScreen_PutsOnUnlockedChoice_LockedOneOpensBuyPopup_StartBeginsPlay()
	{
		TestHost.Start(1);
		// At level 5, helicopter index 1 and weapon index 0 are applied at once, while helicopter
		// index 2 opens the buy popup and the helicopter stays a Huey.
		User.ActLevel = 5;
		Host.LoadScene(7);
		Host.Frame();
		StartGameGUI start = Find<StartGameGUI>();

		Tap(start.btn_helis[1]);
		Assert.Equal(HelicopterInfo.eType.Huey, User.ActHelicopterType);
		Assert.Equal(HelicopterInfo.eType.Huey, GM.helicopter.Type);
		Tap(start.btn_weapons[0]);
		Assert.Equal(WeaponInfo.eType.M60, User.ActWeaponType);
		Assert.Equal(WeaponInfo.eType.M60, GM.weapon.Type);

		Tap(start.btn_helis[2]);
		Assert.NotNull(CGame.popupLayer.buyPopupGUI);
		Assert.Equal(HelicopterInfo.eType.Huey, GM.helicopter.Type);
		Tap(CGame.popupLayer.buyPopupGUI.btn_back);

		Tap(start.btn_start);
		Assert.Equal(GameManager.eState.inprogress, GM.State);
		Assert.True(GM.hud.gameObject.activeSelf);
	}

	[Fact]
	public void Fly_BothSidesClimb_OneSideTiltsAndDrifts_LiftFallsOffWithHeight()
	{
		Play(3);
		// yForce starts at 1. After two seconds of climbing it lies between 0.1 and 0.8, and six
		// more seconds of climbing still stay under a height of 30.
		Assert.Equal(1f, GM.yForce);
		Until(() => false, 2, L, R);
		Assert.True(Pos.y > 8f, "climbed to " + Pos.y);
		Assert.True(Mathf.Abs(Util.AngleDiffFromZero(GM.helicopter.transform.eulerAngles.z)) < 5f);
		Assert.InRange(GM.yForce, 0.1f, 0.8f);
		Until(() => false, 6, L, R);
		Assert.True(Pos.y < 30f, "lift runs out at " + Pos.y);

		float x = Pos.x;
		// Holding R alone for 2.5 seconds must tilt the helicopter past -10 degrees and drift it
		// at least 2 units to the right.
		Until(() => false, 2.5f, R);
		float tilt = Util.AngleDiffFromZero(GM.helicopter.transform.eulerAngles.z);
		Assert.True(tilt < -10f, "tilt " + tilt);
		Assert.True(Pos.x > x + 2f, "drifted from " + x + " to " + Pos.x);
	}

	[Fact]
	public void Fly_PhoneByTouch_DesktopByControlKeys_BothClimb_OneTiltsTowardItsSide()
	{
		// Touches at a quarter and at three quarters of the screen width act as the left and right
		// sides.
		Touch left = new Touch { position = new Vector2(Screen.width / 4f, 0) };
		Touch right = new Touch { position = new Vector2(Screen.width * 3 / 4f, 0) };
		Play(3, noController: RuntimePlatform.IPhonePlayer);
		Host.SetTouches(left, right);
		Host.Run(2);
		Assert.True(Pos.y > 8f, "climbed to " + Pos.y);
		float x = Pos.x;
		Host.SetTouches(left);
		Host.Run(2.5f);
		Assert.True(Util.AngleDiffFromZero(GM.helicopter.transform.eulerAngles.z) > 10f);
		Assert.True(Pos.x < x - 2f, "drifted from " + x + " to " + Pos.x);

		// The second run checks the same thing on Windows with the two Control keys.
		Play(3, noController: RuntimePlatform.WindowsPlayer);
		Until(() => false, 2, KeyCode.LeftControl, KeyCode.RightControl);
		Assert.True(Pos.y > 8f, "climbed to " + Pos.y);
		x = Pos.x;
		Until(() => false, 2.5f, KeyCode.RightControl);
		Assert.True(Util.AngleDiffFromZero(GM.helicopter.transform.eulerAngles.z) < -10f);
		Assert.True(Pos.x > x + 2f, "drifted from " + x + " to " + Pos.x);
	}

	[Fact]
	public void Rescue_SoldiersBoard_SafeZoneUnloadsOneASecond_MissionWon()
	{
		Play(3);
		FlyTo(16f);
		// Three soldiers board at x 16. Back at the safe zone at x 0 they leave one at a time: one
		// after the first wait, still only one half a second later, and three within three more
		// seconds.
		Until(() => GM.onHeli == 3, 10);
		Assert.Equal(3, GM.onHeli);

		FlyTo(0f);
		Until(() => GM.saved == 1, 5);
		Assert.Equal(1, GM.saved);
		Host.Run(0.5f);
		Assert.Equal(1, GM.saved);
		Until(() => GM.saved == 3, 3);
		Assert.Equal(3, GM.saved);
		Host.Run(1.5f);

		Assert.Equal(GameManager.eState.success, GM.State);
		Assert.NotNull(Find<MissionCompletedGUI>());
		// Winning mission 1 records a time, raises ActLevel to 2 and unlocks mission 2.
		Assert.True(User.GetMissionTime(1) > 0f);
		Assert.Equal(2, User.ActLevel);
		Assert.True(User.IsMissionUnlocked(2));
	}

	[Fact]
	public void Camera_TargetsASoldierNear_NeverTheHelicopterOrTheGround()
	{
		Play(3);
		Until(() => Pos.y > 10f, 4, L, R);
		Until(() => Pos.x > 12f, 12, R);
		// After the helicopter flies right past x 12, the camera's target must be an object tagged
		// Soldier.
		Assert.True(Until(() => CGame.cameraManager.target != null, 6));
		Assert.Equal("Soldier", CGame.cameraManager.target.tag);
	}

	[Fact]
	public void Zones_CaveSetsTheRotorReverb_FlamesSetTheAmbientsFlames()
	{
		Play(3);
		// Both parameters are fetched once, and each later assert reads its current value.
		FMOD.Studio.ParameterInstance reverb = FMOD_StudioSystem.instance.live.First(e => e.path.Contains("Chopper")).parameters["Reverb"];
		FMOD.Studio.ParameterInstance flames = FMOD_StudioSystem.instance.live.First(e => e.path.Contains("AMB_Jungle_Day")).parameters["Flames"];
		Until(() => Pos.y > 8f, 4, L, R);
		Until(() => Pos.x > 4f, 6, R);
		// Past x 4 the reverb is 1; past x 9 the reverb is 0 and the flames are 1; past x 12 the
		// flames are 0.
		Assert.Equal(1f, reverb.value);
		Until(() => Pos.x > 9f, 6, R);
		Assert.Equal(0f, reverb.value);
		Assert.Equal(1f, flames.value);
		Until(() => Pos.x > 12f, 6, R);
		Assert.Equal(0f, flames.value);
	}

	[Fact]
	public void Cargo_HookTakesCrate_SafeZoneTakesItIn()
	{
		// In scene 5 at level 3, the hook at x 15.5 takes one crate, tagged SavedCargo, and the
		// safe zone takes it in, leaving nothing on board.
		Play(5, 3);
		FlyTo(15.5f);
		Until(() => GM.onHeli == 1, 5);
		Assert.Equal(1, GM.onHeli);
		Assert.Single(GameObject.FindGameObjectsWithTag("SavedCargo"));

		FlyTo(0f);
		Until(() => GM.saved == 1, 5);
		Assert.Equal(1, GM.saved);
		Assert.Equal(0, GM.onHeli);
	}

	[Fact]
	public void Convoy_CollectsSoldiers_ReachingTheEndWithHostagesFails()
	{
		Play(7, 5);
		JeepConvoy convoy = Find<JeepConvoy>();
		// Until returns done(), so this assert fails if nothing was collected within ten seconds.
		Assert.True(Until(() => !convoy.collector.isEmpty, 10));
		Until(() => GM.State == GameManager.eState.failed, 60);
		Assert.Equal(GameManager.eState.failed, GM.State);
		// Left alone, the convoy reaches its end with hostages aboard, the mission fails with that
		// death type, and the failed popup appears 1.5 seconds later.
		Assert.Equal(GameManager.eDeathType.hostages, GM.deathType);
		Host.Run(1.5f);
		Assert.NotNull(Find<MissionFailedGUI>());
	}

	[Fact]
	public void Convoy_DestroyedReleasesItsSoldiers_ItsFireCostsHealth()
	{
		Play(7, 5, WeaponInfo.eType.M60);
		JeepConvoy convoy = Find<JeepConvoy>();
		Assert.True(Until(() => !convoy.collector.isEmpty, 10));
		Soldier hostage = convoy.collector.GetComponentInChildren<Soldier>();
		// Follows the convoy at height 6 for up to 30 seconds until it is deactivated; its hostage
		// is then unparented and heading for the helicopter.
		Chase(convoy.transform, 6f, 30f, () => !convoy.gameObject.activeSelf);
		Assert.False(convoy.gameObject.activeSelf);
		Assert.Null(hostage.transform.parent);
		Assert.True(hostage.CompareTag("Soldier") && hostage.goToHeli);
		// The convoy's machine gun hit back.
		Assert.True(GM.health < GM.maxHealth, "health " + GM.health);
	}

	[Fact]
	public void Combat_WeaponDestroysTheJeep_AnIdleStandingJeepStillTurnsToTheHelicopter()
	{
		Play(6, 4, WeaponInfo.eType.M60);
		GameObject jeep = Find<JeepController>().gameObject;
		Chase(jeep.transform, 6f, 30f, () => !jeep.activeSelf);
		Assert.False(jeep.activeSelf);

		// A jeep left standing turns to the helicopter once it is in reach, however long it idled.
		Play(6, 4);
		Transform standing = Find<JeepController>().transform;
		// The jeep is made stationary and turned to face negative x, then left idle for three
		// seconds before the helicopter comes near.
		standing.GetComponent<JeepController>().stationary = true;
		standing.rotation = Quaternion.LookRotation(-Vector3.right);
		Host.Run(3);
		// The jeep faces the helicopter when the dot product of its forward and the flat direction
		// to the helicopter, with y ignored, is over 0.9, which is within about 25 degrees.
		Func<bool> faces = () => Vector3.Dot(standing.forward, Vector3.Normalize(new Vector3(Pos.x, 0, Pos.z) - new Vector3(standing.position.x, 0, standing.position.z))) > 0.9f;
		Chase(standing, 6f, 15f, faces);
		Assert.True(faces());
	}

	[Fact]
	public void Combat_HardLandingsKill_SoldiersReappearAtWreck_FailedPopupRetries()
	{
		Play(3);
		FlyTo(16f);
		Until(() => GM.onHeli == 3, 10);
		float health = GM.health;
		// Up to eight climb-and-drop cycles; each one must cost health until the mission ends.
		for (int i = 0; i < 8 && GM.State == GameManager.eState.inprogress; i++)
		{
			Until(() => Pos.y > 6f, 4, L, R);
			Until(() => GM.helicopter.isLanded || GM.State != GameManager.eState.inprogress, 8);
			Assert.True(GM.health < health || GM.State != GameManager.eState.inprogress);
			health = GM.health;
		}
		Assert.Equal(GameManager.eState.failed, GM.State);
		Assert.Equal(GameManager.eDeathType.crash, GM.deathType);
		Vector3 wreck = GM.helicopter.destroyed.transform.position;
		// All three soldiers that were carried must be back as Soldier-tagged objects within 3
		// units of the wreck.
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Soldier>().Count(s => Vector3.Distance(s.transform.position, wreck) < 3f && s.CompareTag("Soldier")));

		Host.Run(1.5f);
		MissionFailedGUI failed = Find<MissionFailedGUI>();
		Assert.NotNull(failed);
		Assert.True(failed.btn_menu.gameObject.activeSelf);
		// Retry reloads scene 3 into the waiting state.
		Tap(failed.btn_retry);
		Host.Run(0.5f);
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(GameManager.eState.waitToStart, GM.State);
	}

	[Fact]
	public void Tutorial_AllStepsToSuccessPopup()
	{
		TestHost.Start(2);
		Host.Run(0.5f);
		Tutorial tutorial = Find<Tutorial>();
		Assert.True(CGame.popupLayer.IsTutorialOpen());

		// Both sides close the prompt; time comes back to normal speed over the fade, not at once.
		Assert.True(Until(() => !CGame.popupLayer.IsTutorialOpen(), 1, L, R));
		Assert.InRange(Time.timeScale, 0.01f, 0.99f);
		// Each Until holds the input that step expects and fails the test if the state is not
		// reached in time.
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.Land1, 20, L, R));
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.Land2, 20));
		// Both sides once to bring time back, then down.
		Until(() => false, 0.3f, L, R);
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.TakeOff2, 20));
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.GoLeft, 10, L, R));
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.Restore, 30, L));
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.PickUp, 10, R));
		Assert.True(Until(() => tutorial.currentState == Tutorial.eTutorialState.Rescue, 25));
		FlyTo(0f);
		Until(() => GM.State == GameManager.eState.success, 8);
		Host.Run(1.5f);
		// Success sets TUTORIAL_PLAYED, the same flag that MainMenuGUI.OnPlay reads.
		Assert.Equal(1, PlayerPrefs.GetInt("TUTORIAL_PLAYED", 0));
		Assert.NotNull(Find<TutorialSuccessGUI>());
	}

	[Fact]
	public void Pause_OnFocusLossAndKey_ResumeRestoresTime()
	{
		Play(3);
		// Losing focus pauses on the next frame, setting timeScale to 0 and showing a PauseGUI;
		// Resume sets timeScale back to 1 and closes it.
		Host.SetFocus(false);
		Host.Frame();
		Assert.Equal(0f, Time.timeScale);
		PauseGUI pause = Find<PauseGUI>();
		Assert.NotNull(pause);
		Tap(pause.btn_resume);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(Find<PauseGUI>());

		// OK closes the gamepad overlay shown at the start; then P pauses.
		Press(KeyCode.Return);
		Host.Run(1.1f);
		Press(KeyCode.P);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Find<PauseGUI>());
	}

	[Fact]
	public void Options_SoundSwitchIsSaved_Credits_ListNames()
	{
		TestHost.Start(1);
		Host.Run(0.5f);
		Tap(Find<MainMenuGUI>().btn_options);
		OptionsGUI options = Find<OptionsGUI>();
		Tap(options.btn_sound);
		// The switch is saved, since reloading User still reads it as off, and the menu music has
		// stopped.
		Assert.False(User.IsSoundEnabled);
		Assert.False(Playing("Music_Menu"));
		User.Load();
		Assert.False(User.IsSoundEnabled);
		Tap(options.btn_back);
		Assert.NotNull(Find<MainMenuGUI>());

		Tap(Find<MainMenuGUI>().btn_credits);
		CreditsGUI credits = Find<CreditsGUI>();
		Assert.NotNull(credits);
		// The first name of the first credits section must appear in the label's text.
		Assert.Contains(GameCredits.GetGameCredits()[0].Names[0], credits.lbl_credits.text);
	}

	[Fact]
	public void MissingController_AlertUntilOneIsConnected()
	{
		Play(3);
		// With no joystick names, an alert shows within 3.5 seconds. It comes back 3.5 seconds
		// after being dismissed, and it no longer appears once a device named Keyboard is listed.
		Host.SetJoystickNames();
		Host.Run(3.5f);
		Assert.Equal("Gamepad Not Connected", EtceteraAndroid.alertTitle);
		EtceteraAndroid.ClickAlertButton();
		Assert.Null(EtceteraAndroid.alertTitle);
		Host.Run(3.5f);
		Assert.NotNull(EtceteraAndroid.alertTitle);

		EtceteraAndroid.ClickAlertButton();
		Host.SetJoystickNames("Keyboard");
		Host.Run(3.5f);
		Assert.Null(EtceteraAndroid.alertTitle);
	}

	[Fact]
	public void Dogtags_FoundAndKept()
	{
		Play(3);
		// Mission 1 holds five dogtags; after one is found, reloading the scene leaves four, so a
		// found tag stays gone.
		Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<Dogtag>().Length);
		Until(() => User.GetFoundDogtags(1) == 1, 4, L, R);
		Assert.Equal(1, User.GetFoundDogtags(1));

		Host.LoadScene(3);
		Host.Frame();
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<Dogtag>().Length);
	}
}
