// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		/// <summary>0..1, both inclusive.</summary>
		public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

		/// <summary>Float range: max inclusive.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;

		/// <summary>Int range: max exclusive; min when max &lt;= min.</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	}
}
