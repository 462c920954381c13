using UnityEngine;

/// <summary>
/// A popup of the popup layer: it is the top layer while it is the newest open popup.
/// </summary>
public class GUIPopup : GUILayer
{
	protected override bool IsTopLayer()
	{
		return CGame.popupLayer != null && CGame.popupLayer.IsTopPopup(this);
	}

	public void Close()
	{
		CGame.popupLayer.ClosePopup(this);
	}
}
