using UnityEngine;
using Xunit;

/// <summary>
/// The GUI's rules, through the screens as the game joins them: the gamepad (the Keyboard profile)
/// or taps as EZ GUI sends them.
/// </summary>
public class GuiTests
{
	static void Tap(UIButton button)
	{
		button.OnInput(new POINTER_INFO { targetObj = button, evt = POINTER_INFO.INPUT_EVENT.TAP });
	}

	/// <summary>
	/// One frame with the keys down, one with them up.
	/// </summary>
	static void Press(params KeyCode[] keys)
	{
		Host.SetKeys(keys);
		Host.Frame();
		Host.SetKeys();
		Host.Frame();
	}

	/// <summary>
	/// The menu after the back cooldown and any gamepad sleep have run out, then mission select
	/// through the main menu's play button.
	/// </summary>
	static SelectMissionGUI OpenMissionSelect(int actLevel)
	{
		TestHost.Start(1);
		User.ActLevel = actLevel;
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 1);
		Host.Run(1.2f);
		Tap(Object.FindObjectsOfType<MainMenuGUI>()[0].btn_play);
		return CGame.menuLayer.selectMissionGUI;
	}

	/// <summary>
	/// Start, then OK closes the gamepad overlay that start shows, which restarts the back cooldown.
	/// </summary>
	static void StartMission(int scene)
	{
		TestHost.Start(scene);
		Host.Frame();
		Tap(CGame.menuLayer.startGameGUI.btn_start);
		Host.Run(1.2f);
		Assert.True(CGame.Instance.GamepadCanvas.gameObject.activeSelf);
		Press(KeyCode.Return);
		Assert.False(CGame.Instance.GamepadCanvas.gameObject.activeSelf);
		Host.Run(1.1f);
	}

	[Fact]
	public void MissionSelectOpensOnlyUnlockedMissions()
	{
		SelectMissionGUI select = OpenMissionSelect(3);
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, select.btn_missions[3].controlState);

		Tap(select.btn_missions[3]);
		Host.Run(0.5f);
		Assert.False(CGame.popupLayer.HasPopup());
		Assert.Equal((int)CGame.eApplicationLevel.menu, Application.loadedLevel);

		Tap(select.btn_missions[2]);
		Assert.True(CGame.popupLayer.HasPopup());
		Host.Run(0.5f);
		Assert.Equal((int)CGame.eApplicationLevel.mission3, Application.loadedLevel);
	}

	[Fact]
	public void UnpaidPurchaseClosesLoadingAndUnlocksNothing()
	{
		SelectMissionGUI select = OpenMissionSelect(1);
		Tap(select.btn_buy);
		Assert.False(CGame.popupLayer.HasPopup());
		Assert.False(User.HasIAP_Chinook);
		Assert.True(select.btn_buy.gameObject.activeSelf);

		// Only the store's own answer of a paid purchase hides the button.
		PluginManager.iap.CompleteTestPurchase(eIAP.Chinook);
		Assert.True(User.HasIAP_Chinook);
		Assert.False(select.btn_buy.gameObject.activeSelf);
	}

	[Fact]
	public void PausePopupStopsAndResumesTime()
	{
		StartMission((int)CGame.eApplicationLevel.mission1);
		Assert.Equal(GameManager.eState.inprogress, CGame.gameManager.State);

		Tap(CGame.gameManager.hud.btn_pause);
		Assert.True(CGame.popupLayer.HasPauseGUI());
		Assert.Equal(0f, Time.timeScale);
		float time = Time.time;
		Host.Run(0.5f);
		Assert.Equal(time, Time.time);

		Tap(Object.FindObjectsOfType<PauseGUI>()[0].btn_resume);
		Assert.False(CGame.popupLayer.HasPauseGUI());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void GamepadMovesToNearestButtonAndOkTapsIt()
	{
		SelectMissionGUI select = OpenMissionSelect(7);
		Assert.Equal(UIButton.CONTROL_STATE.Highlight, select.btn_missions[0].controlState);

		Press(KeyCode.RightArrow);
		Assert.Equal(UIButton.CONTROL_STATE.None, select.btn_missions[0].controlState);
		Assert.Equal(UIButton.CONTROL_STATE.Highlight, select.btn_missions[1].controlState);
		Press(KeyCode.DownArrow);
		Assert.Equal(UIButton.CONTROL_STATE.Highlight, select.btn_missions[6].controlState);
		Press(KeyCode.LeftArrow);
		Assert.Equal(UIButton.CONTROL_STATE.Highlight, select.btn_missions[5].controlState);

		Press(KeyCode.Return);
		Host.Run(0.5f);
		Assert.Equal((int)CGame.eApplicationLevel.mission6, Application.loadedLevel);
	}

	[Fact]
	public void BackWithinCooldownIsIgnored()
	{
		StartMission((int)CGame.eApplicationLevel.mission1);
		Press(KeyCode.Escape);
		Assert.True(CGame.popupLayer.HasPauseGUI());

		Press(KeyCode.Escape);
		Assert.True(CGame.popupLayer.HasPauseGUI());

		Host.Run(1.1f);
		Press(KeyCode.Escape);
		Assert.False(CGame.popupLayer.HasPauseGUI());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void OneBackPressClosesOnlyTheBuyPopup()
	{
		TestHost.Start((int)CGame.eApplicationLevel.mission1);
		Host.Run(1.1f);
		Tap(CGame.menuLayer.startGameGUI.btn_helis[2]);
		Host.Run(1.1f);
		Assert.NotNull(CGame.popupLayer.buyPopupGUI);

		Press(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.True(CGame.popupLayer.buyPopupGUI == null);
		Assert.Equal((int)CGame.eApplicationLevel.mission1, Application.loadedLevel);
		Assert.NotNull(CGame.menuLayer.startGameGUI);
	}
}
