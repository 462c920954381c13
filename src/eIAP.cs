/// <summary>
/// Two members, Huey and Chinook, with the values 0 and 1.
/// </summary>
public enum eIAP
{
	Huey,
	Chinook
}
