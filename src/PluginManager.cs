/// <summary>
/// The platform plugins, made once and shared by every scene.
/// </summary>
public class PluginManager
{
	public static StoreService iap = new StoreService();
	public static AchievementService social = new AchievementService();
	public static AnalyticsService analytics = new AnalyticsService();
}
