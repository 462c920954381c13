/*
 * Records the spawn pose so detached cargo can be returned there.
 */
using UnityEngine;

public class Cargo : MonoBehaviour {

    Transform tr;
    public Vector3 startPos;
    public Quaternion startRot;

	void Start () {
        tr = transform;
        startPos = tr.position;
        startRot = tr.rotation;
	}
}
