using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the example does, in a fresh process-wide state: a new PlayerPrefs file, the
/// engine reset, the user's progress reset, an Android host with the given controllers
/// (default "Keyboard"), the scenes registered and the scene loaded.
/// </summary>
public static class TestHost
{
	public static void Start(int scene, params string[] joysticks)
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"));
		Host.Reset();
		User.Reset();
		EtceteraAndroid.alertTitle = null;
		Host.Platform = RuntimePlatform.Android;
		Host.SetJoystickNames(joysticks.Length == 0 ? new[] { "Keyboard" } : joysticks);
		Scenes.Register();
		Host.LoadScene(scene);
	}
}
