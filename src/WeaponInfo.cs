/*
 * Holds static stats for the player's helicopter weapons and looks them up by type or unlock level
 * from one lazily built list.
 */
using System.Collections.Generic;

public class WeaponInfo
{
    public enum eType
    {
        None,
        M60,
        Rocket,
        Minigun,
        Enemy_Shot,
        Enemy_Rocket,
        TOW
    }

    public eType Type;

    string _name;
    /// <summary>
    /// The stored key is localized on each read.
    /// </summary>
    public string Name { get { return Localization.Localize(_name); } }
    public float FireRate;
    public float Damage;
    public float AOE;
    public float Accuracy;

    public int UnlockLevel;

    public WeaponInfo(eType type, string name, float firerate, float damage, float aoe, float accuracy, int unlocklevel)
    {
        this.Type = type;
        this._name = name;
        this.FireRate = firerate;
        this.Damage = damage;
        this.AOE = aoe;
        this.Accuracy = accuracy;
        this.UnlockLevel = unlocklevel;
    }

    static List<WeaponInfo> _weaponInfos = null;
    public static List<WeaponInfo> WeaponInfos
    {
        get
        {
            // Built on first access; only M60, Minigun and Rocket are listed, so lookups for TOW
            // or the enemy types return null.
            if (_weaponInfos == null)
            {
                _weaponInfos = new List<WeaponInfo>();

                _weaponInfos.Add(new WeaponInfo(eType.M60, "WEAPON_name_1", 1f, 10f, 0f, 1f, 2));
                _weaponInfos.Add(new WeaponInfo(eType.Minigun, "WEAPON_name_2", 1.5f, 20f, 0f, .5f, 6));
                _weaponInfos.Add(new WeaponInfo(eType.Rocket, "WEAPON_name_3", 0.1f, 200f, 1f, 2f, 14));                
            }

            return _weaponInfos;
        }
    }

    /// <summary>
    /// Returns the first weapon whose UnlockLevel equals level exactly, or null: level 6 gives the
    /// minigun, level 5 gives null.
    /// </summary>
    public static WeaponInfo GetWeaponInfoByUnlockLevel(int level)
    {
        foreach (WeaponInfo winfo in WeaponInfos)
        {
            if (winfo.UnlockLevel == level)
                return winfo;
        }

        return null;
    }

    /// <summary>
    /// Returns the first entry of that type, or null if none matches.
    /// </summary>
    public static WeaponInfo GetWeaponInfo(eType type)
    {
        foreach (WeaponInfo winfo in WeaponInfos)
        {
            if (winfo.Type == type)
                return winfo;
        }

        return null;
    }
}
