using UnityEngine;

/// <summary>
/// The GUI's screen size: the GUI camera draws one unit per screen pixel.
/// </summary>
public class GfxSettings
{
	static GfxSettings instance;

	public static GfxSettings Instance()
	{
		if (instance == null)
			instance = new GfxSettings();
		return instance;
	}

	public float GetScreenWidth()
	{
		return Screen.width;
	}

	public float GetScreenHeight()
	{
		return Screen.height;
	}
}
