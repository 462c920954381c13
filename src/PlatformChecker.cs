using UnityEngine;

public class PlatformChecker
{
	/// <summary>
	/// Android on an Android player, Handheld on an iPhone player, Desktop anywhere else.
	/// </summary>
	public static PlatformTypes PlatformType
	{
		get
		{
			switch (Application.platform)
			{
			case RuntimePlatform.Android: return PlatformTypes.Android;
			case RuntimePlatform.IPhonePlayer: return PlatformTypes.Handheld;
			default: return PlatformTypes.Desktop;
			}
		}
	}
}
