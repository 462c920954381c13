// Stand-in for the Unity engine: the copy Instantiate makes (serialized fields, children, references re-pointed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		public static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null)
			{
				Object c = original.ShallowCopy();
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			Transform st = src.transform;
			GameObject copy = CopyTree(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			copy.transform.localScale = st.localScale;
			copy.transform.localPosition = setPose ? position : st.position;
			copy.transform.localRotation = setPose ? rotation : st.rotation;
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			foreach (var (from, to) in pairs) if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
			if (Engine.deferred == null) Engine.WakeTree(copy);
			else if (!copy.isPrefab) foreach (var (_, to) in pairs) if (to is MonoBehaviour) Engine.deferred.Add(to);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfField = src.activeSelf;
			if (src.transform is RectTransform) go.ReplaceTransform(new RectTransform());
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent is not null) { t.parentField = parent; parent.children.Add(t); }
			map[src] = go;
			map[st] = t;
			pairs.Add((st, t));
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				Engine.Attach(go, n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (var child in st.children) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Convert(f.GetValue(from), map));
		}

		static object Convert(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				// A null stays null in the copy here; Unity's serializer gives a field of a
				// [Serializable] class type a new instance instead of null.
				case null: return null;
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case string: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Convert(a.GetValue(i), map), i);
					return na;
			}
			Type t = v.GetType();
			if (t.IsValueType) return v;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) nl.Add(Convert(e, map));
				return nl;
			}
			if (IsSerializableClass(t))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}

		static bool IsSerializableClass(Type t) =>
			t.IsClass && !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);

		static bool IsSerializableType(Type t) =>
			t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
			|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(t);

		// Serialized fields: public or [SerializeField], not static/readonly/[NonSerialized]; engine
		// components keep all their state fields.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !IsSerializableType(f.FieldType)) continue;
					if (engine || (f.IsPublic && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}
	}
}
