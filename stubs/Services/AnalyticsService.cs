// Stand-in for the analytics plugin: records the events tracked.
using System.Collections.Generic;

public class AnalyticsService
{
	public readonly List<KeyValuePair<eEvent, Dictionary<string, string>>> events = new List<KeyValuePair<eEvent, Dictionary<string, string>>>();

	public void TrackEvent(eEvent id, Dictionary<string, string> parameters, bool timed)
	{
		events.Add(new KeyValuePair<eEvent, Dictionary<string, string>>(id, parameters));
	}
}
