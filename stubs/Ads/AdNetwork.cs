// Stand-in for the ad network: a rewarded video is always ready and reports watched; interstitials and banners show nothing.
using System;

namespace Ads
{
	public static class AdNetwork
	{
		public static bool IsRewardedVideoReady()
		{
			return true;
		}

		public static void ShowRewardedVideo(Action<bool> onClosed)
		{
			onClosed(true);
		}

		public static void ShowInterstitial()
		{
		}

		public static void ShowBanner(bool show)
		{
		}
	}
}
