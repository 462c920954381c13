// Stand-in for the video ads plugin: no video is ever available here, and every request answers false.
using System;

public class AdvertManager
{
	public static readonly AdvertManager Instance = new AdvertManager();

	/// <summary>False; only a test sets it.</summary>
	public static bool HasVideoAd { get; set; }

	public void ShowRewardVideo(Action<bool> done)
	{
		done(false);
	}

	public void LoadRewardVideo(Action<bool> done)
	{
		done(false);
	}
}
