/*
 * Shows one helicopter model and one weapon model, chosen by indices saved in PlayerPrefs, and
 * hides every other model in both arrays. Awake loads the indices, applies them and publishes this
 * component as the static Instance. LateUpdate applies them again whenever heliIndex or heliWeapon
 * differs from the last applied value, so other code only needs to set those fields.
 */
using UnityEngine;

public class HeliStartup : MonoBehaviour
{
 
	public static HeliStartup Instance;
	
	public int heliIndex;
	public int heliWeapon;
	public GameObject[] heliModels;
	public GameObject[] weaponModels;

    int lastHWnum;
    int lastHInum;
	
	void Awake ()
	{
		Instance = this;
		
		if(PlayerPrefs.HasKey ("HeliIndex"))
		{
			heliIndex = PlayerPrefs.GetInt ("HeliIndex");
		}
		else
		{
			heliIndex = 0;
		}
		
		if(PlayerPrefs.HasKey ("HeliWeapon"))
		{
			heliWeapon = PlayerPrefs.GetInt ("HeliWeapon");
		}
		else
		{
			// With -1 no weapon slot matches, so every weapon model stays hidden.
			heliWeapon = -1;
		}
		
		for(int i = 0; i < weaponModels.Length; i++)
		{
			if(i == heliWeapon)
			{
				weaponModels[i].SetActive (true);	
			}
			else
			{
				weaponModels[i].SetActive (false);
			}
		}
		
		for(int i = 0; i < heliModels.Length; i++)
		{
			if(i == heliIndex)
			{
				heliModels[i].SetActive (true);	
			}
			else
			{
				heliModels[i].SetActive (false);
			}
		}

        // Records what is now shown, so LateUpdate does nothing until an index changes.
        lastHWnum = heliWeapon;
        lastHInum = heliIndex;

    }

    private void LateUpdate()
    {
        if (heliWeapon != lastHWnum)
        {
            for (int i = 0; i < weaponModels.Length; i++)
            {
                if (i == heliWeapon)
                {
                    weaponModels[i].SetActive(true);
                }
                else
                {
                    weaponModels[i].SetActive(false);
                }
            }

            lastHWnum = heliWeapon;
        }

        if (heliIndex != lastHInum)
        {
            for (int i = 0; i < heliModels.Length; i++)
            {
                if (i == heliIndex)
                {
                    heliModels[i].SetActive(true);
                }
                else
                {
                    heliModels[i].SetActive(false);
                }
            }

            lastHInum = heliIndex;
        }
    }

    public Helicopter GetHelicopter()
    {
        // Reads heliIndex directly, so it must be a valid index into heliModels.
        return heliModels [heliIndex].GetComponent<Helicopter> ();
    }
}
