/*
 * Fills the remote config defaults: extra-ball counts for the video and the three purchase tiers,
 * the ad frequency and the slot-machine banner flag.
 */
using System.Collections.Generic;

public class FirebaseHelperDefines
{
	/// <summary>
	/// Dictionary.Add throws on a key already present, so defaults must not already hold any of
	/// these keys.
	/// </summary>
	public static void Game_InitRemmoteConfig(ref Dictionary<string, object> defaults)
	{
		defaults.Add("extra_balls_video", 5);
		defaults.Add("extra_balls_video_megabingo", 5);

		defaults.Add("extra_balls_purchase_1", 5);
		defaults.Add("extra_balls_purchase_2", 10);
		defaults.Add("extra_balls_purchase_3", 15);

		defaults.Add("extra_balls_purchas_megabingo_1", 5);
		defaults.Add("extra_balls_purchas_megabingo_2", 10);
		defaults.Add("extra_balls_purchas_megabingo_3", 15);

		defaults.Add("ad_frequency", GlobalDatabase.GetAsset().bingoGlobalDatabase.RoundsBetweenAds);
		defaults.Add("show_bannerad_slotmachine", false);
	}
}
