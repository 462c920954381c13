/*
 * Static catalog of helicopter stats. It is built once, on first access, and lookups by type or
 * unlock level return the first match or null.
 */
using System.Collections.Generic;

public class HelicopterInfo
{
	public enum eType
	{
		None,
		Huey,
		Scout,
		Chinook,
		// Non-player-selectable helis.
		TheCrane
	}
	
	public eType Type;
	public string Name {
		get {
			// Translated again on every read from the stored key.
			return Localization.Localize(_name);
		}
	}
	string _name;
	public int Slots;
	public float Handling;
	public float Health;
	public int UnlockLevel;

	public HelicopterInfo(eType type, string name, int slots, float handling, float health, int unlocklevel)
	{
		Type = type;
		_name = name;
		Slots = slots;
		Handling = handling;
		Health = health;
		UnlockLevel = unlocklevel;
	}

	private static List<HelicopterInfo> _helicopterInfos = null;
	public static List<HelicopterInfo> HelicopterInfos 
	{
		get {
			// The same list instance is returned to every caller after the first build.
			if (_helicopterInfos == null) 
			{
				_helicopterInfos = new List<HelicopterInfo>();

				// Columns: type, name key, slots, handling, health, unlock level.
				_helicopterInfos.Add(new HelicopterInfo(eType.Scout, "HELICOPTER_name_1",	4,		1.2f, 	1.0f ,	0));
				_helicopterInfos.Add(new HelicopterInfo(eType.Huey, "HELICOPTER_name_2", 	6,		1.0f, 	2.0f ,	4));
				_helicopterInfos.Add(new HelicopterInfo(eType.Chinook, "HELICOPTER_name_3",	8,		0.7f, 	3.0f ,	12));
			}
			return _helicopterInfos;
		}
	}
	
	/// <summary>
	/// Needs an exact match. For example, level 5 returns null because the only unlock levels are
	/// 0, 4 and 12.
	/// </summary>
	public static HelicopterInfo GetHelicopterInfoByUnlockLevel(int level)
	{
		foreach (HelicopterInfo info in HelicopterInfos) {
			if (info.UnlockLevel == level) {
				return info;
			}
		}
		return null;
	}

	public static HelicopterInfo GetHelicopterInfo(eType type)
	{
		foreach (HelicopterInfo info in HelicopterInfos) {
			if (info.Type == type) {
				return info;
			}
		}
		return null;
	}
}
