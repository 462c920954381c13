// Stand-in for the Unity engine: Resources (assets the host registers, or text files beside the program) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		public string text { get; }

		internal TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Func<Object>> makers = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>What a registered maker makes is an asset: objects it builds are prefab objects.</summary>
		public static Object Load(string path)
		{
			if (loaded.TryGetValue(path, out var o) && Object.Alive(o)) return o;
			if (makers.TryGetValue(path, out var make))
			{
				Engine.prefabDepth++;
				try { o = make(); } finally { Engine.prefabDepth--; }
			}
			else
			{
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
				if (file == null) return null;
				o = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			}
			return loaded[path] = o;
		}

		/// <summary>Every object of the type, inactive ones too: scene objects first, then prefab objects.</summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var l = new List<T>();
			foreach (var list in new[] { Engine.objects, Engine.prefabObjects })
				foreach (var go in list)
				{
					if (go.destroyed) continue;
					if (go is T g) l.Add(g);
					foreach (var c in go.components) if (c is T t && !c.destroyed) l.Add(t);
				}
			return l.ToArray();
		}
	}
}
