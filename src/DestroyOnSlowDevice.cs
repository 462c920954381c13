/*
 * Removes its object on slow devices, or on devices that are not slow when isRewerse is set.
 */
using UnityEngine;

public class DestroyOnSlowDevice : MonoBehaviour {

    public bool isRewerse = false;

	// Use this for initialization
	void Start () {
        if (CGame.IsSlowDevice() && !isRewerse) {
            Destroy(gameObject);
            return;
        }
        if (!CGame.IsSlowDevice() && isRewerse) {
            Destroy(gameObject);
            return;
        }
	}
}
