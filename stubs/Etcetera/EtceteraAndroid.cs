// Stand-in for Prime31 Etcetera's EtceteraAndroid: showAlert records and prints the alert; the host
// presses its button with ClickAlertButton.
using UnityEngine;

public static class EtceteraAndroid
{
	/// <summary>The open alert's title, null when none is open.</summary>
	public static string alertTitle;
	static string alertButton;

	public static void showAlert(string title, string message, string positiveButton)
	{
		alertTitle = title;
		alertButton = positiveButton;
		Debug.Log("Alert: " + title + " - " + message + " [" + positiveButton + "]");
	}

	/// <summary>Host side: presses the open alert's button, if one is open.</summary>
	public static void ClickAlertButton()
	{
		if (alertTitle == null)
			return;
		string button = alertButton;
		alertTitle = null;
		alertButton = null;
		EtceteraAndroidManager.RaiseAlertButtonClicked(button);
	}
}
