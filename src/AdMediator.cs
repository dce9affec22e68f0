/*
 * Reward ads from AdNetwork: checks readiness, and shows one, reporting to a handler whether it
 * was watched.
 */
using Ads;

public static class AdMediator
{
	public static bool CanShowRewardAd()
	{
		return AdNetwork.IsRewardedVideoReady();
	}

	public static void ShowRewardAd(ISuccessOrFailHandler handler)
	{
		AdNetwork.ShowRewardedVideo(watched =>
		{
			handler.SuccessOrFailCallback(watched, watched ? "reward ad watched" : "reward ad not finished");
		});
	}
}
