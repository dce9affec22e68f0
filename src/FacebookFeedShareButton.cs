/*
 * Opens a Facebook feed share of the link in FacebookHelperDefines.facebookLikeURL when its button
 * is pressed, and logs the raw result.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FacebookFeedShareButton : MonoBehaviour
{
	[SerializeField] private Button button;

	private void Start()
	{
		UIHelper.AddButton(button, ButtonPressed);
	}

	private void ButtonPressed (GameObject go)
	{
		FeedShare();
	}

	private void FeedShare()
	{
		// Every text field is empty, so the share carries only the link.
		FB.FeedShare(string.Empty, new System.Uri(FacebookHelperDefines.facebookLikeURL), string.Empty, string.Empty, string.Empty, null, string.Empty, ShareCallback);
	}

	private void ShareCallback(IShareResult result)
	{
		Debug.Log(result.RawResult);
	}
}
