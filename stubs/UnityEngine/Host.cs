// Stand-in for the Unity engine: the host side that plays the engine's part (scenes, frames, input, prefabs).
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Destroys every object at once (OnDisable/OnDestroy as on quit) and clears all engine state but the registrations.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Shader.globalMaximumLOD = int.MaxValue;
			RenderSettings.Reset();
			PlayerPrefs.Load();
		}

		public static void RegisterScene(int buildIndex, Action build) => Engine.scenes[buildIndex] = build;
		public static void LoadScene(int buildIndex) => Engine.LoadScene(buildIndex);

		public static void Frame(float dt = 1f / 60f) => Engine.Frame(dt);
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			double end = Time.unscaledTimeD + seconds - dt * 0.001;
			while (Time.unscaledTimeD < end) Engine.Frame(dt);
		}

		public static void SetKeys(params KeyCode[] held) => Input.nextKeys = new System.Collections.Generic.HashSet<KeyCode>(held);
		public static void SetJoystickNames(params string[] names) => Input.joystickNames = names;
		public static void SetTouches(params Touch[] touches) => Input.nextTouches = touches;
		public static void SetMouse(Vector3 position, bool button0Down)
		{
			Input.nextMousePosition = position;
			Input.nextMouse0 = button0Down;
		}

		public static void SetFocus(bool focus)
		{
			foreach (var mb in Engine.behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Engine.Send(mb, mb.msgs.OnApplicationFocus, focus);
		}

		public static RuntimePlatform Platform { get { return Application.platform; } set { Application.platform = value; } }

		public static GameObject MakePrefab(string name, Action<GameObject> build = null)
		{
			Engine.prefabDepth++;
			try
			{
				var go = new GameObject(name);
				build?.Invoke(go);
				return go;
			}
			finally { Engine.prefabDepth--; }
		}

		public static void RegisterResource(string path, Func<Object> make)
		{
			Resources.makers[path] = make;
			Resources.loaded.Remove(path);
		}
	}
}
