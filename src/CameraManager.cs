/*
 * Follow camera used in cam1 mode. Each physics step while a mission runs, it moves the main
 * camera between the helicopter's velocity-shifted position and a focus point. That point is the
 * current target or, without one, the ground below the helicopter.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
	
	public Transform target;
	public LayerMask groundLayer;
	public float distance;
	public float elevation;
	public Camera mCamera;
	Vector3 hV; 
	Rigidbody hR;
	Transform hT;
	public Vector3 tP;
	Vector3 hV2;
	Vector3 currentPos;
	float extraZoom;
	void Start () {
		mCamera = Camera.main;
		SetHelicopterParams();
		distance = 1.0f;
		elevation = 6.0f;
		extraZoom = 0.0f;
	}
	
	void FixedUpdate ()
	{
		// Stops following in cam2 mode and once the mission succeeds or fails.
		if ((CGame.gameManager.camMode == eCamMode.cam2) || (CGame.gameManager.State == GameManager.eState.success) || (CGame.gameManager.State == GameManager.eState.failed))
			return;
		
		if (hT != null)
		{
			
			if (CGame.gameManager.State == GameManager.eState.inprogress) {
				hV = hR.velocity;
				elevation = Mathf.Lerp(elevation, (CGame.gameManager.altitude), Time.fixedDeltaTime);
				mCamera.transform.eulerAngles = new Vector3(mCamera.transform.eulerAngles.x, Mathf.LerpAngle(mCamera.transform.eulerAngles.y, hV.x, Time.fixedDeltaTime*1f), mCamera.transform.eulerAngles.z);
				hV2 = hV;
				hV += hT.position;
				hV.z = 0;
				if (target) {
					tP = Vector3.Lerp(tP, target.position, Time.fixedDeltaTime*2f);
					mCamera.transform.position = Vector3.Lerp(mCamera.transform.position, Vector3.Lerp(hV, tP,0.3f), Time.fixedDeltaTime*1f);
				} else {
					RaycastHit grndChk = new RaycastHit();
					// Without a target, the focus point eases toward the ground hit within 15
					// units, or toward a point 15 units below the helicopter.
					if (Physics.Raycast(hT.position, -Vector3.up, out grndChk, 15f, groundLayer)) {
						tP = Vector3.Lerp(tP, grndChk.point, Time.fixedDeltaTime);
						mCamera.transform.position = Vector3.Lerp(mCamera.transform.position, Vector3.Lerp(hV, tP,0.2f), Time.fixedDeltaTime*1f);
					} else {
						tP = Vector3.Lerp(tP, hT.position - Vector3.up*15f, Time.fixedDeltaTime);
						mCamera.transform.position = Vector3.Lerp(mCamera.transform.position, Vector3.Lerp(hV, tP,0.2f), Time.fixedDeltaTime*1f);
					}
				}
				distance = Mathf.Clamp(Mathf.Lerp(distance, Vector3.Distance(hT.position, tP), Time.fixedDeltaTime), 0f, 15f);
				//for height checker
				if (mCamera.transform.position.y < -1.0f) {
					extraZoom = Mathf.Lerp(extraZoom, -5.0f, Time.fixedDeltaTime);
				} else {
					extraZoom = Mathf.Lerp(extraZoom, 0.0f, Time.fixedDeltaTime);
				}
				//for height checker
				mCamera.transform.position += (new Vector3(0f, distance*0.005f, 0));
				// The z value is -distance - 4, kept between -2 * elevation and 0, plus extraZoom.
				// For example, distance 5 and elevation 6 give -9 inside [-12, 0], and extraZoom
				// eases toward -5 while the camera is below y = -1.
				mCamera.transform.position = new Vector3(mCamera.transform.position.x, mCamera.transform.position.y, (Mathf.Clamp(-distance - 4.0f, -elevation*2f, 0f) + extraZoom));
				// The pitch target is held between 10 and 15 degrees.
				mCamera.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(mCamera.transform.eulerAngles.x, Mathf.Clamp(-(hV.y*0.1f)+elevation, 10f, 15f), Time.fixedDeltaTime*1f), 
				                                                 Mathf.LerpAngle(mCamera.transform.localEulerAngles.y, (hV2.x*2f), Time.fixedDeltaTime), 
				                                                 mCamera.transform.localEulerAngles.z);
			} else {
				mCamera.transform.position = Vector3.Lerp(mCamera.transform.position, hT.position + new Vector3(0f, 1f,-5f), Time.fixedDeltaTime*1f);
			}
			
			
		}
		
	}
	
	public void SetHelicopterParams() {
		hT = CGame.gameManager.helicopter.transform;
		hR = CGame.gameManager.helicopter.rigidbody;
		hV = hR.velocity;
	}

	/// <summary>
	/// Saved, SavedCargo and Flare objects are ignored. A Soldier target can only be replaced by a
	/// non-Soldier, and any other target is kept until ResetTarget.
	/// </summary>
	public void SetTarget(Transform t) {
		if (t.CompareTag ("Saved")) {
			return;
		}
		if (t.CompareTag ("SavedCargo")) {
			return;
		}
		if (t.CompareTag ("Flare")) {
			return;
		}
		if (target) {
			if (target.CompareTag("Soldier") && !t.CompareTag("Soldier")) {
				target = t;
			}
		} else {
			target = t;
		}
	}

	public void ResetTarget() {
		target = null;
	}
}
