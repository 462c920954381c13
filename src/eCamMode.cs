/// <summary>
/// Two camera modes, cam1 and cam2, with the values 0 and 1.
/// </summary>
public enum eCamMode
{
	cam1,
	cam2
}
