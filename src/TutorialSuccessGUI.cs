using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End of the tutorial: back to the menu when it was started from there, else on to mission 1.
/// </summary>
public class TutorialSuccessGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	public UIButton btn_continue;
	public SpriteText lbl_continue;

	public void Init(Result r)
	{
		SoundManager.Instance.PlayGUIMissionCompleted();
		lbl_title.SetText(Localization.Localize("TUTORIAL_success_title"));
		lbl_text.SetText(Localization.Localize("TUTORIAL_success_text"));
		lbl_continue.SetText(Localization.Localize("BUTTON_continue"));
		GUIScreen.Bind(btn_continue, OnContinue);
		InitOkButtons(new List<UIButton> { btn_continue }, OnContinue);
	}

	private void OnContinue()
	{
		SoundManager.Instance.PlayGUITap();
		CGame.Instance.ChangeApplicationLevel(Tutorial.goBackToMenu ? CGame.eApplicationLevel.menu : CGame.eApplicationLevel.mission1);
	}
}
