/*
 * Makes the parent JeepConvoy target any Soldier-tagged collider staying inside this trigger,
 * replacing a different current target.
 */
using UnityEngine;

public class SoldierCapturer : MonoBehaviour {
	private JeepConvoy jc;
	private Transform lastTarget;

    void Start()
    {
        jc = transform.parent.GetComponent<JeepConvoy>();
    }

    void OnTriggerStay(Collider other)
    {
	
		if (other.gameObject.tag == "Soldier" && other.transform != jc.target) {
			jc.target = other.gameObject.transform;
		}
	}
}
