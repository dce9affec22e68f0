/*
 * Wraps the Facebook Unity SDK for the game in one persistent component: it starts the SDK, logs
 * in with read and then publish permissions, posts and reads scores, fetches the user's picture
 * URL, sends and reads app-request gifts, sends invites and shares unlocked images. SDK calls are
 * asynchronous, so each public method starts a request and a private callback parses
 * result.RawResult with JSONObject or JsonUtility. The callback then logs the result, stores it in
 * a field, or hands it to FirebaseHelper, Pop_UserScores or a delegate the caller supplied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

// ===================================
public class FacebookHelper : MonoBehaviour {
	public delegate void GetPendingGiftsDelegate (List<FBAPI_Gift> list);
	/// <summary>
	/// Set by GetPendingGifts and read by GetGiftsCallback. A second call made before the first
	/// reply arrives replaces it, so both replies go to the newer delegate.
	/// </summary>
	private GetPendingGiftsDelegate getPendingGiftsDelegate = null;

	public delegate void SendGiftCallback (bool success);
	/// <summary>
	/// Set by SendGift and invoked by GiftCallback. When it is null, the send outcome is dropped.
	/// </summary>
	private SendGiftCallback sendGiftCallback = null;

	static private FacebookHelper instance = null;
	static public string GetAppID () { return FacebookHelperDefines.appID; }

	// ===================================
	static public FacebookHelper Inst () {
		if (instance == null) {
			instance = FindObjectOfType<FacebookHelper> ();

			if (instance == null) {
				GameObject go = new GameObject ("FacebookHelper");
				instance = go.AddComponent<FacebookHelper> ();
			}
		}

		return instance;
	}

	// ===================================
	void Awake () {
		// Keeps the helper alive across scene loads, so pending SDK callbacks, the stored
		// delegates and the image URL survive a scene change.
		DontDestroyOnLoad (this.gameObject);
	}
	
	// ===================================
	private void Log(string s) {
		Debug.Log (s);
	}

	// ===================================
	public void PostScore (int score) {
		// Scores are posted only for a logged-in user; otherwise the call does nothing and no
		// callback fires.
		if (FB.IsLoggedIn == false)
			return;

		// The score travels in the query string, so a score of 1200 becomes
		// "/me/scores?score=1200".
		FB.API ("/me/scores?score=" + score, HttpMethod.POST, PostScoreCallback);
	}

	// ===================================
	private void PostScoreCallback (IResult result) {
		Debug.Log("PostScoreCallback: " + result.RawResult);
	}

	// ===================================
	public bool IsLoggedIn () {
		return (FB.IsLoggedIn);
	}

	// ===================================
	public void Login () {
		Debug.LogError ("--------zzzzzzzzzzzzzzz FACEBOOK LOGIN 1");
		// Only read permissions are requested here. The publish permission is asked for in a
		// second step, once this login succeeds.
		var permissions = new List<string> () { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions (permissions, LoginReadPermissionsCallback);
	}

	/// <summary>
	/// On a successful read login, this signs in to Firebase with the Facebook session and then
	/// starts the second, publish-permission login. A cancelled or failed login ends the chain
	/// here.
	/// </summary>
	private void LoginReadPermissionsCallback (ILoginResult result) {
		if (FB.IsLoggedIn) {
			Debug.Log ("LoginReadPermissionsCallback IsLoggedIn");
			AccessToken aToken = AccessToken.CurrentAccessToken;
			FirebaseHelper.AuthenticateOnFacebookLogin ();
			
			List<string> p = new List<string> ();
			p.Add("publish_actions");

			FB.LogInWithPublishPermissions (p, LoginPublishPermissionsCallback);
		} else {
			Log ("User cancelled login");
		}
	}

	/// <summary>
	/// Final step of the login chain: it logs the user id and each granted permission, or logs a
	/// cancellation.
	/// </summary>
	private void LoginPublishPermissionsCallback (ILoginResult result) {
		if (FB.IsLoggedIn) {
			AccessToken aToken = AccessToken.CurrentAccessToken;
			Log (aToken.UserId);

			foreach (string s in aToken.Permissions) {
				Log (s);
			}
		} else {
			Log ("User cancelled login");
		}
	}

	/// <summary>
	/// Remembered by LoadUserImage so that LoadImageCB can log which user the picture belongs to.
	/// </summary>
	string userImageID = string.Empty;
	public void LoadUserImage (string userID) {
		userImageID = userID;
		// Requests several profile fields, but the callback uses only picture.
		string s = "/" + userID + "?fields=id,name,picture,birthday,email,gender,hometown";
		FB.API (s, HttpMethod.GET, LoadImageCB);
	}

	string userImageURL = string.Empty;
	/// <summary>
	/// Pulls picture.data out of the reply and re-serialises it so JsonUtility can fill
	/// FBAPI_PictureData by field name. It then stores the url and notifies FirebaseHelper. A reply
	/// with no picture field leaves the previous URL unchanged.
	/// </summary>
	private void LoadImageCB (IResult result) {
		var info = JsonUtility.FromJson<FBAPI_MyInfo> (result.RawResult);

		JSONObject j = new JSONObject (result.RawResult);
		if (j["picture"] == null)
			return;

		string pictureJson = j["picture"]["data"].ToString ();
		FBAPI_PictureData pictureData = JsonUtility.FromJson<FBAPI_PictureData> (pictureJson);

		userImageURL = pictureData.url;

		Debug.Log (" XXXXXXXX Facebook image: " + userImageID + " " + userImageURL);

		FirebaseHelper.GetUserPhotoUrlString ();
	}

	/// <summary>
	/// Returns an empty string until a LoadImageCB succeeds; after that it holds the last fetched
	/// URL.
	/// </summary>
	public string GetFacebookUserImageURL () {
		return (userImageURL);
	}

	/// <summary>
	/// Both branches end in ActivateApp plus Firebase authentication. If the SDK is not yet
	/// initialised, that happens in InitFacebookCallback after Init completes; otherwise it happens
	/// immediately.
	/// </summary>
	public void InitFacebook () {
		if (FB.IsInitialized == false) {
			FB.Init (InitFacebookCallback, OnHideUnity);
		} else {
			FB.ActivateApp ();

			FirebaseHelper.AuthenticateOnFacebookLogin ();
		}
	}

	/// <summary>
	/// Runs once FB.Init finishes. If the SDK still reports not initialised, nothing further
	/// happens and Firebase is not authenticated.
	/// </summary>
	private void InitFacebookCallback () {
		if (FB.IsInitialized) {
			FB.ActivateApp ();

			FirebaseHelper.AuthenticateOnFacebookLogin ();
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// The SDK calls this when its own UI covers or uncovers the game. A time scale of 0 pauses the
	/// game while it is hidden, and 1 resumes it.
	/// </summary>
	private void OnHideUnity (bool isGameShown) {
		if (!isGameShown) { Time.timeScale = 0; } else { Time.timeScale = 1; }
	}

	/// <summary>
	/// Reads the current access token, so callers should use it only while a session is logged in.
	/// </summary>
	public bool IsCurrentUserID (string s) {
		AccessToken aToken = AccessToken.CurrentAccessToken;
		return (aToken.UserId == s);
	}

	// ===================================
	public void LoadFriendScores () {
		// Like PostScore, this is skipped silently when no user is logged in.
		if (FB.IsLoggedIn == false)
			return;

		string query = "/" + FacebookHelperDefines.appID + "/scores";
		FB.API (query, HttpMethod.GET, GetScoresCallback);
	}

	// ===================================
	private void GetScoresCallback (IResult result) {
		JSONObject j = new JSONObject (result.RawResult);
		if (j["data"] == null)
			return;
		string s = j["data"].ToString ();
		int count = j["data"].Count;

		for (int i = 0; i < count; ++i) {
			JSONObject jj = j["data"][i];
			FBAPI_HighScore hs = new FBAPI_HighScore ();
			jj.GetField (out hs.score, "score", 0);

			JSONObject user = jj["user"];
			user.GetField (out hs.userName, "name", string.Empty);
			user.GetField (out hs.userID, "id", string.Empty);

			Pop_UserScores.Inst().AddScore (hs);
		}
	}

	// ===================================
	public void InviteFriends () {
		// The app link comes from FacebookHelperDefines, while the preview image URL is fixed
		// here.
		Uri appLinkUrl 	= new Uri (FacebookHelperDefines.inviteFriendsAppLink);
		Uri previewImage = new Uri("http://www.bingo-studio.example/app_icons/icon_bingo_fb.jpg");

		FB.Mobile.AppInvite (appLinkUrl, previewImage, InviteFriendsCB);
	}

	// ===================================
	void InviteFriendsCB (IAppInviteResult result) {
		Log ("InviteFriendsCB " + result.RawResult);
	}

	// ===================================
	public void GetPendingGifts (GetPendingGiftsDelegate _getPendingGiftsDelegate = null) {
		getPendingGiftsDelegate = _getPendingGiftsDelegate;

		if ((FB.IsInitialized == false) || (FB.IsLoggedIn == false)) {
			Debug.Log ("GetPendingGifts not logged in");

			if (getPendingGiftsDelegate != null) {
				getPendingGiftsDelegate (new List<FBAPI_Gift>());
			}
			return;
		}

		// Requests the id, from and object fields that GetGiftsCallback reads, plus action_type.
		FB.API ("/me/apprequests?fields=id,from,object,action_type", HttpMethod.GET, GetGiftsCallback);
	}

	// ===================================
	public void DeleteGift (FBAPI_Gift gift) {
		// The deletion is sent as a method=delete query parameter on a GET of the request id, and
		// the reply is only logged.
		string s = "/" + gift.id + "?method=delete";
		FB.API (s, HttpMethod.GET, DeleteGiftCallback);
	}

	// ===================================
	void DeleteGiftCallback (IGraphResult result) {
		Debug.Log ("DeleteGiftCallback " + result.RawResult);
	}

	// ===================================
	void GetGiftsCallback (IGraphResult result) {
		JSONObject j = new JSONObject (result.RawResult);
		if (j["data"] == null) {
			// the request failed: no gifts to show
			if (getPendingGiftsDelegate != null) {
				getPendingGiftsDelegate (new List<FBAPI_Gift>());
			}
			return;
		}
		string s = j["data"].ToString ();
		int count = j["data"].Count;

		List<FBAPI_Gift> lFinal = new List<FBAPI_Gift> ();

		for (int i = 0; i < count; ++i) {
			JSONObject jj = j["data"][i];
			JSONObject jFrom = jj["from"];
			JSONObject jObject = jj["object"];

			FBAPI_Gift gift = new FBAPI_Gift ();
			jj.GetField (out gift.id, "id", string.Empty);
			jFrom.GetField (out gift.fromID, "id", string.Empty);			
			jFrom.GetField (out gift.fromName, "name", string.Empty);

			if (jObject != null) {
				jObject.GetField (out gift.objectCreatedTime, "created_time", string.Empty);
				jObject.GetField (out gift.objectID, "id", string.Empty);
				jObject.GetField (out gift.objectTitle, "title", string.Empty);
				jObject.GetField (out gift.objectType, "type", string.Empty);
			}
			lFinal.Add (gift);
		}

		if (getPendingGiftsDelegate != null) {
			getPendingGiftsDelegate (lFinal);
		}
	}

	// ===================================
	public int GetNumPendingGifts (GetPendingGiftsDelegate _getPendingGiftsDelegate = null) {
		if (FB.IsLoggedIn == false)
			return (0);

		if (FB.IsInitialized == false)
			return (0);

		// Call the actual get
		GetPendingGifts (_getPendingGiftsDelegate);

		// For now we don't know
		return (0);
	}

	// ===================================
	public void SendGift (SendGiftCallback _cb = null) {
		// Opens the SDK app-request dialog carrying the gift object id from FacebookHelperDefines,
		// and routes the outcome through GiftCallback.
		sendGiftCallback = _cb;
		FB.AppRequest ("Send A Gift", OGActionType.None, FacebookHelperDefines.giftID, null, null, "MyTitle", GiftCallback);
	}

	// ===================================
	private void GiftCallback (IAppRequestResult result) {
		JSONObject j = new JSONObject (result.RawResult);

		bool cancelled = false;
		string request = string.Empty;
		j.GetField (out cancelled, "cancelled", false);
		j.GetField (out request, "request", string.Empty);

		bool success = true;
		if (cancelled == true)
			success = false;
		if (request == null || request == string.Empty)
			success = false;
		
		if (sendGiftCallback != null) {
			sendGiftCallback (success);
		}
	}

	// ===================================
	public void FeedShare_UnlockedImage (int zoneIndex, int imageIndex) {
		string baseDomain = "https://rainbow-bingo-adventure.example/";
		string subFolder = "LinkShares";
		string fullBase = baseDomain + subFolder;
		string shareFilename = fullBase + "/PictureLinkShare" + zoneIndex.ToString () + "_" + imageIndex.ToString () + ".html";

		Debug.Log ("FeedShare_UnlockedImage: " + shareFilename);

		string s = zoneIndex.ToString () + "_" + imageIndex.ToString ();
		TNAnalytics.LogEvent ("Facebook", "ShareImage", s);

		FB.FeedShare (string.Empty, new Uri(shareFilename), string.Empty, string.Empty, string.Empty, null, string.Empty, FeedShare_UnlockedImageCallback);
	}

	// ===================================
	private void FeedShare_UnlockedImageCallback (IShareResult result) {
		Debug.Log (result.RawResult);
	}

	// ===================================
	public void Test () {
		string s = "{\"data\":[{\"id\":\"188025508379125_10000000000000004\",\"from\":{\"name\":\"Ann Example\",\"id\":\"10000000000000001\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1020640384703876_10000000000000004\",\"from\":{\"name\":\"Ben Example\",\"id\":\"10000000000000002\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"401429243574670_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1856887467670075_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"2219033171655729_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1930632753818663_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"458052671193290_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"275527996231284_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-04-05T13:23:35+0000\",\"title\":\"https://external.flhr3-2.fna.fbcdn.net/safe_image.php?d=AQBKG8iOHh8xqYh-&w=600&h=314&url=http%3A%2F%2Fwww.bingo-studio.example%2Fapp_icons%2Ficon_bingo_fb.jpg&cfs=1&upscale=1&_nc_hash=AQBd1T5yvpiVdclr\",\"type\":\"website\",\"id\":\"1297398053629882\"},\"action_type\":\"invite\"},{\"id\":\"407769759584492_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"}},{\"id\":\"1872413766339533_10000000000000004\",\"from\":{\"name\":\"Carl Example\",\"id\":\"10000000000000003\"},\"object\":{\"created_time\":\"2017-03-28T15:25:34+0000\",\"title\":\"https://external.flhr3-1.fna.fbcdn.net/safe_image.php?d=AQCrmTasHEaFVTez&w=600&h=314&url=http%3A%2F%2Fi.imgur.com%2FzkYlB.jpg&cfs=1&upscale=1&_nc_hash=AQB_ZifrgswENPCX\",\"type\":\"website\",\"id\":\"287952408284193\"},\"action_type\":\"invite\"}],\"paging\":{\"cursors\":{\"before\":\"MTg4MDI1NTA4Mzc5MTI1OjYwMzM2NzYwMwZDZD\",\"after\":\"MTg3MjQxMzc2NjMzOTUzMzo2MDMzNjc2MDMZD\"}}}";
		JSONObject j = new JSONObject (s);

		string s2 = j["data"].ToString ();
		int count = j["data"].Count;

		List<FBAPI_Gift> lFinal = new List<FBAPI_Gift> ();

		for (int i = 0; i < count; ++i) {
			JSONObject jj = j["data"][i];
			JSONObject jFrom = jj["from"];
			JSONObject jObject = jj["object"];

			FBAPI_Gift gift = new FBAPI_Gift ();
			jj.GetField (out gift.id, "id", string.Empty);
			jFrom.GetField (out gift.fromID, "id", string.Empty);			
			jFrom.GetField (out gift.fromName, "name", string.Empty);
			if (jObject != null) {
				jObject.GetField (out gift.objectCreatedTime, "created_time", string.Empty);
				jObject.GetField (out gift.objectID, "id", string.Empty);
				jObject.GetField (out gift.objectTitle, "title", string.Empty);
				jObject.GetField (out gift.objectType, "type", string.Empty);
			}

			lFinal.Add (gift);
		}
	}
}

// ===================================
[System.Serializable]
public class FBAPI_Gift {
	/// <summary>
	/// The app-request id from the reply; DeleteGift builds its delete path from it.
	/// </summary>
	public string id;
	public string fromName;
	public string fromID;
	public string objectCreatedTime;
	public string objectTitle;
	public string objectType;
	public string objectID;

	// ===================================
	public override string ToString () {
		// Produces two lines: the id and sender first, then the object's created time, title, type
		// and id separated by spaces. Null fields print as empty text.
		string s = id + " : From " + fromName + " / " + fromID;
		s += "\n";

		s += objectCreatedTime + "   ";
		s += objectTitle + "   ";
		s += objectType + "   ";
		s += objectID + "   ";

		return (s);
	}
}

// ===================================
[System.Serializable]
public class FBAPI_MyInfo {
	/// <summary>
	/// Meant to be filled by JsonUtility from the profile reply, which matches fields by name, so
	/// each name must equal its Graph field.
	/// </summary>
	public string id;
	public string name;
	public string birthday;
	public string email;
	public string gender;
	public string hometown;
}

// ===================================
[System.Serializable]
public class FBAPI_HighScore {
	/// <summary>
	/// Filled by GetScoresCallback: score from the score field, and userName and userID from
	/// user.name and user.id.
	/// </summary>
	public int score;

	public string userName;
	public string userID;
}

/// <summary>
/// Mirrors picture.data so JsonUtility can fill url, which LoadImageCB stores.
/// </summary>
[System.Serializable]
public class FBAPI_PictureData {
	public bool is_silhouette;
	public string url;
}

public class FacebookHelperDefines {
	/// <summary>
	/// Used in the app scores query of LoadFriendScores and returned by GetAppID.
	/// </summary>
	public const string appID = "YOUR_FACEBOOK_APP_ID";
	/// <summary>
	/// Object id sent with every gift request in SendGift.
	/// </summary>
	public const string giftID = "YOUR_GIFT_OBJECT_ID";
	public const string facebookLikeURL = "https://www.facebook.com/examplebingo/";
	public const string pictureLinkShareBase = "http://www.bingo-studio.example/RainbowBingoAdventure/PictureLinkShares";

	/// <summary>
	/// App link passed to the invite dialog by InviteFriends.
	/// </summary>
	public const string inviteFriendsAppLink = "https://fb.me/YOUR_APP_LINK_ID";
}
