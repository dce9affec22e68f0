/*
 * Opens the Facebook like URL through Application.OpenURL.
 */
using UnityEngine;

public static class TNLinks
{
	public static void DoFacebookLike()
	{
		Application.OpenURL(FacebookHelperDefines.facebookLikeURL);
	}
}
