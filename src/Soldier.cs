/*
 * Moves a soldier on foot: running to the helicopter, riding in a collector slot, running to a
 * save point with a possible wave, or standing after being ejected. Update acts on boolean flags,
 * and the public methods set those flags together and crossfade animations. useFastPhys snaps the
 * soldier to the ground with a raycast.
 */
using UnityEngine;

public class Soldier : MonoBehaviour 
{
	public bool goToHeli;
	public Vector3 lookTarget;
	public bool takePlace;
	public bool goToSave;
	public bool turnAround;
	public bool waver;
	public bool waveGoodBye;
	public float waveChance;
	public Transform tr;
	public Rigidbody rb;
	public Quaternion nR;
	public Transform trP;
	public CapsuleCollider cc;
	public Vector3 mSP;
	public Vector3 mHP;
	public Vector3 mTr;
	public float timer;
	public float speed;
	public GameObject flare;
	public AnimationClip[] animRunToHeli;
	public AnimationClip[] animIdle;
	public AnimationClip animRunToSave;
	public AnimationClip animWave;
	public bool isRambo;
	bool useFastPhys;
	
	void Awake()
	{
		enabled = true;
	}

	void Start()
	{
		tr = transform;
		rb = rigidbody;
		goToHeli = false;
		cc = gameObject.GetComponent<CapsuleCollider>();
		// About 10% of soldiers become wavers.
		waveChance = Random.value;
		if (waveChance < 0.1f)
		{
			waver = true;
			Debug.Log("Waver");
		}
		else
		{
			waver = false;
		}
		// One forced Update with ground snapping on places the soldier on the ground at spawn; the
		// flag is then put back.
		bool oldUseFastPhys = useFastPhys;
		useFastPhys = true;
		Update();
		useFastPhys = oldUseFastPhys;
		// Outside convoy mode the script is switched off after the snap. In convoy mode it stays
		// on, and the child DisableIfNotVisible is destroyed.
		if (CGame.gameManager.mission.Mode != Mission.eMissionMode.Convoj)
		{
			enabled = false;
		}
		else
		{
			DisableIfNotVisible vis = GetComponentInChildren<DisableIfNotVisible>();
			
			if (vis != null)
			{
				Destroy(vis);			
			}
		}
	}
	
	void Update()
	{
		if (useFastPhys && !takePlace)
		{
			RaycastHit rhit;
			// Layer mask 512 is layer 9. If the ray misses, the soldier stays where it is.
			if (Physics.Raycast(new Ray(transform.position + Vector3.up, Vector3.down), out rhit, 10, 512))
				transform.position = rhit.point;
		}
		if (goToHeli)
		{
			mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0 , CGame.gameManager.helicopter.transform.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			// Both points have y set to 0, so the soldier only turns around the vertical axis.
			nR = Quaternion.LookRotation(mHP-mTr);
			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime*speed);
			tr.Translate(Vector3.forward * Time.deltaTime * speed*1.5f);
		}
		if (waveGoodBye)
		{
			mHP = new Vector3(CGame.gameManager.helicopter.transform.position.x, 0 , CGame.gameManager.helicopter.transform.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			nR = Quaternion.LookRotation(mHP-mTr);
			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime*3);
			timer += Time.deltaTime;
			// A new threshold is drawn every frame, so the wave can end any time after 1 second
			// and always ends after 3.
			if (timer > Random.Range(1f, 3f) )
			{
				Wave(false);
			}
		}
		if(takePlace)	
		{
			// Kinematic, so physics does not fight the lerp into the slot.
			if (!rigidbody.isKinematic)
				rigidbody.isKinematic = true;
			
			timer += Time.deltaTime;
			
			// Covers 5*deltaTime of the remaining gap each frame; the movement stops after 10
			// seconds.
			tr.position = Vector3.Lerp(tr.position, trP.position, Time.deltaTime * 5);
			tr.rotation = Quaternion.Slerp(tr.rotation, trP.rotation, Time.deltaTime * 5);
			
			if(timer > 10)
			{
				takePlace = false;
			}
		}

