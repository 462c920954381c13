using System;
using UnityEngine;

/// <summary>
/// Reads the connected controller through the profile that names it. Buttons are the profiles'
/// mapping slots, in order.
/// </summary>
public static class ControlManager
{
	public enum eControlButton
	{
		OK,
		BACK,
		LEFT,
		RIGHT,
		UP,
		DOWN,
		FIRE1,
		FIRE2,
		PAUSE,
		BACK2
	}

	public static event Action<eControlButton> OnButtonPressed;
	public static event Action<bool> OnControllerConnected;

	/// <summary>
	/// Seconds left during which buttons read as released; counted down in unscaled time.
	/// </summary>
	public static float sleep;

	/// <summary>
	/// Set once a frame before the presses are sent; the first GUI layer that handles one clears it.
	/// </summary>
	public static bool ControlManagerUpdateInput;

	static IControlProfile[] profiles = new IControlProfile[]
	{
		new PKeyboard(),
		new PAmazonGamepad(),
		new PAmazonRemote(),
		new PAndroidTVGamepad(),
		new PAndroidTVRemote(),
		new PAppleMFI(),
		new PGenericAndroidGamepad(),
		new PMogaProAndroid(),
		new PNVidiaShieldController(),
		new PNexusPlayerGamepad(),
		new PNexusPlayerRemote(),
		new PPlayStation3Android(),
		new PPlayStation4Android(),
		new PSamsungGP20(),
		new PUSBWirelessGamepad()
	};

	static bool wasConnected;
	static bool[] held = new bool[10];

	/// <summary>
	/// The first profile naming one of the connected joysticks exactly, or null.
	/// </summary>
	static IControlProfile ActiveProfile
	{
		get
		{
			string[] names = Input.GetJoystickNames();
			foreach (IControlProfile p in profiles)
				foreach (string n in p.controllerNames)
					if (Array.IndexOf(names, n) >= 0)
						return p;
			return null;
		}
	}

	public static bool IsControllerConnected
	{
		get { return ActiveProfile != null; }
	}

	public static bool GetButton(eControlButton button, bool ignoreSleep = false)
	{
		if (sleep > 0f && !ignoreSleep)
			return false;
		return IsHeld(ActiveProfile, button);
	}

	/// <summary>
	/// Profiles with fewer slots have no key for the last buttons.
	/// </summary>
	static bool IsHeld(IControlProfile profile, eControlButton button)
	{
		return profile != null && (int)button < profile.mapping.Length && Input.GetKey(profile.mapping[(int)button]);
	}

	/// <summary>
	/// Once a frame. A button held through the sleep is not sent as pressed when the sleep ends.
	/// </summary>
	public static void UpdateInput()
	{
		sleep = Mathf.Max(sleep - Time.unscaledDeltaTime, 0f);

		IControlProfile profile = ActiveProfile;
		bool connected = profile != null;
		if (connected != wasConnected)
		{
			wasConnected = connected;
			if (OnControllerConnected != null)
				OnControllerConnected(connected);
		}

		ControlManagerUpdateInput = true;
		for (int i = 0; i < held.Length; i++)
		{
			bool now = IsHeld(profile, (eControlButton)i);
			bool pressed = now && !held[i];
			held[i] = now;
			if (pressed && sleep <= 0f)
			{
				if (OnButtonPressed != null)
					OnButtonPressed((eControlButton)i);
			}
		}
	}

	/// <summary>
	/// Forgets the buttons held, so a button still held is sent as pressed again.
	/// </summary>
	public static void ResetButtons()
	{
		for (int i = 0; i < held.Length; i++)
			held[i] = false;
	}
}
