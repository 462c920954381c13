/*
 * Turns the transform in fixed steps on an unscaled timer, so Time.timeScale does not slow or stop
 * it.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
	public int steps = 12;
	public float delay = 0.2f;

	float startTime;
	float angle;

	void OnEnable()
	{
		startTime = Time.unscaledTime;
		// With steps = 12, each tick turns -30 degrees, so twelve ticks make one full turn.
		angle = -360f / steps;
	}

	void Update()
	{
		if(Time.unscaledTime > startTime + delay)
		{
			startTime = Time.unscaledTime;
			transform.Rotate(0f, 0f, angle);
		}
	}
}
