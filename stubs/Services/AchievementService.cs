// Stand-in for the platform's sign-in and achievements service: keeps the best percent reported per
// achievement.
using System.Collections.Generic;

public class AchievementService
{
	public readonly Dictionary<eAchievement, float> progress = new Dictionary<eAchievement, float>();

	public void ReportAchievement(eAchievement id, float percent)
	{
		float best;
		if (!progress.TryGetValue(id, out best) || percent > best)
			progress[id] = percent;
	}
}
