/*
 * Fills the main menu's labels with localized text and a slogan from HintSystem, then binds each
 * button. Options and credits switch screens on the menu layer, tutorial always starts the
 * tutorial level, and play chooses between the tutorial and mission selection by a saved flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main menu: a slogan; play, tutorial, options, credits.
/// </summary>
public class MainMenuGUI : GUIScreen
{
	public SpriteText lbl_slogan;
	public UIButton btn_play;
	public UIButton btn_tutorial;
	public UIButton btn_options;
	public UIButton btn_credits;
	public SpriteText lbl_play;
	public SpriteText lbl_tutorial;
	public SpriteText lbl_options;
	public SpriteText lbl_credits;

	public override void Init()
	{
		lbl_slogan.SetText(HintSystem.GetNextSlogen());
		lbl_play.SetText(Localization.Localize("BUTTON_play"));
		lbl_tutorial.SetText(Localization.Localize("BUTTON_tutorial"));
		lbl_options.SetText(Localization.Localize("BUTTON_options"));
		lbl_credits.SetText(Localization.Localize("BUTTON_credits"));
		Bind(btn_play, OnPlay);
		Bind(btn_tutorial, OnTutorial);
		Bind(btn_options, () => { SoundManager.Instance.PlayGUITap(); CGame.menuLayer.ShowOptionsGUI(); });
		Bind(btn_credits, () => { SoundManager.Instance.PlayGUITap(); CGame.menuLayer.ShowCreditsGUI(); });
		// Unlike the other screens, no handler is passed as the second argument here.
		InitOkButtons(new List<UIButton> { btn_play, btn_tutorial, btn_options, btn_credits }, null);
	}

	/// <summary>
	/// A first play goes through the tutorial, which then leads on to mission 1.
	/// </summary>
	private void OnPlay()
	{
		SoundManager.Instance.PlayGUITap();
		// GetInt returns 0 for a key that was never written, so a fresh install takes the tutorial
		// branch. Setting goBackToMenu to false here, and to true in OnTutorial, is what tells the
		// two entries to the same level apart.
		if (PlayerPrefs.GetInt("TUTORIAL_PLAYED", 0) == 0)
		{
			Tutorial.goBackToMenu = false;
			CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
		}
		else
		{
			CGame.menuLayer.ShowSelectMissionGUI();
		}
	}

	private void OnTutorial()
	{
		SoundManager.Instance.PlayGUITap();
		Tutorial.goBackToMenu = true;
		CGame.Instance.ChangeApplicationLevel(CGame.eApplicationLevel.tutorial);
	}
}
