// Stand-in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool isPrefab;
		internal bool keep;
		Transform tr;

		/// <summary>
		/// A plain field here that takes any string; Unity's tag is a property that throws for a
		/// tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isPrefab = Engine.prefabDepth > 0;
			(isPrefab ? Engine.prefabObjects : Engine.objects).Add(this);
			tr = new Transform();
			Engine.Attach(this, tr);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfField;
		public bool activeInHierarchy => activeSelfField && (tr.parentField is null || tr.parentField.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfField == value) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			if (isPrefab || destroyed) return;
			bool now = activeInHierarchy;
			if (was && !now) Engine.Deactivate(this);
			else if (!was && now) Engine.WakeTree(this);
		}

		internal void ReplaceTransform(Transform n)
		{
			n.localPosition = tr.localPosition;
			n.localRotation = tr.localRotation;
			n.localScale = tr.localScale;
			n.parentField = tr.parentField;
			if (n.parentField is not null) n.parentField.children[n.parentField.children.IndexOf(tr)] = n;
			foreach (var c in tr.children) { n.children.Add(c); c.parentField = n; }
			tr.destroyed = true;
			n.go = this;
			components[0] = n;
			if (!isPrefab) Engine.components.Add(n);
			tr = n;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (!type.IsInstanceOfType(tr)) ReplaceTransform((Transform)Activator.CreateInstance(type, true));
				return tr;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			Engine.WakeNew(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (var c in components) if (c is T t) return t;
			return default;
		}
		// The InChildren lookups see only active objects, as Unity's do by default.
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default;
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (var ch in tr.children)
			{
				T f = ch.gameObject.GetComponentInChildren<T>();
				if (f != null) return f;
			}
			return default;
		}
		public T[] GetComponentsInChildren<T>()
		{
			var l = new List<T>();
			Collect(l);
			return l.ToArray();
		}
		void Collect<T>(List<T> l)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components) if (c is T t) l.Add(t);
			foreach (var ch in tr.children) ch.gameObject.Collect(l);
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();

		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, options);

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in Engine.objects)
			{
				if (go.destroyed || go.name != parts[0] || (rooted && go.tr.parentField is not null)) continue;
				Transform t = go.tr;
				for (int i = 1; i < parts.Length && t is not null; i++) t = t.Find(parts[i]);
				if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var l = new List<GameObject>();
			// An unknown tag just gives an empty array here; Unity throws when the tag is not
			// defined in the project.
			foreach (var go in Engine.objects) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
	}
}
