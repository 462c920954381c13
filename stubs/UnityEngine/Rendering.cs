// Stand-in for the Unity engine: rendering that only records (Shader, Material, textures, Graphics, RenderSettings, Gizmos, Camera, renderers).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		public static int globalMaximumLOD = int.MaxValue;

		public static Shader Find(string name)
		{
			// Any name gives a shader here, made and cached on first use, whereas Unity's
			// Shader.Find returns null for a shader it cannot find.
			if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
			return s;
		}

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}
	}

	public class Material : Object
	{
		// Property values by Shader.PropertyToID id.
		internal Dictionary<int, object> values = new Dictionary<int, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; name = shader is null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			color = source.color;
			values = new Dictionary<int, object>(source.values);
			name = source.name;
		}

		public void SetFloat(int id, float value) => values[id] = value;
		public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;
		public void SetVector(int id, Vector4 value) => values[id] = value;
		public void SetTexture(int id, Texture value) => values[id] = value;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public sealed class Texture2D : Texture { }

	public sealed class RenderTexture : Texture
	{
		public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public void DiscardContents() { }
	}

	public static class Graphics
	{
		/// <summary>
		/// Both Blit overloads leave dest untouched here; Unity renders source into dest, through
		/// mat when one is given.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight, fogColor;
		public static float fogStartDistance, fogEndDistance;

		internal static void Reset()
		{
			ambientLight = fogColor = default;
			fogStartDistance = fogEndDistance = 0f;
		}
	}

	/// <summary>Editor drawing: never shown here.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public sealed class Camera : Behaviour
	{
		/// <summary>The first enabled, active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in Engine.cameras)
					if (!c.destroyed && c.enabledField && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[System.NonSerialized] internal bool visible;
		Material[] materialArray = new Material[0];
		[System.NonSerialized] bool instanced;

		public Material[] sharedMaterials { get { return (Material[])materialArray.Clone(); } set { materialArray = (Material[])value.Clone(); instanced = false; } }

		// Reading materials gives this renderer its own copies, as Unity does.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < materialArray.Length; i++)
						if (materialArray[i] is not null) materialArray[i] = new Material(materialArray[i]) { name = materialArray[i].name + " (Instance)" };
					instanced = true;
				}
				return (Material[])materialArray.Clone();
			}
			set { materialArray = (Material[])value.Clone(); instanced = true; }
		}
	}

	public sealed class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];

		public void SetVertexCount(int count) => System.Array.Resize(ref positions, count);
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}
}
