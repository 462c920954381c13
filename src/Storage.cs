/*
 * Holds scene references to prefabs and looks up helicopter and weapon prefabs by type through a
 * static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Storage : MonoBehaviour
{
    public static Storage Instance;
    public GameObject go_controller_arrow;
    public List<Helicopter> p_helicopters;
    public List<HeliWeapon> p_weapons;
    public Dogtag p_dogtag;

    /// <summary>
    /// Awaken is not a Unity message name, so Instance stays null until other code calls it.
    /// </summary>
    public void Awaken()
    {
        Instance = this;
    }

    /// <summary>
    /// Linear search that returns the first prefab whose Type matches, or null when none does.
    /// </summary>
    public Helicopter GetHelicopterPrefab(HelicopterInfo.eType type)
    {
        foreach (var heli in p_helicopters)
        {
            if (heli.Type == type)
                return heli;
        }

        return null;
    }

    /// <summary>
    /// Same first-match search over the weapon prefabs.
    /// </summary>
    public HeliWeapon GetWeaponPrefab(WeaponInfo.eType type)
    {
        foreach (var weapon in p_weapons)
        {
            if (weapon.Type == type)
                return weapon;
        }
        return null;
    }
}
