// Stand-in for EZ GUI's POINTER_INFO: the input event a control receives.
public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public object targetObj;
	public INPUT_EVENT evt;
}
