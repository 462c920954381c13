/*
 * Shows the failure popup for a Result. It plays the failure sound, fills the localized texts (the
 * reason key is "DEATH_" plus the death type) and binds the three buttons. Retry reloads the
 * result's mission level and menu loads the menu. Continue plays a reward video and, on success,
 * resumes the game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission lost: what killed the helicopter; retry, menu, and continue once a mission after a reward video.
/// </summary>
public class MissionFailedGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_reason;
	public UIButton btn_retry;
	public UIButton btn_menu;
	public UIButton btn_continue;
	public SpriteText lbl_retry;
	public SpriteText lbl_menu;
	public SpriteText lbl_continue;

	/// <summary>
	/// Set by Init; OnRetry reads its mission, so Init must run before any button is tapped.
	/// </summary>
	private Result result;

	public void Init(Result r)
	{
		result = r;
		SoundManager.Instance.PlayGUIMissionFailed();
		lbl_title.SetText(Localization.Localize("MISSION_failed"));
		lbl_reason.SetText(Localization.Localize("DEATH_" + r.deathType));
		lbl_retry.SetText(Localization.Localize("BUTTON_retry"));
		lbl_menu.SetText(Localization.Localize("BUTTON_menu"));
		lbl_continue.SetText(Localization.Localize("BUTTON_continue"));

		// Shown only while a video ad is available and the revive flag is still unset.
		btn_continue.gameObject.SetActive(AdvertManager.HasVideoAd && !User.watchedAdToRevive);
		GUIScreen.Bind(btn_retry, OnRetry);
		GUIScreen.Bind(btn_menu, OnMenu);
		GUIScreen.Bind(btn_continue, OnContinue);
		// OnMenu doubles as the back action here.
		InitOkButtons(new List<UIButton> { btn_retry, btn_menu, btn_continue }, OnMenu);
	}

	private void OnRetry()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(result.mission.AppLevel);
	}

	private void OnMenu()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}

	/// <summary>
	/// The game goes on only when the video was watched to its end.
	/// </summary>
	private void OnContinue()
	{
		SoundManager.Instance.PlayGUITap();
		// Repeats the visibility check, so a tap after the revive is spent does nothing.
		if (!AdvertManager.HasVideoAd || User.watchedAdToRevive)
		{
			return;
		}
		AdvertManager.Instance.ShowRewardVideo((bool res) =>
		{
			if (res)
			{
				// Set before closing, so any later failure popup hides continue while the flag
				// stays set.
				User.watchedAdToRevive = true;
				Close();
				CGame.gameManager.ContinueGame();
			}
		});
	}
}
