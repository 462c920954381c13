// Stand-in for the Unity engine: the player loop (object registry, lifecycle messages, coroutines, invokes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A message method found by name on a script type.</summary>
	internal sealed class Message
	{
		readonly MethodInfo method;
		readonly int argCount;
		public Message(MethodInfo m) { method = m; argCount = m.GetParameters().Length; }

		public object Invoke(MonoBehaviour target, params object[] args)
		{
			if (args == null || args.Length != argCount)
			{
				var a = new object[argCount];
				for (int i = 0; i < argCount && args != null && i < args.Length; i++) a[i] = args[i];
				args = a;
			}
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	/// <summary>The messages of one script type, looked up once.</summary>
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		readonly Type type;
		readonly Dictionary<string, Message> byName = new Dictionary<string, Message>();
		public readonly Message Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnRenderImage, OnApplicationFocus;

		public static Messages Of(Type t)
		{
			if (!cache.TryGetValue(t, out var m)) cache[t] = m = new Messages(t);
			return m;
		}

		Messages(Type t)
		{
			type = t;
			Awake = Find("Awake"); OnEnable = Find("OnEnable"); Start = Find("Start"); FixedUpdate = Find("FixedUpdate");
			Update = Find("Update"); LateUpdate = Find("LateUpdate"); OnGUI = Find("OnGUI"); OnDisable = Find("OnDisable");
			OnDestroy = Find("OnDestroy"); OnRenderImage = Find("OnRenderImage"); OnApplicationFocus = Find("OnApplicationFocus");
		}

		public Message Find(string name)
		{
			if (byName.TryGetValue(name, out var m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 2 && !mi.IsGenericMethodDefinition) { m = new Message(mi); break; }
			return byName[name] = m;
		}
	}

	internal static class Engine
	{
		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public double time;
			public bool cancelled;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> prefabObjects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Camera> cameras = new List<Camera>();
		internal static readonly List<Renderer> unseen = new List<Renderer>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double time)> toDestroy = new List<(Object, double)>();
		internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static int prefabDepth;
		internal static List<Component> deferred;
		internal static int pendingLevel = -1;
		internal static double fixedAccumulator;
		static readonly RenderTexture renderSource = new RenderTexture(0, 0, 0), renderTarget = new RenderTexture(0, 0, 0);

		internal static void Log(Exception e) => Console.Error.WriteLine(e);

		// A message as Unity sends it: an exception is logged and play goes on; an IEnumerator result runs as a coroutine.
		internal static void Send(MonoBehaviour mb, Message m, params object[] args)
		{
			if (m == null) return;
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e && Object.Alive(mb)) StartCoroutine(mb, e, null);
			}
			catch (Exception e) { Log(e); }
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb) mb.msgs = Messages.Of(c.GetType());
			if (go.isPrefab) return;
			components.Add(c);
			if (c is MonoBehaviour b) behaviours.Add(b);
			if (c is Camera cam) cameras.Add(cam);
			if (c is Renderer r) unseen.Add(r);
		}

		// A component added at run time: Awake/OnEnable now, or after the scene builder ends.
		internal static void WakeNew(Component c)
		{
			if (c.go.isPrefab || c is not MonoBehaviour) return;
			if (deferred != null) deferred.Add(c);
			else if (c.go.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, mb.msgs.Awake);
			}
			if (mb.enabledField && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy)
			{
				mb.onEnabled = true;
				Send(mb, mb.msgs.OnEnable);
			}
		}

		// Awake/OnEnable for the scripts of an object that has become active, parents first.
		internal static void WakeTree(GameObject go)
		{
			if (go.isPrefab || deferred != null || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
			foreach (var ch in go.transform.children.ToArray()) WakeTree(ch.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is not MonoBehaviour mb) continue;
				StopCoroutines(mb);
				if (mb.onEnabled) { mb.onEnabled = false; Send(mb, mb.msgs.OnDisable); }
			}
			foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.go.isPrefab || !mb.awoken || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (mb.enabledField && !mb.onEnabled) { mb.onEnabled = true; Send(mb, mb.msgs.OnEnable); }
			else if (!mb.enabledField && mb.onEnabled) { mb.onEnabled = false; Send(mb, mb.msgs.OnDisable); }
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (!Object.Alive(o)) return;
			if (o is GameObject go)
			{
				if (go.activeInHierarchy && !go.isPrefab) Deactivate(go);
				DestroyTree(go);
				go.transform.parentField?.children.Remove(go.transform);
				go.transform.parentField = null;
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c) DestroyComponent(c, true);
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (var c in go.components.ToArray()) DestroyComponent(c, false);
			foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c, bool alone)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				foreach (var i in invokes) if (ReferenceEquals(i.owner, mb)) i.cancelled = true;
				if (alone && mb.onEnabled) { mb.onEnabled = false; Send(mb, mb.msgs.OnDisable); }
				if (mb.awoken && !mb.go.isPrefab) Send(mb, mb.msgs.OnDestroy);
			}
			c.destroyed = true;
			if (alone) c.go.components.Remove(c);
		}

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			if (go.isPrefab || go.destroyed || !go.activeInHierarchy) return;
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				if (c is not MonoBehaviour mb || mb.destroyed) continue;
				var m = mb.msgs.Find(name);
				if (m == null) continue;
				received = true;
				Send(mb, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine, name = name };
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Log(e); more = false; }
			if (co.done) return;
			if (!more)
			{
				co.done = true;
				Coroutine p = co.parent;
				if (p != null && !p.done && p.waitFor == co && p.yieldFrame < Time.frameCount) Step(p);
				return;
			}
			object y = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			co.endOfFrame = y is WaitForEndOfFrame;
			co.wakeTime = y is WaitForSeconds w ? Time.timeD + w.seconds : 0;
			co.waitFor = y as Coroutine;
			if (y is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested, null);
			if (co.waitFor != null) co.waitFor.parent = co;
		}

		static bool Ready(MonoBehaviour mb) => !mb.destroyed && mb.started && mb.enabledField && mb.go.activeInHierarchy;

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTimeD += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.timeD += Time.deltaTime;
			Input.BeginFrame();

			int n = behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				var mb = behaviours[i];
				if (!mb.started && mb.awoken && mb.enabledField && !mb.destroyed && mb.go.activeInHierarchy)
				{
					mb.started = true;
					Send(mb, mb.msgs.Start);
				}
			}

			fixedAccumulator += Time.deltaTime;
			// No cap on catch-up steps here, so a long frame runs as many fixed steps as fit;
			// Unity limits this through Time.maximumDeltaTime.
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTimeD += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				n = behaviours.Count;
				for (int i = 0; i < n; i++) { var mb = behaviours[i]; if (mb.msgs.FixedUpdate != null && Ready(mb)) Send(mb, mb.msgs.FixedUpdate); }
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}

			n = behaviours.Count;
			for (int i = 0; i < n; i++) { var mb = behaviours[i]; if (mb.msgs.Update != null && Ready(mb)) Send(mb, mb.msgs.Update); }

			n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				var co = coroutines[i];
				if (co.done || co.endOfFrame || co.yieldFrame >= Time.frameCount) continue;
				if (co.owner.destroyed) { co.done = true; continue; }
				if ((co.waitFor != null && !co.waitFor.done) || Time.timeD < co.wakeTime) continue;
				Step(co);
			}

			n = invokes.Count;
			for (int i = 0; i < n; i++)
			{
				var inv = invokes[i];
				if (inv.cancelled || Time.timeD < inv.time) continue;
				inv.cancelled = true;
				// An invoke whose method does not exist does nothing here; Unity logs an error
				// that the method couldn't be called.
				if (!inv.owner.destroyed) Send(inv.owner, inv.owner.msgs.Find(inv.name));
			}

			n = behaviours.Count;
			for (int i = 0; i < n; i++) { var mb = behaviours[i]; if (mb.msgs.LateUpdate != null && Ready(mb)) Send(mb, mb.msgs.LateUpdate); }
			n = behaviours.Count;
			// Once per frame here; Unity calls OnGUI at least twice a frame, for layout and
			// repaint, and again for each input event.
			for (int i = 0; i < n; i++) { var mb = behaviours[i]; if (mb.msgs.OnGUI != null && Ready(mb)) Send(mb, mb.msgs.OnGUI); }

			Camera main = Camera.main;
			if (main is not null)
				foreach (var c in main.go.components.ToArray())
					if (c is MonoBehaviour mb && mb.msgs.OnRenderImage != null && Ready(mb)) Send(mb, mb.msgs.OnRenderImage, renderSource, renderTarget);

			n = unseen.Count;
			for (int i = 0; i < n; i++)
			{
				var r = unseen[i];
				if (r.destroyed || !r.enabled || !r.go.activeInHierarchy) continue;
				// Any enabled renderer on an active object counts as seen on its first frame here
				// and never becomes unseen again; Unity tests renderers against the cameras and
				// also sends OnBecameInvisible.
				r.visible = true;
				SendMessage(r.go, "OnBecameVisible", null, SendMessageOptions.DontRequireReceiver);
			}
			unseen.RemoveAll(r => r.destroyed || r.visible);

			n = coroutines.Count;
			for (int i = 0; i < n; i++)
			{
				var co = coroutines[i];
				if (co.done || !co.endOfFrame) continue;
				if (co.owner.destroyed) { co.done = true; continue; }
				Step(co);
			}

			for (int i = 0; i < toDestroy.Count; i++)
				if (toDestroy[i].time <= Time.timeD) { var o = toDestroy[i].obj; toDestroy.RemoveAt(i--); DestroyNow(o); }

			if (pendingLevel >= 0) LoadScene(pendingLevel);
			Input.EndFrame();
			Compact();
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			prefabObjects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			behaviours.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static void LoadScene(int index)
		{
			pendingLevel = -1;
			if (!scenes.TryGetValue(index, out var build))
			{
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.parentField is null && !go.keep) DestroyNow(go);
			Compact();
			Application.loadedLevel = index;
			deferred = new List<Component>();
			try { build(); }
			finally
			{
				var list = deferred;
				deferred = null;
				foreach (var c in list)
					if (!c.destroyed && c.go.activeInHierarchy) Wake((MonoBehaviour)c);
			}
		}

		// As when the player quits: OnDisable and OnDestroy for everything, so scripts unhook from statics.
		internal static void Reset()
		{
			deferred = null;
			for (int pass = 0; pass < 3; pass++)
				foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentField is null) DestroyNow(go);
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); components.Clear(); behaviours.Clear(); cameras.Clear(); unseen.Clear();
			coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			prefabDepth = 0;
			pendingLevel = -1;
			fixedAccumulator = 0;
		}
	}
}
