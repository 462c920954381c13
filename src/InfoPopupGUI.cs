using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A message with an OK button; OK and back close it.
/// </summary>
public class InfoPopupGUI : GUIPopup
{
	public SpriteText lbl_text;
	public UIButton btn_ok;
	public SpriteText lbl_ok;

	public void Init(string text)
	{
		lbl_text.SetText(text);
		lbl_ok.SetText(Localization.Localize("BUTTON_ok"));
		GUIScreen.Bind(btn_ok, OnOk);
		InitOkButtons(new List<UIButton> { btn_ok }, OnOk);
	}

	private void OnOk()
	{
		SoundManager.Instance.PlayGUITap();
		Close();
	}
}
