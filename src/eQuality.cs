/// <summary>
/// The value is the quality level index; PostEffect runs from high (2) on.
/// </summary>
public enum eQuality
{
	low,
	mid,
	high,
	max
}
