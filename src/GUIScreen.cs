using System;
using UnityEngine;

/// <summary>
/// A screen under the popups (HUD, menu screens): it takes gamepad input only while no popup is open.
/// </summary>
public class GUIScreen : GUILayer
{
	public virtual void Init()
	{
	}

	protected override bool IsTopLayer()
	{
		return CGame.popupLayer == null || !CGame.popupLayer.HasPopup();
	}

	/// <summary>
	/// Runs onTap when EZ GUI reports a tap or release on the button, as BuyPopupGUI's handlers do.
	/// </summary>
	public static void Bind(UIButton button, Action onTap)
	{
		button.SetInputDelegate(delegate(ref POINTER_INFO ptr)
		{
			if ((ptr.evt == POINTER_INFO.INPUT_EVENT.TAP || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE) && button.IsReleaseEnabled)
			{
				onTap();
			}
		});
	}
}
