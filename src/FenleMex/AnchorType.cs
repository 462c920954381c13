namespace FenleMex
{
	/// <summary>
	/// How the boxes are placed: around the anchor's edges, or inside them.
	/// </summary>
	public enum AnchorType
	{
		Outside,
		Inside
	}
}
