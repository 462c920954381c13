using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pause popup: resume (also the back action), sound and voice switches, back to the menu.
/// </summary>
public class PauseGUI : GUIPopup
{
	public SpriteText lbl_title;
	public UIButton btn_resume;
	public UIButton btn_sound;
	public UIButton btn_voice;
	public UIButton btn_menu;
	public SpriteText lbl_resume;
	public SpriteText lbl_sound;
	public SpriteText lbl_voice;
	public SpriteText lbl_menu;

	public void Init()
	{
		GUIScreen.Bind(btn_resume, OnResume);
		GUIScreen.Bind(btn_sound, OnSound);
		GUIScreen.Bind(btn_voice, OnVoice);
		GUIScreen.Bind(btn_menu, OnMenu);
		lbl_title.SetText(Localization.Localize("PAUSE_title"));
		lbl_resume.SetText(Localization.Localize("BUTTON_resume"));
		lbl_menu.SetText(Localization.Localize("BUTTON_menu"));
		Refresh();
		InitOkButtons(new List<UIButton> { btn_resume, btn_sound, btn_voice, btn_menu }, OnBack);
	}

	private void Refresh()
	{
		lbl_sound.SetText(OptionsGUI.OnOff("OPTIONS_sound", User.IsSoundEnabled));
		lbl_voice.SetText(OptionsGUI.OnOff("OPTIONS_voice", User.IsVoiceEnabled));
	}

	private void OnResume()
	{
		SoundManager.Instance.PlayGUIBack();
		Time.timeScale = 1f;
		Close();
	}

	/// <summary>
	/// The gamepad buttons sleep a moment, so the BACK still held does not pause again (Tutorial
	/// pauses while it is held).
	/// </summary>
	private void OnBack()
	{
		ControlManager.sleep = 0.5f;
		OnResume();
	}

	private void OnSound()
	{
		SoundManager.Instance.PlayGUITap();
		OptionsGUI.ToggleSound();
		Refresh();
	}

	private void OnVoice()
	{
		SoundManager.Instance.PlayGUITap();
		OptionsGUI.ToggleVoice();
		Refresh();
	}

	private void OnMenu()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.menu);
	}
}
