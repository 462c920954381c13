using UnityEngine;

/// <summary>
/// The overlay that shows the gamepad's buttons.
/// </summary>
public class GamepadHint : MonoBehaviour
{
	/// <summary>
	/// Shows or hides the overlay at once; there is no fade here, so animated changes nothing.
	/// </summary>
	public void Visible(bool visible, bool animated)
	{
		gameObject.SetActive(visible);
	}
}
