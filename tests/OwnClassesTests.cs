/*
 * Checks the game's own rules through its static classes: progress saved in PlayerPrefs and read
 * back, unlocks, medals, the mission table, gamepad profiles and button events, and which sound
 * events play. Most tests start with Fresh, which gives PlayerPrefs a new file name from a Guid
 * before resetting the engine and the user. Shared statics such as CGame.IsFree and the
 * ControlManager handlers are put back in finally blocks, so a failing assert does not carry them
 * into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The project's own rules: the user's progress, unlocks, medals, missions, controls and sounds.
/// </summary>
public class OwnClassesTests
{
	/// <summary>
	/// A fresh PlayerPrefs file, an empty engine and a reset user, without a scene.
	/// </summary>
	static void Fresh()
	{
		// Each call makes a name that does not exist yet, and PlayerPrefs.Load turns a missing
		// file into an empty store. The variable is read only inside Load, so the new name takes
		// hold only when Load runs again.
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "h3-" + Guid.NewGuid().ToString("N") + ".txt"));
		Host.Reset();
		User.Reset();
	}

	[Fact]
	public void UserProgressIsSavedLoadedBackAndReset()
	{
		TestHost.Start(1);
		User.ActLevel = 5;
		User.HasIAP_Huey = true;
		User.hasVideo_Rocket = true;
		User.IsSoundEnabled = false;
		User.Quality = eQuality.low;
		User.ControlDifficulty = eControl.pro;
		// CompleteMission keeps the lower time: 50 then 60 leaves 50, and the later 42.5 replaces
		// it, which is the value expected after the reload.
		User.CompleteMission(3, 50f);
		User.CompleteMission(3, 60f);
		Assert.Equal(50f, User.GetMissionTime(3));
		User.CompleteMission(3, 42.5f);
		User.Save();
		// A find is saved at once, a second one in the same level too.
		User.RegisterDogtag(3, 1);
		// Level 3 gets finds 1 and 4, and level 0 gets find 2; after the reload, GetFoundDogtags
		// gives 2 for level 3 and 1 for level 0.
		User.RegisterDogtag(0, 2);
		User.RegisterDogtag(3, 4);

		// As on a new start: the statics are gone, the prefs file is read again.
		User.dogtagData = new List<DogtagData>();
		// Each value is moved away from what was saved, so the asserts after User.Load pass only
		// if Load reads them back from the prefs file.
		User.ActLevel = 1;
		User.HasIAP_Huey = false;
		User.hasVideo_Rocket = false;
		User.IsSoundEnabled = true;
		Host.Reset();
		User.Load();

		Assert.Equal(5, User.ActLevel);
		Assert.True(User.HasIAP_Huey);
		Assert.False(User.HasIAP_Chinook);
		Assert.True(User.hasVideo_Rocket);
		Assert.False(User.IsSoundEnabled);
		Assert.Equal(eQuality.low, User.Quality);
		Assert.Equal(eControl.pro, User.ControlDifficulty);
		Assert.Equal(42.5f, User.GetMissionTime(3));
		Assert.Equal(2, User.GetFoundDogtags(3));
		Assert.Equal(1, User.GetFoundDogtags(0));
		Assert.Equal(2, User.GetAllFoundDogtags());

		// After User.Reset the user is at level 1 with no purchases, the Scout, Missions.Count + 1
		// zero times and no dogtags. GetInt with a default of 1 gives 0 only when TUTORIAL_PLAYED
		// is stored as an int of 0, so Reset writes that key rather than deleting it.
		User.Reset();
		Assert.Equal(1, User.ActLevel);
		Assert.False(User.HasIAP_Huey);
		Assert.Equal(HelicopterInfo.eType.Scout, User.ActHelicopterType);
		Assert.Equal(Mission.Missions.Count + 1, User.MissionTimes.Count);
		Assert.All(User.MissionTimes, t => Assert.Equal(0f, t));
		Assert.Equal(0, User.GetAllFoundDogtags());
		Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL_PLAYED", 1));
	}

	[Fact]
	public void UnlocksFollowLevelPurchasesAndVideos()
	{
		Fresh();
		// Helicopters and weapons unlock after their level, missions at it.
		User.ActLevel = 4;
		Assert.True(User.IsHelicopterUnlocked(HelicopterInfo.eType.Scout));
		Assert.False(User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey));
		Assert.True(User.IsWeaponUnlocked(WeaponInfo.eType.M60));
		Assert.True(User.IsMissionUnlocked(4));
		Assert.False(User.IsMissionUnlocked(5));
		User.ActLevel = 5;
		Assert.True(User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey));
		Assert.False(User.IsWeaponUnlocked(WeaponInfo.eType.Minigun));
		User.ActLevel = 25;
		Assert.True(User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook));
		Assert.True(User.IsWeaponUnlocked(WeaponInfo.eType.Rocket));
		Assert.False(User.IsHelicopterUnlocked(HelicopterInfo.eType.TheCrane));
		Assert.False(User.IsWeaponUnlocked(WeaponInfo.eType.TOW));

		// The free build: a purchase or a video unlocks early.
		CGame.IsFree = true;
		// CGame.IsFree is shared, so finally clears it even when an assert throws; otherwise later
		// tests would see the free build's unlock rules.
		try
		{
			User.ActLevel = 1;
			Assert.False(User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey));
			Assert.False(User.IsWeaponUnlocked(WeaponInfo.eType.Rocket));
			User.HasIAP_Huey = true;
			Assert.True(User.IsHelicopterUnlocked(HelicopterInfo.eType.Huey));
			Assert.True(User.IsWeaponUnlocked(WeaponInfo.eType.Minigun));
			Assert.False(User.IsWeaponUnlocked(WeaponInfo.eType.Rocket));
			User.hasVideo_Chinook = true;
			Assert.True(User.IsHelicopterUnlocked(HelicopterInfo.eType.Chinook));
			Assert.True(User.IsPremium());
		}
		finally
		{
			CGame.IsFree = false;
		}
	}

	[Fact]
	public void MedalsFollowTheMissionTimes()
	{
		Fresh();
		Mission m = Mission.GetMission(2);
		// GetMedalType treats 0 as no time, so 0 gives none although it is under GoldTime. A time
		// up to GoldTime gives gold, up to SilverTime silver, and above SilverTime bronze, with
		// each limit checked 0.1 past it.
		Assert.Equal(Mission.eMedal.none, m.GetMedalType(0f));
		Assert.Equal(Mission.eMedal.gold, m.GetMedalType(m.GoldTime));
		Assert.Equal(Mission.eMedal.silver, m.GetMedalType(m.GoldTime + 0.1f));
		Assert.Equal(Mission.eMedal.silver, m.GetMedalType(m.SilverTime));
		Assert.Equal(Mission.eMedal.bronze, m.GetMedalType(m.SilverTime + 0.1f));

		Assert.Equal(Mission.eMedal.none, User.GetMedal(2));
		User.MissionTimes[2] = m.GoldTime - 1f;
		Assert.Equal(Mission.eMedal.gold, User.GetMedal(2));
	}

	[Fact]
	public void MissionsAreLookedUpByLevelAndBuildIndex()
	{
		Assert.Equal(CGame.LEVELCOUNT, Mission.Missions.Count);
		for (int i = 0; i < Mission.Missions.Count; i++)
		{
			Assert.Equal(i + 1, Mission.Missions[i].Level);
			// The build index is the level plus 2: entry 0 is level 1 at index 3, so level 25 sits
			// at index 27, which the Assert.Same below checks.
			Assert.Equal(i + 3, (int)Mission.Missions[i].AppLevel);
			Assert.True(Mission.Missions[i].GoldTime < Mission.Missions[i].SilverTime);
		}
		Assert.Equal(3, Mission.Missions.Select(m => m.Mode).Distinct().Count());
		Assert.Equal(3, Mission.Missions.Select(m => m.AmbientType).Distinct().Count());

		// No list entry has level 0, since entry i is level i + 1. Yet GetMission(0) gives the
		// tutorial, and GetMissionByApplevel maps the tutorial's index back to level 0; the menu
		// and level 26 give null.
		Assert.Equal(CGame.eApplicationLevel.tutorial, Mission.GetMission(0).AppLevel);
		Assert.Equal(0, Mission.GetMissionByApplevel((int)CGame.eApplicationLevel.tutorial).Level);
		Assert.Equal(7, Mission.GetMissionByApplevel((int)CGame.eApplicationLevel.mission7).Level);
		Assert.Same(Mission.GetMission(25), Mission.GetMissionByApplevel(27));
		Assert.Null(Mission.GetMissionByApplevel((int)CGame.eApplicationLevel.menu));
		Assert.Null(Mission.GetMission(26));
	}

	[Fact]
	public void ControlProfileIsChosenByJoystickNameAndReadThroughItsMapping()
	{
		Fresh();
		// ControlManager keeps sleep and the button state in statics, so both are cleared first; a
		// sleep left over would make GetButton read released.
		ControlManager.sleep = 0f;
		ControlManager.ResetButtons();
		Assert.False(ControlManager.IsControllerConnected);
		Host.SetJoystickNames("Some Other Pad");
		Assert.False(ControlManager.IsControllerConnected);

		// Keyboard: OK is Return, LEFT the left arrow.
		Host.SetJoystickNames("Keyboard");
		Assert.True(ControlManager.IsControllerConnected);
		Host.SetKeys(KeyCode.Return, KeyCode.LeftArrow);
		Host.Frame();
		Assert.True(ControlManager.GetButton(ControlManager.eControlButton.OK));
		Assert.True(ControlManager.GetButton(ControlManager.eControlButton.LEFT));
		Assert.False(ControlManager.GetButton(ControlManager.eControlButton.RIGHT));

		// The PS4 pad: OK is button 2, so Return no longer counts.
		Host.SetJoystickNames("Sony Computer Entertainment Wireless Controller");
		// The profile changes with no new frame: with Return and the left arrow still held, LEFT
		// still reads true but OK no longer does.
		Assert.False(ControlManager.GetButton(ControlManager.eControlButton.OK));
		Assert.True(ControlManager.GetButton(ControlManager.eControlButton.LEFT));
		Host.SetKeys(KeyCode.JoystickButton2);
		Host.Frame();
		Assert.True(ControlManager.GetButton(ControlManager.eControlButton.OK));

		// While asleep buttons read released unless the sleep is ignored.
		ControlManager.sleep = 1f;
		Assert.False(ControlManager.GetButton(ControlManager.eControlButton.OK));
		Assert.True(ControlManager.GetButton(ControlManager.eControlButton.OK, true));
		ControlManager.sleep = 0f;
	}

	[Fact]
	public void UpdateInputSendsPressesAndConnectionChanges()
	{
		Fresh();
		ControlManager.sleep = 0f;
		ControlManager.ResetButtons();
		List<ControlManager.eControlButton> pressed = new List<ControlManager.eControlButton>();
		List<bool> connections = new List<bool>();
		Action<ControlManager.eControlButton> onPress = b => pressed.Add(b);
		Action<bool> onConnect = c => connections.Add(c);
		// This call comes before the handlers are added, so whatever it reports from the state
		// Fresh left is not recorded.
		ControlManager.UpdateInput();
		ControlManager.OnButtonPressed += onPress;
		ControlManager.OnControllerConnected += onConnect;
		// The events are static; finally removes these handlers so later UpdateInput calls never
		// write into this test's lists.
		try
		{
			Host.SetJoystickNames("Keyboard");
			Host.SetKeys(KeyCode.Escape);
			Host.Frame();
			ControlManager.UpdateInput();
			// Escape is mapped to both BACK and BACK2; holding it sends nothing more.
			Assert.Equal(new[] { ControlManager.eControlButton.BACK, ControlManager.eControlButton.BACK2 }, pressed);
			Assert.Equal(new[] { true }, connections);
			Host.Frame();
			ControlManager.UpdateInput();
			Assert.Equal(2, pressed.Count);

			// A press during the sleep is not sent, nor when the sleep has run out while held.
			Host.SetKeys();
			Host.Frame();
			ControlManager.UpdateInput();
			pressed.Clear();
			// Worked: 0.3 s of sleep against two 0.2 s frames reads 0 afterward, not -0.1, and the
			// Return held since the first of them has still not been sent. The release and fresh
			// press below give the single OK.
			ControlManager.sleep = 0.3f;
			Host.SetKeys(KeyCode.Return);
			Host.Frame(0.2f);
			ControlManager.UpdateInput();
			Host.Frame(0.2f);
			ControlManager.UpdateInput();
			Assert.Equal(0f, ControlManager.sleep);
			Assert.Empty(pressed);
			Host.SetKeys();
			Host.Frame();
			ControlManager.UpdateInput();
			Host.SetKeys(KeyCode.Return);
			Host.Frame();
			ControlManager.UpdateInput();
			Assert.Equal(new[] { ControlManager.eControlButton.OK }, pressed);

			Host.SetJoystickNames();
			ControlManager.UpdateInput();
			Assert.Equal(new[] { true, false }, connections);
		}
		finally
		{
			ControlManager.OnButtonPressed -= onPress;
			ControlManager.OnControllerConnected -= onConnect;
		}
	}

	[Fact]
	public void SoundEventsFollowDeviceQualityAndUserSettings()
	{
		Fresh();
		SoundManager sound = new GameObject("Sound").AddComponent<SoundManager>();
		Assert.Equal("event:/MidPerformance/Minigun_Burst", sound.GetEventName(SoundManager.eSoundType.Minigun_Shoot));
		Assert.Equal(string.Empty, sound.GetEventName(SoundManager.eSoundType.None));
		Assert.Equal("event:/MidPerformance/Alarm", sound.GetEvent(SoundManager.eSoundType.Alarm).path);
		sound.PlayGUIDogTag();
		Assert.Equal("event:/MidPerformance/GUI", FMOD_StudioSystem.instance.started.Last());

		// Sound off silences only the music, voices off everything else.
		User.IsSoundEnabled = false;
		Assert.Null(sound.GetEvent(SoundManager.eSoundType.Music_Menu));
		Assert.NotNull(sound.GetEvent(SoundManager.eSoundType.Music_End));
		User.IsSoundEnabled = true;
		User.IsVoiceEnabled = false;
		Assert.Null(sound.GetEvent(SoundManager.eSoundType.Music_End));
		Assert.NotNull(sound.GetEvent(SoundManager.eSoundType.Music_Ingame));
		User.IsVoiceEnabled = true;

		// A slow device uses the low events and drops the ambient, alarm, hit and vehicle sounds.
		User.Quality = eQuality.low;
		SoundManager low = new GameObject("LowSound").AddComponent<SoundManager>();
		Assert.Equal("event:/LowPerformance/Chopper_01_low", low.GetEvent(SoundManager.eSoundType.Chopper_01).path);
		Assert.Null(low.GetEvent(SoundManager.eSoundType.AMB_Warfare));
		Assert.Null(low.GetEvent(SoundManager.eSoundType.Alarm));
		// Counting started events before and after shows that PlayOneShot of BulletHit starts
		// nothing at low quality.
		int started = FMOD_StudioSystem.instance.started.Count;
		low.PlayOneShot(SoundManager.eSoundType.BulletHit, Vector3.zero);
		Assert.Equal(started, FMOD_StudioSystem.instance.started.Count);
	}
}
