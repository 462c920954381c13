/*
 * Shows frames per second averaged over windows of about interval seconds, and survives scene
 * loads.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	int frames;
	float fps;
	public float interval = .2f;
	/// <summary>
	/// Starting at the maximum forces a reset on the first frame.
	/// </summary>
	float time = float.MaxValue;
	
	void Awake () {
		DontDestroyOnLoad(this);
	}
	
	void Update () {
		frames++;
		time += Time.deltaTime;
		if (time > interval) {
			fps = frames / time;
			time = 0;
			frames = 0;
		}
	}
	
	void OnGUI () {
		GUILayout.Label ("FPS: " + fps.ToString());
	}
}
