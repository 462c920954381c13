/*
 * Toggles and cycles the user settings on the options screen. Each handler changes a User field,
 * saves at once and applies any side effect; then Tapped plays the tap sound and Refresh rewrites
 * all four value labels. ToggleSound, ToggleVoice and OnOff are public and static, so other code
 * can call them without this screen. The two toggles check which scene is loaded before they touch
 * any music.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Options screen: sound, voice, quality, control, reset progress. Every change is saved at once.
/// </summary>
public class OptionsGUI : GUIScreen
{
	public SpriteText lbl_title;
	public UIButton btn_sound;
	public UIButton btn_voice;
	public UIButton btn_quality;
	public UIButton btn_control;
	public UIButton btn_reset;
	public UIButton btn_back;
	public SpriteText lbl_sound;
	public SpriteText lbl_voice;
	public SpriteText lbl_quality;
	public SpriteText lbl_control;
	public SpriteText lbl_reset;
	public SpriteText lbl_back;

	public override void Init()
	{
		Bind(btn_sound, () => { ToggleSound(); Tapped(); });
		Bind(btn_voice, () => { ToggleVoice(); Tapped(); });
		Bind(btn_quality, OnQuality);
		Bind(btn_control, OnControl);
		// Reset is followed by Refresh, so the labels show whatever values User.Reset leaves
		// behind.
		Bind(btn_reset, () => { User.Reset(); Tapped(); });
		Bind(btn_back, OnBack);
		lbl_title.SetText(Localization.Localize("OPTIONS_title"));
		lbl_reset.SetText(Localization.Localize("BUTTON_reset"));
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		Refresh();
		InitOkButtons(new List<UIButton> { btn_sound, btn_voice, btn_quality, btn_control, btn_reset, btn_back }, OnBack);
	}

	private void Refresh()
	{
		lbl_sound.SetText(OnOff("OPTIONS_sound", User.IsSoundEnabled));
		lbl_voice.SetText(OnOff("OPTIONS_voice", User.IsVoiceEnabled));
		// The keys are built from enum names, for example QUALITY_high or CONTROL_pro.
		lbl_quality.SetText(Localization.Localize("OPTIONS_quality") + ": " + Localization.Localize("QUALITY_" + User.Quality));
		lbl_control.SetText(Localization.Localize("OPTIONS_control") + ": " + Localization.Localize("CONTROL_" + User.ControlDifficulty));
	}

	private void Tapped()
	{
		SoundManager.Instance.PlayGUITap();
		Refresh();
	}

	/// <summary>
	/// low, mid, high, max, then low again.
	/// </summary>
	private void OnQuality()
	{
		// Worked: from the second value, (1 + 1) % 4 = 2; from the fourth, (3 + 1) % 4 = 0, back
		// to the first.
		User.Quality = (eQuality)(((int)User.Quality + 1) % 4);
		User.Save();
		CGame.Instance.UpdateQualitySettings();
		Tapped();
	}

	private void OnControl()
	{
		// There are only two values, so each tap swaps to the other one.
		User.ControlDifficulty = User.ControlDifficulty == eControl.amateur ? eControl.pro : eControl.amateur;
		User.Save();
		Tapped();
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.ShowMainMenuGUI();
	}

	public static string OnOff(string key, bool on)
	{
		return Localization.Localize(key) + ": " + Localization.Localize(on ? "OPTIONS_on" : "OPTIONS_off");
	}

	/// <summary>
	/// In the menu the menu music follows the switch; in a mission GameManager restarts or stops its music.
	/// </summary>
	public static void ToggleSound()
	{
		User.IsSoundEnabled = !User.IsSoundEnabled;
		User.Save();
		// Application.loadedLevel is the build index, and it is compared here with the menu's enum
		// value.
		if (Application.loadedLevel == (int)CGame.eApplicationLevel.menu)
		{
			if (!User.IsSoundEnabled)
			{
				CGame.Instance.DestroyMenuMusic();
			}
			else if (CGame.Instance.audio_menumusic == null)
			{
				CGame.Instance.InitMenuMusic();
			}
		}
		else
		{
			CGame.gameManager.RefreshMusic();
		}
	}

	public static void ToggleVoice()
	{
		User.IsVoiceEnabled = !User.IsVoiceEnabled;
		User.Save();
		// In the menu, the voice switch only changes the saved value; no music call is made there.
		if (Application.loadedLevel != (int)CGame.eApplicationLevel.menu)
		{
			CGame.gameManager.RefreshMusic();
		}
	}
}
