/// <summary>
/// Outcome of one mission run, with elapsed and best times.
/// </summary>
public class Result
{
    /// <summary>
    /// current misssion
    /// </summary>
    public Mission mission;

    /// <summary>
    /// at the Stage(mission) elapsed time
    /// </summary>
    public float ElapsedTime;

    /// <summary>
    /// current best time
    /// </summary>
    public float BestTime;

    /// <summary>
    /// death type
    /// </summary>
    public GameManager.eDeathType deathType; 

}
