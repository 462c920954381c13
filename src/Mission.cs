/*
 * Holds the fixed table of mission settings (mode, ambient, two intensities, and gold and silver
 * time limits) and maps a recorded time to a medal. The tutorial is a separate static entry. The
 * numbered missions are built into a list on the first access to Missions and kept from then on.
 * GetMission and GetMissionByApplevel check the tutorial first and then scan the list, so each is
 * a linear search that returns null for anything not found.
 */
using System.Collections.Generic;

/// <summary>
/// Per-mission data: the tutorial is level 0, missions 1..25 follow it in the build order.
/// </summary>
public class Mission
{
	public enum eMissionMode
	{
		RescueHostages,
		Convoj,
		Cargo
	}

	public enum eAmbient
	{
		jungle_day,
		jungle_sunset,
		jungle_rain
	}

	public enum eMedal
	{
		none,
		bronze,
		silver,
		gold
	}

	/// <summary>
	/// Level is the mission number that GetMission matches on; AppLevel is the scene enum that
	/// GetMissionByApplevel matches on.
	/// </summary>
	public int Level;
	public CGame.eApplicationLevel AppLevel;
	public eMissionMode Mode;
	public eAmbient AmbientType;
	/// <summary>
	/// In the table, both intensities rise from 0.2 in mission 1 to 1 in the last missions, and
	/// both are 0 in the tutorial.
	/// </summary>
	public float WarfareIntensity;
	public float MilitaryIntensity;
	/// <summary>
	/// Both limits are compared against a time in GetMedalType. If SilverTime were below GoldTime,
	/// no time could earn silver.
	/// </summary>
	public float GoldTime;
	public float SilverTime;

	public Mission(int level, CGame.eApplicationLevel appLevel, eMissionMode mode, eAmbient ambient, float warfare, float military, float gold, float silver)
	{
		Level = level;
		AppLevel = appLevel;
		Mode = mode;
		AmbientType = ambient;
		WarfareIntensity = warfare;
		MilitaryIntensity = military;
		GoldTime = gold;
		SilverTime = silver;
	}

	/// <summary>
	/// A time of 0 means not flown yet. Times at or under a medal's limit earn it: with gold 60 and
	/// silver 90, 60 is gold, 75 silver and 120 bronze.
	/// </summary>
	public eMedal GetMedalType(float time)
	{
		// The order of the checks matters: gold is tested before silver, so a time under both
		// limits gets gold. A negative time also counts as none.
		if (time <= 0) return eMedal.none;
		if (time <= GoldTime) return eMedal.gold;
		if (time <= SilverTime) return eMedal.silver;
		return eMedal.bronze;
	}

	/// <summary>
	/// The tutorial's limits are 120 and 180. It is kept apart from the list so that Missions holds
	/// only numbered missions.
	/// </summary>
	static Mission tutorial = new Mission(0, CGame.eApplicationLevel.tutorial, eMissionMode.RescueHostages, eAmbient.jungle_day, 0f, 0f, 120f, 180f);

