using UnityEngine;

/// <summary>
/// The tutorial's hint panel: title, text, what to do with the left and right side, and the gamepad
/// images Tutorial switches.
/// </summary>
public class TutorialGUI : MonoBehaviour
{
	public SpriteText lbl_title;
	public SpriteText lbl_desc;
	public SpriteText lbl_left;
	public SpriteText lbl_right;

	public Transform GamePad_All;
	public Transform GamePad_None;
	public Transform GamePad_Left;
	public Transform GamePad_Right;

	public void Show(string title, string desc, int left, int right)
	{
		lbl_title.SetText(title);
		lbl_desc.SetText(desc);
		lbl_left.SetText(HintText(left));
		lbl_right.SetText(HintText(right));
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 0 no hint, 1 hold, 2 tap.
	/// </summary>
	private static string HintText(int hint)
	{
		switch (hint)
		{
		case 1: return Localization.Localize("TUTORIAL_hold");
		case 2: return Localization.Localize("TUTORIAL_tap");
		default: return string.Empty;
		}
	}
}
