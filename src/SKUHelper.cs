using UnityEngine;

// What this build of the game is
public static class SKUHelper
{
	// the release build: no test prefills, no dev mode
	public static bool IsFinal()
	{
		return true;
	}

	// not the Amazon Underground build
	public static bool isAmazonUnderground()
	{
		return false;
	}

	// Underground apps are free: no purchases and no ads
	public static bool CanUseIAP()
	{
		return !isAmazonUnderground();
	}

	public static bool CanShowAds()
	{
		return !isAmazonUnderground();
	}

	// every SKU of this game is a phone app (the picture dauber opens the Android gallery unasked)
	public static bool IsMobile()
	{
		return true;
	}
}
