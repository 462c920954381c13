/// <summary>
/// Control difficulty setting; OptionsGUI swaps between amateur and pro and saves the choice.
/// </summary>
public enum eControl
{
	amateur,
	pro
}
