/*
 * Provides static helpers over Firebase Auth, Realtime Database and Remote Config.
 * InitAuthListener subscribes to auth state changes. When a new non-null user appears,
 * OnFinishedAuthentication registers listeners on the NewsFeed and AppVersionControl nodes,
 * enables cloud saves and loads the cloud save through GameVars. SignOut removes those listeners
 * before the sign-out. Save data is read and written as raw JSON under SaveStates/<user id>, news
 * items and user-id records are pushed under generated keys, and Remote Config is set up on the
 * first value request. Entry points that need a user check IsLoggedIn first and return early or
 * return empty values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//email & database firebase
using Firebase.Auth;
using Firebase.Database;
using Firebase.Unity.Editor;

using System.Threading.Tasks;

using Facebook.Unity;


public class FirebaseHelper
{
	/// <summary>
	/// Set by InitAuthListener and read by AuthStateChanged, so the listener must be installed
	/// before any auth event is handled.
	/// </summary>
	private static FirebaseAuth currentAuth;

	/// <summary>
	/// Last user seen by AuthStateChanged; compared by reference with the live CurrentUser to
	/// detect sign-in and sign-out.
	/// </summary>
	private static FirebaseUser currentUser;

	private static Dictionary<string, object> remoteConfigResults;

	/// <summary>
	/// Set by InitRemoteConfig, so GetRemoteConfigValue triggers setup only while it is false.
	/// </summary>
	private static bool remoteConfigIsSetUp;


	public delegate void GetSaveGameJsonResult(string json);

	/// <summary>
	/// Calls fail(null) when no user is signed in, when there is no root reference, or when the
	/// read faults or is canceled. On success it passes the snapshot's raw JSON to result. The
	/// continuation runs on the caller's synchronization context, so both callbacks may touch Unity
	/// objects.
	/// </summary>
	public static void LoadSaveGameJson(GetSaveGameJsonResult result, GetSaveGameJsonResult fail)
	{
		Debug.LogError("LoadSaveGameJson " + UnityEngine.StackTraceUtility.ExtractStackTrace());
		if (IsLoggedIn() == false)
		{
			Debug.LogError("LoadSaveGameJson Not Logged In");
			fail(null);
			return;
		}

		// Repeated before each database access in this class so editor runs reach the project
		// database.
		FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://your-project-id.firebaseio.example");


		var dbRef = FirebaseDatabase.DefaultInstance.RootReference;

		if (dbRef == null)
		{
			Debug.LogError("LoadSaveGameJson No DB Reference");
			fail(null);
			return;
		}


		FirebaseDatabase.DefaultInstance
			.RootReference.Child("SaveStates")
			.Child(GetUserID())
			.GetValueAsync().ContinueWith(task =>
				{
					if (task.IsFaulted)
					{
						Debug.Log("LOADED CLOUD SAVE ERROR");
					fail(null);
					}
					else if (task.IsCompleted)
					{
						Firebase.Database.DataSnapshot snapshot = task.Result;

						var saveStatejson = snapshot.GetRawJsonValue();

						Debug.Log("LOADED CLOUD SAVE GAME json");

					result(saveStatejson);
				}
					else{
					fail(null);
				}
				}, TaskScheduler.FromCurrentSynchronizationContext());


	}

	/// <summary>
	/// Replaces the whole SaveStates/&lt;user id&gt; node with the given JSON. The continuation has
	/// no scheduler argument and only writes to the log.
	/// </summary>
	public static void SaveSaveGameJson(string json)
	{
		if (IsLoggedIn() == false)
		{
			Debug.LogError("SaveSaveGameJson FAILED. Not Logged IN");
			return;
		}
		FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://your-project-id.firebaseio.example");


		var dbRef = FirebaseDatabase.DefaultInstance.RootReference;
		dbRef.Child("SaveStates").Child(GetUserID()).SetRawJsonValueAsync(json).ContinueWith(task =>
			{
				if (task.IsFaulted || task.IsCanceled)
				{
					Debug.LogError("SaveSaveGameJson FAILED " + task.Exception);
				}
				else
				{
					Debug.Log("SaveSaveGameJson Sent");
				}
			});

	}

	/// <summary>
	/// On a database error it logs and stops; otherwise it ignores the snapshot contents and has
	/// GameVars reload the cloud save.
	/// </summary>
	static void HandleSaveStateChanged(object sender, Firebase.Database.ValueChangedEventArgs args)
	{
		Debug.LogError("HandleSaveStateChanged 1");
		if (args.DatabaseError != null)
		{
			Debug.LogError(args.DatabaseError.Message);
			return;
		}

		Firebase.Database.DataSnapshot snapshot = args.Snapshot;

		GameVars.LoadCloud();
		Debug.Log("Loaded SAVEGAME on change");



	}

	/// <summary>
	/// Only the auth instance is null-checked, so callers must make sure a user is signed in first.
	/// </summary>
	public static void SetUserIDToSaveGameState()
	{
		var auth = FirebaseAuth.DefaultInstance;

		if (auth != null)
		{
			GameVars.bingo.saveState.userID = auth.CurrentUser.UserId;
			GameVars.bingo.saveState.userName = auth.CurrentUser.DisplayName;
		}

	}

	/// <summary>
	/// The direct call runs the same check right away, so a user who is already signed in is
	/// handled without waiting for an event.
	/// </summary>
	public static void InitAuthListener()
	{
		currentAuth = FirebaseAuth.DefaultInstance;
		currentAuth.StateChanged += AuthStateChanged;
		AuthStateChanged(null, null);
	}
	/// <summary>
	/// A changed, non-null user counts as a sign-in and runs OnFinishedAuthentication; a change to
	/// null only logs the sign-out. The cache is updated first, so a repeated event for the same
	/// user only logs. Examples: null to A gives signedIn true; A to null gives false and logs A; A
	/// to A skips everything. Inside this branch the first half of signedIn is already true.
	/// </summary>
	private static void AuthStateChanged(object sender, System.EventArgs eventArgs)
	{


		if (currentAuth.CurrentUser != currentUser)
		{
			bool signedIn = currentUser != currentAuth.CurrentUser && currentAuth.CurrentUser != null;
			if (!signedIn && currentUser != null)
			{
				Debug.Log("AuthStateChanged: Signed out " + currentUser.UserId);
			}
			currentUser = currentAuth.CurrentUser;

			if (signedIn)
			{
				Debug.Log("AuthStateChanged: Signed in " + currentUser.UserId);
				OnFinishedAuthentication();
			}
			else
			{
				Debug.Log("AuthStateChanged: 2" );
			}
		}
		else
		{
			Debug.Log("AuthStateChanged: CurrentUser Not Changed");
		}

	}


	/// <summary>
	/// Prefers a non-empty Facebook image URL while the Facebook SDK reports a login, then the
	/// Firebase photo URL, else returns an empty string.
	/// </summary>
	public static string GetUserPhotoUrlString()
	{
		if (IsLoggedIn() == false)
		{
			return string.Empty;
		}

		var auth = FirebaseAuth.DefaultInstance;

		if(FB.IsLoggedIn == true)
		{
			var fbURL = FacebookHelper.Inst().GetFacebookUserImageURL();

			if(fbURL != null && fbURL != string.Empty)
			{
				return fbURL;
			}
		}

		if(auth.CurrentUser == null)
		{
			return string.Empty;
		}
		if(auth.CurrentUser.PhotoUrl == null)
		{
			return string.Empty;
		}
		return auth.CurrentUser.PhotoUrl.AbsoluteUri;
	}

	public static string GetUserEmail()
	{
		if (IsLoggedIn() == false)
		{
			return string.Empty;
		}

		var auth = FirebaseAuth.DefaultInstance;

		return auth.CurrentUser.Email;
	}

	/// <summary>
	/// Reads the verified flag held on the current user object; it is not reloaded from the server
	/// here.
	/// </summary>
	public static bool GetUserEmailIsVerified()
	{
		if (IsLoggedIn() == false)
		{
			return false;
		}

		var auth = FirebaseAuth.DefaultInstance;

		return auth.CurrentUser.IsEmailVerified;
	}

	public static string GetUserID()
	{
		if (IsLoggedIn() == false)
		{
			return string.Empty;
		}

		var auth = FirebaseAuth.DefaultInstance;

		return auth.CurrentUser.UserId;
	}

	public static string GetUserName(bool sanitized = false)
	{
		if (IsLoggedIn() == false)
		{
			return string.Empty;
		}

		var auth = FirebaseAuth.DefaultInstance;

		var userName = auth.CurrentUser.DisplayName;

		if(sanitized == true)
		{
			userName = GameVars.SanitizeString(userName);
		}

		return userName;
	}


	/// <summary>
	/// Signed in means the default auth instance has a current user; verification is not
	/// considered.
	/// </summary>
	public static bool IsLoggedIn()
	{
		var auth = FirebaseAuth.DefaultInstance;
		if(auth == null)
		{
			return false;
		}

		if (auth.CurrentUser == null)
		{
			return false;
		}

		return true;

	}


	//finished authentication 
	public static void OnFinishedAuthentication()
	{
		if (IsLoggedIn() == false)
		{
			Debug.LogError("OnFinishedAuthentication ERROR - not logged in");
			return;
		}
		FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://your-project-id.firebaseio.example");

		// Listeners are added on each sign-in that reaches this point; SignOut removes them before
		// ending the session.
		AddHandlers();


		Debug.Log("OnFinishedAuthentication Success " + GameVars.bingo.saveState.userID + " " + GameVars.bingo.saveState.userName);

		// Cloud saving is enabled only once a user is authenticated, then the cloud save is
		// loaded.
		FirebaseSplashscreenInit.canDoCloudSave = true;

		GameVars.LoadCloud();

	}

	#region handlers
	/// <summary>
	/// NewsFeed uses ChildAdded, so each existing item arrives once on subscription and each new
	/// push arrives afterwards. AppVersionControl uses ValueChanged and delivers the whole node on
	/// subscription and on every change.
	/// </summary>
	public static void AddHandlers()
	{
		Debug.Log("Adding handlers");
		FirebaseDatabase.DefaultInstance
			.RootReference.Child("NewsFeed")
			.ChildAdded += HandleNewsFeedChildAdded;

		FirebaseDatabase.DefaultInstance
			.RootReference.Child("AppVersionControl").ValueChanged += HandleVersionControlChanged;
	}
	public static void RemoveHandlers()
	{
		Debug.Log("Removing handlers");
		FirebaseDatabase.DefaultInstance
						.RootReference.Child("AppVersionControl").ValueChanged -= HandleVersionControlChanged;

		FirebaseDatabase.DefaultInstance
			.RootReference.Child("NewsFeed")
			.ChildAdded -= HandleNewsFeedChildAdded;
	}
	#endregion


	/// <summary>
	/// Listeners go first, while a user is still signed in. The auth sign-out then raises
	/// StateChanged, which AuthStateChanged logs as a sign-out.
	/// </summary>
	public static void SignOut()
	{
		if (IsLoggedIn() == false)
		{
			return;
		}

		Debug.Log("firebase signing out");
		RemoveHandlers();
		var auth = FirebaseAuth.DefaultInstance;
		auth.SignOut();
		return;

	}

	/// <summary>
	/// Acts only when the Facebook SDK is initialised and logged in. It exchanges the current
	/// access token for a Firebase credential. The continuation only logs, so a successful sign-in
	/// is picked up through AuthStateChanged.
	/// </summary>
	public static void AuthenticateOnFacebookLogin()
	{
		var auth = FirebaseAuth.DefaultInstance;

		if (FB.IsInitialized && FB.IsLoggedIn)
		{

			var accessToken = AccessToken.CurrentAccessToken.TokenString;

			var fbToken = AccessToken.CurrentAccessToken;

			FacebookHelper.Inst().LoadUserImage(fbToken.UserId);

			Credential credential = FacebookAuthProvider.GetCredential(accessToken);
			auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
				{
					if (task.IsCanceled)
					{
						Debug.Log(" AuthenticateOnFacebookLogin Cancelled");

					}

					else if (task.IsFaulted)
					{
						Debug.Log("FirebaseAutoAuth faulted " + task.ToString());
					}
					else if (task.IsCompleted)
					{
						Debug.Log("AuthenticateOnFacebookLogin completed " + task.ToString());
						Firebase.Auth.FirebaseUser newUser = task.Result;
					}
					else
					{
						Debug.Log("AuthenticateOnFacebookLogin Else " + task.Exception.ToString());
					}
				});
		}

	}
	/// <summary>
	/// Push generates the key locally; the key is then stored both as the child name and inside the
	/// record, beside the user id, GameVars.messageToken and the user name. The write result is not
	/// observed.
	/// </summary>
	public static void SendUserIDHelper()
	{
		if (IsLoggedIn() == false)
		{
			return;
		}
		FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://your-project-id.firebaseio.example");


		var dbRef = FirebaseDatabase.DefaultInstance.RootReference;

		var refUserIDHelper = FirebaseDatabase.DefaultInstance.RootReference.Child("UserIDHelper");

		string key = refUserIDHelper.Push().Key;

		var uidHelper = new FirebaseUserIDHelperItem(key, GetUserID(), GameVars.messageToken, GetUserName());

		string json = JsonUtility.ToJson(uidHelper);

		refUserIDHelper.Child(key).SetRawJsonValueAsync(json);
	}

	/// <summary>
	/// Once handlers are added, this client also receives its own item back through
	/// HandleNewsFeedChildAdded.
	/// </summary>
	public static void SendNewsFeedItem(string text)
	{
		Debug.Log("SendNewsFeedItem " + text);
		if (IsLoggedIn() == false)
		{
			return;
		}

		FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://your-project-id.firebaseio.example");


		var dbRef = FirebaseDatabase.DefaultInstance.RootReference;

		var refNewsFeed = FirebaseDatabase.DefaultInstance.RootReference.Child("NewsFeed");

		string key = refNewsFeed.Push().Key;

		var newsFeedItem = new NewsFeedItem(key, GetUserID(), text, GetUserName());

		string json = JsonUtility.ToJson(newsFeedItem);

		refNewsFeed.Child(key).SetRawJsonValueAsync(json);

	}

	/// <summary>
	/// Turns one added child into a NewsFeedItem and hands it to the bingo game.
	/// </summary>
	static void HandleNewsFeedChildAdded(object sender, Firebase.Database.ChildChangedEventArgs args)
	{
		if (args.DatabaseError != null)
		{
			Debug.LogError(args.DatabaseError.Message);
			return;
		}

		Firebase.Database.DataSnapshot snapshot = args.Snapshot;

		var item = JsonUtility.FromJson<NewsFeedItem>(snapshot.GetRawJsonValue());
		GameVars.bingo.AddNewsFeedItem(item);
	}
	/// <summary>
	/// Walks every child of a whole-feed snapshot, so each call adds all items again, including
	/// ones already added.
	/// </summary>
	static void HandleNewsFeedChanged(object sender, Firebase.Database.ValueChangedEventArgs args)
	{
		if (args.DatabaseError != null)
		{
			Debug.LogError(args.DatabaseError.Message);
			return;
		}

		Firebase.Database.DataSnapshot snapshot = args.Snapshot;

		foreach (Firebase.Database.DataSnapshot item in snapshot.Children)
		{
			var rawJson = item.GetRawJsonValue();
			var newsFeedItem = JsonUtility.FromJson<NewsFeedItem>(rawJson);
			GameVars.bingo.AddNewsFeedItem(newsFeedItem);
		}

		Debug.Log("News Feed Changed " + snapshot.GetRawJsonValue());
	}


	/// <summary>
	/// Right after a first-time setup the fetch has not finished, so the value comes from the
	/// defaults or from earlier activated data.
	/// </summary>
	public static Firebase.RemoteConfig.ConfigValue GetRemoteConfigValue(string id)
	{
		if(remoteConfigIsSetUp == false)
		{
			InitRemoteConfig();
		}

		return Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(id);
	}


	public static void InitRemoteConfig()
	{
		System.Threading.Tasks.Task fetchTask;

		Firebase.RemoteConfig.ConfigSettings remoteConfigSettings;
		remoteConfigSettings = new Firebase.RemoteConfig.ConfigSettings();

		// Non-final builds use developer mode and a zero cache age, so every fetch asks the
		// server; final builds use the library's default cache duration.
		if(SKUHelper.IsFinal() == false)
		{
			remoteConfigSettings.IsDeveloperMode = true;
		}


		Firebase.RemoteConfig.FirebaseRemoteConfig.Settings = remoteConfigSettings;

		remoteConfigResults = new Dictionary<string, object>();


		// Game code fills the defaults dictionary here before it is passed to SetDefaults.
		FirebaseHelperDefines.Game_InitRemmoteConfig(ref remoteConfigResults);

		// The flag is set before the fetch starts, so a failed fetch is not retried by later
		// GetRemoteConfigValue calls.
		remoteConfigIsSetUp = true;


		Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(remoteConfigResults);

		if (SKUHelper.IsFinal() == false)
		{
			fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
		}
		else {
			fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync();
		}



		fetchTask.ContinueWith(FetchComplete);
	}

	/// <summary>
	/// Fetched values only take effect after ActivateFetched. Canceled or faulted fetches are just
	/// logged, which leaves the defaults in place.
	/// </summary>
	static void FetchComplete(Task fetchTask)
	{
		if (fetchTask.IsCanceled)
		{
			Debug.Log("Remote Config Fetch canceled.");
		}
		else if (fetchTask.IsFaulted)
		{
			Debug.Log("Remote Config Fetch encountered an error.");
		}
		else if (fetchTask.IsCompleted)
		{
			var activated = Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();

		}
	}


	static void HandleVersionControlChanged(object sender, Firebase.Database.ValueChangedEventArgs args)
	{
		if (args.DatabaseError != null)
		{
			Debug.LogError("HandleVersionControlChanged ERROR " + args.DatabaseError.Message);
			return;
		}

		Firebase.Database.DataSnapshot snapshot = args.Snapshot;

		// Clones the parsed record into GameVars only when it parses to an object whose version is
		// not the empty string. Otherwise the previous server record is kept, and the children
		// below are only logged.
		var item = JsonUtility.FromJson<AppVersionControlJson>(snapshot.GetRawJsonValue());

		if(item != null && item.version != string.Empty)
		{
			GameVars.serverAppVersionControlItem = item.Clone();
		}

		foreach (Firebase.Database.DataSnapshot child in snapshot.Children)
		{
			var rawJson = child.GetRawJsonValue();
			Debug.Log("child " + rawJson);
		}

		Debug.Log("Version Control Changed " + snapshot.GetRawJsonValue());
	}
}
