// Stand-in for the Unity engine: UnityEngine.LayerMask, with this project's layer names.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "EZGUI", "Ground", "HeliTrigger", "Projectile" };

		public int value;

		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };

		public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
	}
}
