// Stand-in for EZ GUI's UIButton: control state, size, colour and an input delegate; nothing is drawn.
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { None, Highlight, HighlightDisabled, DISABLED }

	public CONTROL_STATE controlState = CONTROL_STATE.None;
	public float width;
	public float height;
	public Color Color = Color.white;
	public bool IsReleaseEnabled = true;

	EZInputDelegate inputDelegate;

	public void SetControlState(CONTROL_STATE s)
	{
		controlState = s;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	public void OnInput(POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}
