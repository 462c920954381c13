/// <summary>
/// Lists three platform kinds: Desktop, Android and Handheld.
/// </summary>
public enum PlatformTypes
{
	Desktop,
	Android,
	Handheld
}
