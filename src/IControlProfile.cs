using UnityEngine;

/// <summary>
/// A controller's reported names and its keys, one per ControlManager.eControlButton slot: OK, BACK,
/// LEFT, RIGHT, UP, DOWN, FIRE1, FIRE2, PAUSE, BACK2.
/// </summary>
public abstract class IControlProfile
{
	public string[] controllerNames;
	public KeyCode[] mapping;
}
