// Stand-in for the Appodeal ad library: no ad is shown; whether one is loaded is a host setting.
namespace AppodealAds.Unity.Common
{
	public static class AppodealAdType
	{
		public const int RewardedVideo = 2;
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		/// <summary>Host setting: whether an ad is loaded.</summary>
		public static bool loaded;
		public static int shown;

		public static bool isLoaded(int adType) { return loaded; }

		public static void show(int adType)
		{
			shown++;
			UnityEngine.Debug.Log("appodeal ad shown: " + adType);
		}
	}
}
