using UnityEngine;

/// <summary>
/// A pooled projectile, kept inactive under its weapon's ammo box. Activating it fires it from the
/// box along the box's aim; after its range, or on hitting a solid collider other than its
/// shooter, it goes back into the box inactive. The object is tagged Projectile and has a trigger
/// collider, so the targets' triggers see it.
/// </summary>
public class Ammo : MonoBehaviour
{
	public WeaponInfo.eType type;
	public float damage;
	public float speed = 40f;
	public float range = 40f;
	/// <summary>
	/// How fast a TOW missile turns toward its target.
	/// </summary>
	public float turnSpeed = 4f;

	Transform box;
	Transform target;
	float travelled;

	void OnEnable()
	{
		box = transform.parent;
		transform.parent = null;
		travelled = 0f;
		CGame.gameManager.AddAmmo(this);
	}

	public void SetTarget(Transform t)
	{
		target = t;
	}

	void Update()
	{
		if (target != null && target.gameObject.activeInHierarchy)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), Time.deltaTime * turnSpeed);
		}

		float step = speed * Time.deltaTime;
		transform.position += transform.forward * step;
		travelled += step;

		if (travelled >= range)
		{
			BackToBox();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.isTrigger || IsShooter(other.transform))
			return;
		BackToBox();
	}

	/// <summary>
	/// The shooter is the box's object and everything above it.
	/// </summary>
	bool IsShooter(Transform t)
	{
		for (Transform p = box; p != null; p = p.parent)
		{
			if (p == t) return true;
		}
		return false;
	}

	/// <summary>
	/// With its weapon gone there is no box to go back to, so the round is destroyed.
	/// </summary>
	void BackToBox()
	{
		target = null;
		CGame.gameManager.RemoveAmmo(this);
		if (box == null)
		{
			Destroy(gameObject);
			return;
		}
		gameObject.SetActive(false);
		transform.parent = box;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
