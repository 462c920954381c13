/*
 * Alternative follow camera for modes other than cam1. Each physics step it sets the distance
 * behind the helicopter from its speed, its height above ground and whether a target is set. It
 * then pitches with height and halves any yaw.
 */
using UnityEngine;

public class CameraManager1 : MonoBehaviour {

    public LayerMask groundLayer;

    Transform target;
    
    Camera mCamera;
  
    Transform heli;
    Vector3 prevHeliPos;

    //base
    Vector3 prevPos;
	
 
    public float minDistFromHeli = 1.0f;
    public float maxDistFromHeli = 11.0f;
    public float maxHeliSpeed = 1.0f;

    public float minAltitudeOffset = 3.5f;
    public float maxAltitudeOffset = -0.5f;

    float prevAltitude;
    public float maxHeliAltitude = 12.0f;

    public float minXRotOffset = -2.0f;
    public float maxXRotOffset = 32.0f;

    public float xThreshold = 5.0f;

    public float xDir = 1;

    Vector3 lookAtTarget;

    public float maxTargetDistanceMultiplier = 5.0f;
    float targetComputeParam = 0;
    public float targetLookWeight = 0.1f;

    public float rotFollowMultiplier = 1.0f;
    Quaternion prevTMProt;

    Vector3 targetPos;

	void Start () {
	    mCamera = Camera.main;
        
        heli = CGame.gameManager.helicopter.transform;
        prevHeliPos = heli.position;

        prevPos = heli.position - Vector3.forward * 5;
	}
	
	
	void FixedUpdate () 
	{

        if (CGame.gameManager.camMode == eCamMode.cam1) {
            return;
        }

        if (heli == null) {
            return;
        }

        if (CGame.gameManager.State != GameManager.eState.inprogress) {
            return;
        }

        if (target)
        {
            // The target weight ramps between 0 and 1 over 2 seconds, so looking toward a target
            // fades in and out.
            targetComputeParam += Time.deltaTime * 0.5f;
            if (targetComputeParam > 1) {
                targetComputeParam = 1;
            }
        }
        else
        {
            targetComputeParam -= Time.deltaTime * 0.5f;
            if (targetComputeParam < 0) {
                targetComputeParam = 0;
            }
        }
            
        float alt = heli.position.y;

        RaycastHit hitGround = new RaycastHit();
        // When the ground is hit within 300 units, alt becomes height above the ground; otherwise
        // it is the world y. It is then smoothed.
        if (Physics.Raycast(heli.position, Vector3.down, out hitGround, 300, groundLayer)) {
            alt -= hitGround.point.y;
        }

        alt = Mathf.Lerp(prevAltitude, alt, Time.deltaTime);
        prevAltitude = alt;

        // The speed term uses movement since the last step divided by maxHeliSpeed. At alt 6 with
        // maxHeliAltitude 12 the ratio is 0.5, adding Lerp(1, 11, 0.5) = 6 units of distance.
        float distFromHeliDelta = Mathf.Lerp(minDistFromHeli, maxDistFromHeli, Mathf.Clamp01((prevHeliPos - heli.position).magnitude / (maxHeliSpeed)));
        
        float distFromHeli = distFromHeliDelta;
        distFromHeli += Mathf.Lerp(minDistFromHeli, maxDistFromHeli, Mathf.Clamp01(alt / maxHeliAltitude));
        distFromHeli += maxTargetDistanceMultiplier * targetComputeParam * alt;

        Vector3 pos = new Vector3();

        pos.x = heli.position.x + (prevHeliPos - heli.position).x * xThreshold;
        pos.x = Mathf.Lerp(prevPos.x, pos.x, Time.deltaTime * 3);

        pos.y = heli.position.y;
        pos.z = Mathf.Lerp(prevPos.z, heli.position.z - distFromHeli, Time.fixedDeltaTime);

        mCamera.transform.position = pos;
        // Two orientations are blended: one looking at the helicopter and one at targetPos, which
        // is the position captured when the target was set. The target weight is capped at
        // targetLookWeight, 0.1 by default.
        mCamera.transform.LookAt(heli);

        Quaternion prot = mCamera.transform.rotation;

        mCamera.transform.LookAt(targetPos);

        Quaternion tmProt = mCamera.transform.rotation;

        prevTMProt = Quaternion.Lerp(prevTMProt, Quaternion.Lerp(prot, tmProt, targetComputeParam * targetLookWeight), Time.deltaTime * rotFollowMultiplier);
        mCamera.transform.rotation = prevTMProt;

        // At that same ratio of 0.5, the camera rises 1.5 above the helicopter and pitches down by
        // a further 15 degrees.
        pos.y = heli.position.y + Mathf.Lerp(   maxAltitudeOffset, 
                                                minAltitudeOffset, 
                                                Mathf.Clamp01(alt / maxHeliAltitude));

        mCamera.transform.position = pos;
        
        mCamera.transform.Rotate(Vector3.right, Mathf.Lerp( minXRotOffset, 
                                                            maxXRotOffset, 
                                                            Mathf.Clamp01(alt / maxHeliAltitude)));

        Vector3 camEuler = mCamera.transform.eulerAngles;

        // Rotates back by half the yaw, for example 40 degrees becomes 20, with xDir 1.
        if(camEuler.y > 180) {
            mCamera.transform.Rotate(Vector3.up * xDir, (360 - camEuler.y) / 2 * Mathf.Abs(xDir));
        }
        else {
            mCamera.transform.Rotate(Vector3.up * -xDir, (camEuler.y) / 2 * Mathf.Abs(xDir));
        }

        prevHeliPos = heli.position;

        //base
        prevPos = pos;
        
	}

    public void SetHelicopterParams() 
    {
        heli = CGame.gameManager.helicopter.transform;
    }

    public void SetTarget(Transform t) 
    {
        if (t.CompareTag ("Saved")) {
            return;
        }
        if (t.CompareTag ("SavedCargo")) {
            return;
        }
        if (t.CompareTag ("Flare")) {
            return;
        }
        if (target) 
        {
            if (target.CompareTag("Soldier") && !t.CompareTag("Soldier")) {
                target = t;
                targetPos = target.position;
            }
        } 
        else 
        {
            target = t;
            targetPos = target.position;
        }
    }

    public void ResetTarget() {
        target = null;
    }
}
