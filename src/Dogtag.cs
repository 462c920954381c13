using UnityEngine;

/// <summary>
/// A dogtag at one of a level's dogtag places; the helicopter picks it up by touching it.
/// </summary>
public class Dogtag : MonoBehaviour
{
	public int placeIndex;
	public int levelIndex;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			User.RegisterDogtag(levelIndex, placeIndex);
			SoundManager.Instance.PlayGUIDogTag();
			Destroy(gameObject);
		}
	}
}
