/*
 * Hands interstitial and banner ad calls straight on to AdNetwork.
 */
using Ads;

public static class AdmobSplashscreenHandler
{
	public static void Admob_Intersitial()
	{
		AdNetwork.ShowInterstitial();
	}

	public static void Admob_ShowBanner(bool show)
	{
		AdNetwork.ShowBanner(show);
	}
}
