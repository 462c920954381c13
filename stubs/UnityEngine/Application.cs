// Stand-in for the Unity engine: Application, RuntimePlatform, Time, Screen, SleepTimeout, QualitySettings, SystemInfo.
namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// Settable here and Android by default; in Unity the field is read-only and reports the
		/// platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate = -1;

		/// <summary>Loads the level at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.pendingLevel = index;

		internal static void Reset()
		{
			loadedLevel = 0;
			platform = RuntimePlatform.Android;
			targetFrameRate = -1;
		}
	}

	public static class Time
	{
		internal static double timeD, unscaledTimeD, fixedTimeD;
		internal static bool inFixedStep;
		static float frameDelta;
		static float fixedDelta = 0.02f;

		public static float time => (float)(inFixedStep ? fixedTimeD : timeD);
		public static float deltaTime { get { return inFixedStep ? fixedDelta : frameDelta; } internal set { frameDelta = value; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
		public static float unscaledTime => (float)unscaledTimeD;
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup => (float)unscaledTimeD;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			timeD = unscaledTimeD = fixedTimeD = 0;
			inFixedStep = false;
			frameDelta = 0f;
			fixedDelta = 0.02f;
			unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>
		/// The fullscreen flag is ignored here.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void Reset()
		{
			width = 1280;
			height = 720;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
		internal static void Reset() => level = 2;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Always a fixed string here, unlike Unity, which gives the device's own name.
		/// </summary>
		public static string deviceName => "Stand-in device";
	}
}
