using UnityEngine;

/// <summary>
/// Shown while a level loads: a random hint and a spinner. It has no buttons and blocks the layers behind.
/// </summary>
public class LoadingGUI : GUIPopup
{
	public SpriteText lbl_title;
	public SpriteText lbl_hint;
	public LoadingCircle spinner;

	public void Init()
	{
		lbl_title.SetText(Localization.Localize("LOADING_title"));
		lbl_hint.SetText(HintSystem.GetRandomHint());
	}
}
