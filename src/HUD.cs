using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-game display: saved and on-board counts, life, time, info line, touch control hints and pause.
/// </summary>
public class HUD : GUIScreen
{
	public UIButton btn_pause;
	public SpriteText lbl_saved;
	public SpriteText lbl_heli;
	public SpriteText lbl_time;
	public SpriteText lbl_info;
	public Transform lifeBar;
	public GameObject controlButtons;

	private int savedAct;
	private int savedMax;
	private int heliAct;
	private int heliMax;

	/// <summary>
	/// The pause button is for touch only; the gamepad's PAUSE and BACK reach OnPause as the back action.
	/// </summary>
	public override void Init()
	{
		Bind(btn_pause, OnPause);
		InitOkButtons(new List<UIButton>(), OnPause);
		lbl_info.SetText(string.Empty);
		controlButtons.SetActive(!ControlManager.IsControllerConnected);
		SetTime(0f);
		SetLife(1f);
	}

	public void SetSavedAct(int act)
	{
		savedAct = act;
		lbl_saved.SetText(Localization.Localize("HUD_saved") + " " + savedAct + "/" + savedMax);
	}

	public void SetSavedMax(int max)
	{
		savedMax = max;
		SetSavedAct(savedAct);
	}

	public void SetHeliAct(int act)
	{
		heliAct = act;
		lbl_heli.SetText(Localization.Localize("HUD_onboard") + " " + heliAct + "/" + heliMax);
	}

	public void SetHeliMax(int max)
	{
		heliMax = max;
		SetHeliAct(heliAct);
	}

	/// <summary>
	/// The bar's width follows the ratio of health left, 0..1.
	/// </summary>
	public void SetLife(float ratio)
	{
		lifeBar.localScale = new Vector3(Mathf.Clamp01(ratio), 1f, 1f);
	}

	public void SetTime(float seconds)
	{
		lbl_time.SetText(FormatTime(seconds));
	}

	/// <summary>
	/// m:ss, e.g. 75.4 seconds give "1:15".
	/// </summary>
	public static string FormatTime(float seconds)
	{
		int s = (int)seconds;
		return (s / 60) + ":" + (s % 60).ToString("00");
	}

	public void HideControlButtons()
	{
		controlButtons.SetActive(false);
	}

	public void SetIngameInfo(string text)
	{
		lbl_info.SetText(text);
	}

	/// <summary>
	/// Stops time and opens the pause popup, once, while a mission is in progress.
	/// </summary>
	public void OnPause()
	{
		if (CGame.gameManager.State != GameManager.eState.inprogress || CGame.popupLayer.HasPauseGUI())
		{
			return;
		}
		SoundManager.Instance.PlayGUITap();
		Time.timeScale = 0f;
		CGame.popupLayer.ShowPauseGUI();
	}
}
