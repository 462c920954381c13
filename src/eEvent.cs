/// <summary>
/// Two level outcome events: levelComplete, value 0, and levelFail, value 1.
/// </summary>
public enum eEvent
{
	levelComplete,
	levelFail
}
