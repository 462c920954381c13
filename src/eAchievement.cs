/// <summary>
/// Lists the achievement identifiers, each used by its member name.
/// </summary>
public enum eAchievement
{
	dustoff_lvl_1,
	dustoff_lvl_2,
	dustoff_lvl_3,
	dustoff_survivor,
	dustoff_hero,
	dustoff_legend,
	hurry_guys,
	rambo,
	die_4sec,
	tough_pilot,
	buddha,
	jungle_pilot,
	scout_spinning,
	scout_spinning_full
}
