using System;
using System.Collections;
using UnityEngine;

public class Util
{
	/// <summary>
	/// An angle in degrees as a signed difference from 0, in -180..180: 350 gives -10.
	/// </summary>
	public static float AngleDiffFromZero(float angle)
	{
		angle = angle % 360f;
		if (angle > 180f) angle -= 360f;
		if (angle < -180f) angle += 360f;
		return angle;
	}

	/// <summary>
	/// Runs the action after that many seconds of game time, on the scene's CGame, so it is dropped
	/// when the scene is left.
	/// </summary>
	public static void CallWithDelay(Action action, float seconds)
	{
		CGame.Instance.StartCoroutine(Delay(action, seconds));
	}

	static IEnumerator Delay(Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	public static void SetLayerRecursively(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		for (int i = 0; i < t.childCount; i++)
			SetLayerRecursively(t.GetChild(i), layer);
	}
}