		if (goToSave)
		{
			mSP = new Vector3(trP.position.x, 0 , trP.position.z);
			mTr = new Vector3(tr.position.x, 0, tr.position.z);
			nR = Quaternion.LookRotation(mSP-mTr);
			tr.rotation = Quaternion.Slerp(tr.rotation, nR, Time.deltaTime*0.7f*speed);
			tr.Translate(Vector3.forward * Time.deltaTime * speed);
			if (waver == true)
			{
				timer += Time.deltaTime;
				// Same per-frame threshold draw as above, so the single wave starts between 3 and
				// 5 seconds into the run.
				if (timer > Random.Range(3f, 5f)) 
				{
					Wave(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Picks a random clip from the matching array, so each array needs at least one clip.
	/// </summary>
	public void GoToHeli(bool i)
	{	
		goToHeli = i;
		if (i)
		{
			animation.CrossFade(animRunToHeli[Random.Range(0, animRunToHeli.Length)].name, 0.2f);
		}
		else
		{
			animation.CrossFade(animIdle[Random.Range(0, animIdle.Length)].name, 0.2f);
		}
	}
	
	/// <summary>
	/// true stops the run and plays the wave. false resumes the run and clears waver, so a soldier
	/// waves at most once.
	/// </summary>
	public void Wave(bool i)
	{
		waveGoodBye = i;
		goToSave = !i;
		timer = 0;
		if (i)
		{
			animation.CrossFade(animWave.name, 0.2f);
		}
		else
		{
			waver = false;
			animation.CrossFade(animRunToSave.name, 0.2f);
		}	
	}
	
	/// <summary>
	/// Parented to the slot so it moves with the carrier. The collider is turned off and the tag
	/// becomes "Saved", so collectors, which only accept "Soldier", ignore it. i chooses standing
	/// or sitting.
	/// </summary>
	public void GrabSlot (bool i, Transform t)
	{
		if(flare)
		{   
			flare.SetActive(false);
		}
		goToHeli = false;
		rigidbody.isKinematic = true;
		useFastPhys = false;
		cc.enabled = false;
		tr.parent = t;
		trP = t;
		takePlace = true;
		DisableIfNotVisible vis = GetComponentInChildren<DisableIfNotVisible>();
		
		Destroy(vis);
		
		if (i)
		{
			animation.CrossFade("stand", 0.2f);
		}
		else 
		{
			animation.CrossFade("sit", 0.2f);
		}
		gameObject.tag = "Saved";
	}
	
	/// <summary>
	/// Runs to the first child of t, snapping to the ground, with the collider back on.
	/// </summary>
	public void BeSaved(Transform t)
	{
		timer = 0;
		cc.enabled = true;
		takePlace = false;
		goToHeli = false;
		tr.parent = null;
		rigidbody.isKinematic = true;
		useFastPhys = true;
		goToSave = true;
		trP = t.GetChild(0).transform;
		animation.CrossFade(animRunToSave.name, 0.2f);
	}
	
	/// <summary>
	/// Leaves the slot with normal physics and the "Soldier" tag, so any collector can pick it up
	/// again.
	/// </summary>
	public void Eject()
	{
		timer = 0;
		cc.enabled = true;
		takePlace = false;
		goToHeli = false;
		tr.parent = null;
		rigidbody.isKinematic = false;
		useFastPhys = false;
		goToSave = false;
		trP = null;
		tag = "Soldier";
		animation.CrossFade("standHelp", 0.2f);
	}
	
	/// <summary>
	/// Leaves a convoy slot and runs at the player helicopter as a collectible soldier.
	/// </summary>
	public void SavedFromConvoy()
	{	
		timer = 0;
		cc.enabled = true;
		takePlace = false;
		GoToHeli(true);
		tr.parent = null;
		rigidbody.isKinematic = false;
		gameObject.tag = "Soldier";
	}
}
