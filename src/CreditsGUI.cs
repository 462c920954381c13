/*
 * Builds the credits text from GameCredits, one line per entry, writes it into a single label and
 * wires the back button, whose handler plays the back sound and returns to the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Credits: each section's title, then its names.
/// </summary>
public class CreditsGUI : GUIScreen
{
	public SpriteText lbl_credits;
	public UIButton btn_back;
	public SpriteText lbl_back;

	public override void Init()
	{
		string text = string.Empty;
		foreach (GameCredits credits in GameCredits.GetGameCredits())
		{
			// An empty title adds no line, so a section can list names alone.
			if (credits.Title != string.Empty)
			{
				text += credits.Title + "\n";
			}
			foreach (string name in credits.Names)
			{
				text += name + "\n";
			}
		}
		lbl_credits.SetText(text);
		lbl_back.SetText(Localization.Localize("BUTTON_back"));
		Bind(btn_back, OnBack);
		InitOkButtons(new List<UIButton> { btn_back }, OnBack);
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayGUIBack();
		CGame.menuLayer.ShowMainMenuGUI();
	}
}
