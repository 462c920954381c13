/*
 * Breakable cage. Projectiles that enter its trigger subtract their Ammo damage from life. At 0 or
 * below, Kill releases the collector's soldiers, swaps the model for the detached destroyed one
 * and confirms the kill to the weapon.
 */
using UnityEngine;

public class Cage : MonoBehaviour
{
    public SoldierCollector collector;

    public float life;

    public GameObject alive;
    public GameObject destroyed;

    private Transform tr;
    private bool isKilled = false;

	// Use this for initialization
	void Start () {
	    tr = transform;
        isKilled = false;
	}
	
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Projectile") {
            Ammo a = other.gameObject.GetComponent<Ammo>();            
            life -= a.damage;
            if (life <= 0) {
                Kill();
            }
        }
    }

    private void Kill()
    {
        if (!isKilled) {


            // The release runs on the game manager, so deactivating this object below does not
            // stop it.
            CGame.gameManager.StartCoroutine(collector.EmptySlots(tr));
            collector.gameObject.SetActive(false);
            alive.SetActive(false);
            // Detaching keeps the wreck visible after this object is deactivated.
            destroyed.transform.parent = null;
            destroyed.SetActive(true);

            // Later hits, even in the same frame, then do nothing.
            isKilled = true;

            if (CGame.gameManager.weapon != null) {
                CGame.gameManager.weapon.KillConfirm();
            }

            this.gameObject.SetActive(false);
        }
    }
}
