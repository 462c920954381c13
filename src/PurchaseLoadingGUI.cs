using UnityEngine;

/// <summary>
/// Shown while the store answers a purchase; CGame closes it on the store's answer.
/// </summary>
public class PurchaseLoadingGUI : GUIPopup
{
	public SpriteText lbl_text;
	public LoadingCircle spinner;

	public void Init()
	{
		lbl_text.SetText(Localization.Localize("PURCHASE_loading"));
	}
}
