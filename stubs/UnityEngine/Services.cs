// Stand-ins for Unity Analytics (logs each event) and Unity Ads (no ad is shown; whether one is
// ready is a host setting).
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		public static void CustomEvent(string name, IDictionary<string, object> data)
		{
			Debug.Log("analytics: " + name + " " + string.Join(", ", data));
		}

		public static void Transaction(string productId, decimal amount, string currency)
		{
			Debug.Log("analytics: transaction " + productId + " " + amount + " " + currency);
		}
	}
}

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		/// <summary>Host setting: whether a video ad is ready.</summary>
		public static bool ready;
		public static int shown;

		public static bool isReady(string placement) { return ready; }

		public static void Show(string placement)
		{
			shown++;
			Debug.Log("ad shown: " + placement);
		}
	}
}