	/// <summary>
	/// Missions 1..25 in order; the tutorial is not among them.
	/// </summary>
	static List<Mission> _missions = null;
	public static List<Mission> Missions
	{
		get
		{
			if (_missions == null)
			{
				// Built on the first get only; every later get returns this same list object, so
				// any change a caller makes to it is seen everywhere.
				_missions = new List<Mission>();

				// The entries are in Level order, but lookups compare Level and AppLevel rather
				// than the index, so index i holds mission i + 1 only while this order is kept.
				_missions.Add(new Mission(1, CGame.eApplicationLevel.mission1, eMissionMode.RescueHostages, eAmbient.jungle_day, 0.2f, 0.2f, 45f, 70f));
				_missions.Add(new Mission(2, CGame.eApplicationLevel.mission2, eMissionMode.RescueHostages, eAmbient.jungle_day, 0.2f, 0.3f, 50f, 75f));
				_missions.Add(new Mission(3, CGame.eApplicationLevel.mission3, eMissionMode.Cargo, eAmbient.jungle_day, 0.3f, 0.3f, 55f, 85f));
				_missions.Add(new Mission(4, CGame.eApplicationLevel.mission4, eMissionMode.RescueHostages, eAmbient.jungle_sunset, 0.3f, 0.4f, 60f, 90f));
				_missions.Add(new Mission(5, CGame.eApplicationLevel.mission5, eMissionMode.Convoj, eAmbient.jungle_day, 0.4f, 0.4f, 70f, 105f));
				_missions.Add(new Mission(6, CGame.eApplicationLevel.mission6, eMissionMode.RescueHostages, eAmbient.jungle_rain, 0.4f, 0.5f, 65f, 100f));
				_missions.Add(new Mission(7, CGame.eApplicationLevel.mission7, eMissionMode.Cargo, eAmbient.jungle_sunset, 0.4f, 0.5f, 75f, 110f));
				_missions.Add(new Mission(8, CGame.eApplicationLevel.mission8, eMissionMode.RescueHostages, eAmbient.jungle_day, 0.5f, 0.5f, 70f, 105f));
				_missions.Add(new Mission(9, CGame.eApplicationLevel.mission9, eMissionMode.Convoj, eAmbient.jungle_rain, 0.5f, 0.6f, 80f, 120f));
				_missions.Add(new Mission(10, CGame.eApplicationLevel.mission10, eMissionMode.RescueHostages, eAmbient.jungle_sunset, 0.5f, 0.6f, 75f, 115f));
				_missions.Add(new Mission(11, CGame.eApplicationLevel.mission11, eMissionMode.Cargo, eAmbient.jungle_day, 0.6f, 0.6f, 85f, 125f));
				_missions.Add(new Mission(12, CGame.eApplicationLevel.mission12, eMissionMode.RescueHostages, eAmbient.jungle_rain, 0.6f, 0.7f, 80f, 120f));
				_missions.Add(new Mission(13, CGame.eApplicationLevel.mission13, eMissionMode.Convoj, eAmbient.jungle_sunset, 0.6f, 0.7f, 90f, 135f));
				_missions.Add(new Mission(14, CGame.eApplicationLevel.mission14, eMissionMode.RescueHostages, eAmbient.jungle_day, 0.7f, 0.7f, 85f, 130f));
				_missions.Add(new Mission(15, CGame.eApplicationLevel.mission15, eMissionMode.Cargo, eAmbient.jungle_rain, 0.7f, 0.8f, 95f, 140f));
				_missions.Add(new Mission(16, CGame.eApplicationLevel.mission16, eMissionMode.RescueHostages, eAmbient.jungle_sunset, 0.7f, 0.8f, 90f, 135f));
				_missions.Add(new Mission(17, CGame.eApplicationLevel.mission17, eMissionMode.Convoj, eAmbient.jungle_day, 0.8f, 0.8f, 100f, 150f));
				_missions.Add(new Mission(18, CGame.eApplicationLevel.mission18, eMissionMode.RescueHostages, eAmbient.jungle_rain, 0.8f, 0.8f, 95f, 140f));
				_missions.Add(new Mission(19, CGame.eApplicationLevel.mission19, eMissionMode.Cargo, eAmbient.jungle_sunset, 0.8f, 0.9f, 105f, 155f));
				_missions.Add(new Mission(20, CGame.eApplicationLevel.mission20, eMissionMode.RescueHostages, eAmbient.jungle_day, 0.9f, 0.9f, 100f, 150f));
				_missions.Add(new Mission(21, CGame.eApplicationLevel.mission21, eMissionMode.Convoj, eAmbient.jungle_rain, 0.9f, 0.9f, 110f, 165f));
				_missions.Add(new Mission(22, CGame.eApplicationLevel.mission22, eMissionMode.RescueHostages, eAmbient.jungle_sunset, 0.9f, 1f, 105f, 160f));
				_missions.Add(new Mission(23, CGame.eApplicationLevel.mission23, eMissionMode.Cargo, eAmbient.jungle_day, 1f, 1f, 115f, 170f));
				_missions.Add(new Mission(24, CGame.eApplicationLevel.mission24, eMissionMode.Convoj, eAmbient.jungle_rain, 1f, 1f, 120f, 180f));
				_missions.Add(new Mission(25, CGame.eApplicationLevel.mission25, eMissionMode.RescueHostages, eAmbient.jungle_rain, 1f, 1f, 130f, 195f));
			}
			return _missions;
		}
	}

	/// <summary>
	/// Level 0 is the tutorial; null for a level not in the table.
	/// </summary>
	public static Mission GetMission(int level)
	{
		// Level 0 resolves to the tutorial before the scan, while a level missing from the table,
		// such as 26, scans every entry and returns null.
		if (level == tutorial.Level) return tutorial;
		foreach (Mission m in Missions)
		{
			if (m.Level == level) return m;
		}
		return null;
	}

	/// <summary>
	/// By build index (CGame.eApplicationLevel); null for the intro and the menu.
	/// </summary>
	public static Mission GetMissionByApplevel(int appLevel)
	{
		// Casting each enum value to int lets this compare it directly with the integer build
		// index it is given.
		if (appLevel == (int)tutorial.AppLevel) return tutorial;
		foreach (Mission m in Missions)
		{
			if ((int)m.AppLevel == appLevel) return m;
		}
		return null;
	}
}
