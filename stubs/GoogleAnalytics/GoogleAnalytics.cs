// Stand-in for the GoogleAnalytics wrapper: logs each event.
public class GoogleAnalytics
{
	public static readonly GoogleAnalytics Instance = new GoogleAnalytics();

	public void LogEvent(string category, string action, long value = 0)
	{
		UnityEngine.Debug.Log("ga: " + category + " / " + action + " / " + value);
	}
}
