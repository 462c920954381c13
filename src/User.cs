/*
 * Holds the player's progress, options and unlock flags as static state, which the static
 * constructor loads from PlayerPrefs. Load decodes one JSON string stored under "saveData" into a
 * Hashtable and sizes MissionTimes to one slot per mission plus one. It then copies each short key
 * into its field, using a default for any key that is absent. Save runs the reverse through
 * ToHashtable. CompleteMission, RegisterDogtag and Reset save at once, while direct field writes
 * persist only when Save is next called; a few counters skip the JSON and use their own
 * PlayerPrefs keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class User
{
	public static bool watchedAdToRevive = false;
	
	public static bool hasAdloaded = false;
	
	public static bool firstStartHint = false;
	
	//options
	public static bool IsSoundEnabled = true;
	public static bool IsVoiceEnabled = true;
	
	//settings
	public static string Version = string.Empty;
	public static int ActLevel = 1;
	public static HelicopterInfo.eType ActHelicopterType = HelicopterInfo.eType.None;
	public static WeaponInfo.eType ActWeaponType = WeaponInfo.eType.None;
	
	public static bool HasIAP_Huey = false;
	public static bool HasIAP_Chinook = false;
	
	public static bool hasVideo_Huey = false;
	public static bool hasVideo_Chinook = false;
	public static bool hasVideo_Minigun = false;
	public static bool hasVideo_Rocket = false;
	
	/// <summary>
	/// Indexed by level; a value of 0 means no time has been recorded for that level.
	/// </summary>
	public static List<float> MissionTimes = new List<float>();
	
	public static bool IsJustLevelUp = false;
	
	/// <summary>
	/// Field initialisers run before the static constructor, so Load replaces this value with the
	/// saved "IFr" entry when one exists.
	/// </summary>
	public static bool IsFreeDownloadUser = CGame.IsFree;
		
	public static eQuality Quality = eQuality.high;
	public static eControl ControlDifficulty = eControl.amateur;
	
	public static List<DogtagData> dogtagData = new List<DogtagData>();
	
	public static bool ControlHintShowed = false; 
	
	public static bool UsesSocial = true;	
	
	/// <summary>
	/// Kept under its own PlayerPrefs key outside the JSON save, so each set writes at once; GetInt
	/// returns 0 for a missing key.
	/// </summary>
	public static int SavedSoldiers
	{
		get { return PlayerPrefs.GetInt("hr_saved_soldiers"); }
		set { PlayerPrefs.SetInt("hr_saved_soldiers", value); }
	}
	
	public static int PickedUpSoldiersWithoutLanding
	{
		get { return PlayerPrefs.GetInt("hr_pickedup_soldiers_wl"); }
		set { PlayerPrefs.SetInt("hr_pickedup_soldiers_wl", value); }
	}
	
	/// <summary>
	/// Stored as 1 or 0; any other stored int reads as false.
	/// </summary>
	public static bool GetCongratPopup
	{
		get { return PlayerPrefs.GetInt("hr_user_get_congrat_poup") == 1; }
		set { PlayerPrefs.SetInt("hr_user_get_congrat_poup", value ? 1 : 0); }
	}
	
	/// <summary>
	/// Runs before any User member is first used, so the saved values overwrite the initialisers
	/// above.
	/// </summary>
	static User()
	{
		Load();
	}
	
	/// <summary>
	/// True for the paid build, or after either helicopter purchase.
	/// </summary>
	public static bool IsPremium()
	{
		return !CGame.IsFree || HasIAP_Huey || HasIAP_Chinook;
	}
	
	/// <summary>
	/// A type unlocks once ActLevel exceeds its UnlockLevel, so UnlockLevel 3 needs ActLevel 4. In
	/// the free build, Huey and Chinook can also unlock through a purchase or a video flag, and
	/// TheCrane always returns false.
	/// </summary>
	public static bool IsHelicopterUnlocked(HelicopterInfo.eType type)
	{
		if(CGame.IsFree && type == HelicopterInfo.eType.Huey) return HelicopterInfo.GetHelicopterInfo(type).UnlockLevel < ActLevel || HasIAP_Huey || hasVideo_Huey;
		else if(CGame.IsFree && type == HelicopterInfo.eType.Chinook) return HelicopterInfo.GetHelicopterInfo(type).UnlockLevel < ActLevel || HasIAP_Chinook || hasVideo_Chinook;
		else if (type == HelicopterInfo.eType.TheCrane) return false;

		return HelicopterInfo.GetHelicopterInfo(type).UnlockLevel < ActLevel;
	}
	
	public static bool IsWeaponUnlocked(WeaponInfo.eType type)
	{
		// Minigun follows the Huey purchase and Rocket follows the Chinook purchase; TOW always
		// returns false.
		if(CGame.IsFree && type == WeaponInfo.eType.Minigun) return WeaponInfo.GetWeaponInfo(type).UnlockLevel < ActLevel || HasIAP_Huey || hasVideo_Minigun;
		else if(CGame.IsFree && type == WeaponInfo.eType.Rocket) return WeaponInfo.GetWeaponInfo(type).UnlockLevel < ActLevel || HasIAP_Chinook || hasVideo_Rocket;
		else if (type == WeaponInfo.eType.TOW) return false;
		
		return WeaponInfo.GetWeaponInfo(type).UnlockLevel < ActLevel;
	}

	/// <summary>
	/// Scout and TheCrane always count as owned, and unlisted types return false.
	/// </summary>
	public static bool BoughtHelicopter(HelicopterInfo.eType type)
	{
		switch (type)
		{
		case HelicopterInfo.eType.None: return false;
		case HelicopterInfo.eType.Huey: return HasIAP_Huey;
		case HelicopterInfo.eType.Scout: return true;
		case HelicopterInfo.eType.Chinook: return HasIAP_Chinook;
		case HelicopterInfo.eType.TheCrane: return true;
		default: return false;
		}
	}
	
	public static bool UnlockedHelicopterForVideo(HelicopterInfo.eType type)
	{
		switch (type)
		{
		case HelicopterInfo.eType.None: return false;
		case HelicopterInfo.eType.Huey: return hasVideo_Huey;
		case HelicopterInfo.eType.Scout: return true;
		case HelicopterInfo.eType.Chinook: return hasVideo_Chinook;
		case HelicopterInfo.eType.TheCrane: return false;
		default: return false;
		}
	}
	
	/// <summary>
	/// Minigun reports hasVideo_Huey and Rocket reports HasIAP_Chinook; M60 is always true.
	/// </summary>
	public static bool BoughtWeaponForMoney(WeaponInfo.eType type)
	{
		switch (type)
		{
		case WeaponInfo.eType.None: return false;
		case WeaponInfo.eType.M60: return true;
		case WeaponInfo.eType.Rocket: return User.HasIAP_Chinook;
		case WeaponInfo.eType.Minigun: return User.hasVideo_Huey;
		case WeaponInfo.eType.TOW: return false;
		default: return false;
		}
	}
	
	public static bool UnlockedWeaponForMoney(WeaponInfo.eType type)
	{
		switch (type)
		{
		case WeaponInfo.eType.None: return false;
		case WeaponInfo.eType.M60: return true;
		case WeaponInfo.eType.Rocket: return hasVideo_Rocket;
		case WeaponInfo.eType.Minigun: return hasVideo_Minigun;
		case WeaponInfo.eType.TOW: return false;
		default: return false;
		}
	}

	/// <summary>
	/// Missions up to and including ActLevel are open, so ActLevel 3 opens missions 1 to 3.
	/// </summary>
	public static bool IsMissionUnlocked(int missionLevel) { return ActLevel >= missionLevel; }
		
	/// <summary>
	/// Keeps the lowest time per level. With no stored time (0), the new time is taken. With stored
	/// 42.5, a new 40 is saved, while a new 45 returns without saving. level must index into
	/// MissionTimes.
	/// </summary>
	public static void CompleteMission(int level, float time) 
	{
		// Runs before the comparison, so it happens even when the time is not an improvement.
		CGame.Instance.CheckMissionsForGameCenter();
		
		if(User.MissionTimes[level] != 0) if(User.MissionTimes[level] <= time) return;

		User.MissionTimes[level] = time;

		Save();
	}
	
	/// <summary>
	/// Appends place to the first entry for this level, or creates a new entry. A repeated place is
	/// added again rather than merged, and either path saves.
	/// </summary>
	public static void RegisterDogtag(int level, int place)
	{
		//find if we already have this level
		foreach (DogtagData dt in dogtagData)
		{
			if(dt.level == level)
			{
				dt.places.Add(place);
				Save();
				return;
			}
		}
		
		DogtagData dtData = new DogtagData();
		dtData.level = level;
		dtData.places = new List<int>();
		dtData.places.Add(place);
		dogtagData.Add(dtData);
		
		Save();
	}
	
	/// <summary>
	/// Returns the place count of the first entry matching the level, or 0 when there is none.
	/// </summary>
	public static int GetFoundDogtags(int levelIndex)
	{
		for (int i = 0; i < dogtagData.Count; i++)
		{
			if(dogtagData[i].level == levelIndex) return dogtagData[i].places.Count;	
		}
		
		return 0;
	}
	
	/// <summary>
	/// Sums place counts over all entries, skipping entries whose level is 0 or below.
	/// </summary>
	public static int GetAllFoundDogtags()
	{
		int res = 0;
		
		for (int i = 0; i < dogtagData.Count; i++)
		{
			if(dogtagData[i].level > 0)
			res += dogtagData[i].places.Count;	
		}
		
		return res;
	}

	public static float GetMissionTime(int level) { return User.MissionTimes[level]; }
	
	/// <summary>
	/// Passes the stored best time to the mission's medal rules; that time is 0 for a mission with
	/// no recorded time.
	/// </summary>
	public static Mission.eMedal GetMedal(int level)
	{
		return Mission.GetMission(level).GetMedalType(GetMissionTime(level));
	}

	/// <summary>
	/// True once ActLevel reaches CGame.LEVELCOUNT.
	/// </summary>
	public static bool IsAllMissionCompleted() { return ActLevel >= CGame.LEVELCOUNT; }
	
	/// <summary>
	/// Restores defaults and writes them back. The closing Load resizes MissionTimes after the
	/// Clear below and turns the None helicopter into Scout.
	/// </summary>
	public static void Reset()
	{
		// Removes every PlayerPrefs key, including the JSON save and the separate counters.
		PlayerPrefs.DeleteAll();
		
		hasVideo_Rocket = false;
		hasVideo_Minigun = false;
		hasVideo_Huey = false;
		hasVideo_Chinook = false;
		
		firstStartHint = false;
		ActLevel = 1;	
		ActHelicopterType = HelicopterInfo.eType.None;
		ActWeaponType = WeaponInfo.eType.None;
		
		IsSoundEnabled = true;
		IsVoiceEnabled = true;
		IsJustLevelUp = false;
		
		MissionTimes.Clear();
		
		SavedSoldiers = 0;
		
		Version = CGame.VERSION;
		
		HasIAP_Huey = false;
		HasIAP_Chinook = false;
		IsFreeDownloadUser = CGame.IsFree;
		
		Quality = eQuality.high;
		ControlDifficulty = eControl.amateur;
		
		ControlHintShowed = false;
		Tutorial.goBackToMenu = false;
		// Written back explicitly because DeleteAll removed this key too.
		PlayerPrefs.SetInt("TUTORIAL_PLAYED", 0);
		
		dogtagData = new List<DogtagData>();
		
		Save();
		Load();
	}
	public static void Load()
	{
		// "nodata" marks a missing save; the empty Hashtable used then makes every field take its
		// default.
		string jsonString = PlayerPrefs.GetString("saveData","nodata");
		Hashtable htFromJson = null;
		
		if ( jsonString == "nodata" )
		{
			htFromJson = new Hashtable();
		}
		else
		{
			htFromJson = MiniJSON_Old.JsonDecode ( jsonString ) as Hashtable;
		}

		// Must run before LoadFromHashtable, which writes saved times by index; Count + 1 slots
		// allow indexes 0 through Missions.Count.
		User.MissionTimes.Clear();
		for (int i = 0; i < Mission.Missions.Count + 1; i++) 
		{
			User.MissionTimes.Add(0);	
		}
		
		LoadFromHashtable(htFromJson);

		// Applied after loading, so a saved level of 0 or below becomes 1, and a missing or None
		// helicopter becomes Scout.
		if(ActLevel <= 0) ActLevel = 1;
		
		if(ActHelicopterType == HelicopterInfo.eType.None) ActHelicopterType = HelicopterInfo.eType.Scout;
	}
	
	public static void Save()
	{
		string jsonString = MiniJSON_Old.JsonEncode(User.ToHashtable()); 
		
		PlayerPrefs.SetString("saveData",jsonString);
	}
	
	/// <summary>
	/// Every key is optional, and a missing key gives the default shown. A present value must parse
	/// as an int (a float for MT), or Parse throws. Flags are stored as 1 or 0.
	/// </summary>
	private static void LoadFromHashtable(Hashtable ht)
	{
		firstStartHint = ht["FSH"] != null ? int.Parse(ht ["FSH"].ToString()) == 1 : false;
		ActLevel = ht["AL"] != null ? int.Parse(ht ["AL"].ToString()) : 1;
		IsSoundEnabled = ht["ISE"] != null ? int.Parse(ht ["ISE"].ToString()) == 1 : true;
		IsVoiceEnabled = ht["IVE"] != null ? int.Parse(ht ["IVE"].ToString()) == 1 : true;
		Version = ht["Ver"] != null ? ht["Ver"].ToString() : CGame.VERSION;
		// Enums are stored as their int codes, so reordering these enums changes what saved
		// numbers mean.
		ActHelicopterType = ht["AHT"] != null ? (HelicopterInfo.eType)int.Parse (ht["AHT"].ToString()) : HelicopterInfo.eType.None;
		ActWeaponType = ht["AWT"] != null ? (WeaponInfo.eType)int.Parse (ht["AWT"].ToString()) : WeaponInfo.eType.None;
		IsJustLevelUp = ht["IJL"] != null ? int.Parse (ht["IJL"].ToString()) == 1 : false;
		HasIAP_Huey = ht["HIF"] != null ? int.Parse (ht["HIF"].ToString()) == 1 : false;
		HasIAP_Chinook = ht["HIR"] != null ? int.Parse (ht["HIR"].ToString()) == 1 : false;
		IsFreeDownloadUser = ht["IFr"] != null ? int.Parse (ht["IFr"].ToString()) == 1 : CGame.IsFree;
		Quality = ht["QTY"] != null ? (eQuality)int.Parse (ht["QTY"].ToString()) : eQuality.high;
		ControlDifficulty = ht["CDY"] != null ? (eControl)int.Parse (ht["CDY"].ToString()) : eControl.amateur;
		ControlHintShowed = ht["CHS"] != null ? int.Parse (ht["CHS"].ToString()) == 1 : false;
		
		// Times are copied by position from index 0. A shorter list leaves the remaining slots at
		// 0, and a list longer than MissionTimes throws once counter passes its end.
		if(ht["MT"] != null)
		{
			int counter = 0;
			ArrayList list = ht["MT"] as ArrayList; 
			if(list != null)
			{
				foreach (var val in list) 
				{
					User.MissionTimes[counter] = float.Parse (val.ToString()); 
					counter++;
				}
			}
		}
		
		// Each string is parsed by DogtagData.FromString and appended; dogtagData is not cleared
		// here.
		if(ht["DTD"] != null)
		{
			ArrayList list = ht["DTD"] as ArrayList; 
			if(list != null)
			{
				foreach (var val in list) 
				{
					DogtagData dt = new DogtagData();
					dt.places = new List<int>();
					dt.FromString(val.ToString());
					dogtagData.Add(dt);
				}
			}
		}
		
		// When this key is absent, UsesSocial keeps its current value.
		if(ht["USS"] != null) UsesSocial = int.Parse (ht["USS"].ToString()) == 1;
		
		hasVideo_Huey = ht["UHU"] != null ? int.Parse (ht["UHU"].ToString()) == 1 : false;
		hasVideo_Chinook = ht["UCH"] != null ? int.Parse (ht["UCH"].ToString()) == 1 : false;
		hasVideo_Minigun = ht["UMI"] != null ? int.Parse (ht["UMI"].ToString()) == 1 : false;
		hasVideo_Rocket = ht["URO"] != null ? int.Parse (ht["URO"].ToString()) == 1 : false;
	}
	
	/// <summary>
	/// Writes every value as a string, and LoadFromHashtable reads each one back through ToString.
	/// The short keys must match between the two methods.
	/// </summary>
	private static Hashtable ToHashtable()
	{
		Hashtable saveData = new Hashtable();
	
		saveData["FSH"] = (firstStartHint ? 1 : 0).ToString();
		saveData["AL"] = ActLevel.ToString();	
		saveData["ISE"] = IsSoundEnabled ? "1" : "0";		
		saveData["IVE"] = IsVoiceEnabled ? "1" : "0";
		saveData["Ver"] = Version;
		saveData["AHT"] = ((int)ActHelicopterType).ToString();
		saveData["AWT"] = ((int)ActWeaponType).ToString();
		saveData["IJL"] = IsJustLevelUp ? "1" : "0";
		saveData["HIF"] = HasIAP_Huey ? "1" : "0";
		saveData["HIR"] = HasIAP_Chinook ? "1" : "0";
		saveData["IFr"] = IsFreeDownloadUser ? "1" : "0";
		saveData["QTY"] = ((int)Quality).ToString();
		saveData["CDY"] = ((int)ControlDifficulty).ToString();
		saveData["CHS"] = ControlHintShowed ? "1" : "0";
		
		ArrayList mt = new ArrayList();
		// Both val.ToString here and float.Parse on load use the current culture's number format.
		foreach (float val in User.MissionTimes) 
		{
			mt.Add(val.ToString()); 	
		}
		saveData["MT"] = mt;
		
		ArrayList  dtD = new ArrayList ();
		foreach (DogtagData dd in dogtagData)
		{
			dtD.Add(dd.ToString());
		}
		saveData["DTD"] = dtD;
		
		saveData["USS"] = UsesSocial ? "1" : "0";
		
		saveData["UHU"] = hasVideo_Huey ? "1" : "0";
		saveData["UCH"] = hasVideo_Chinook ? "1" : "0";
		saveData["UMI"] = hasVideo_Minigun ? "1" : "0";
		saveData["URO"] = hasVideo_Rocket ? "1" : "0";
		
		return saveData;
	}
}
