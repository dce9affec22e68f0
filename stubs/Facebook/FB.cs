// Stand-in for Facebook.Unity (a sign-in service): login signs in a local user kept under persistentDataPath; Graph calls answer as for a user with no friends, requests or gifts; dialogs answer cancelled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	// None: SendGift asks for an app request of no action type
	public enum OGActionType
	{
		None,
		SEND,
		ASKFOR,
		TURN
	}

	public interface IResult
	{
		string RawResult { get; }
	}

	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }
	public interface IAppInviteResult : IResult { }

	class Result : IGraphResult, ILoginResult, IAppRequestResult, IShareResult, IAppInviteResult
	{
		public string RawResult { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; set; }
		public string TokenString { get; set; }
		public List<string> Permissions { get; set; }
	}

	public static class FB
	{
		// the one person who uses Facebook on this device
		internal const string LocalUserId = "100000000000001";
		internal const string LocalUserName = "Local Player";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		static string TokenFile
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook_token.json"); }
		}

		// the SDK answers later, on the main thread
		static void Answer<T>(FacebookDelegate<T> callback, string rawResult) where T : IResult
		{
			if (callback == null)
			{
				return;
			}
			T result = (T)(IResult)new Result { RawResult = rawResult };
			Action action = () =>
			{
				try
				{
					callback(result);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			};
			if (TaskScheduler.Current == TaskScheduler.Default)
			{
				action();
				return;
			}
			Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
		}

		// the token of the last login on this device is kept, as the SDK does
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			AccessToken.CurrentAccessToken = File.Exists(TokenFile) ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(TokenFile)) : null;
			Answer<IResult>(result => onInitComplete?.Invoke(), "{}");
		}

		public static void ActivateApp()
		{
		}

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken token = AccessToken.CurrentAccessToken;
			if (token == null)
			{
				token = new AccessToken { UserId = LocalUserId, TokenString = "EAA" + Guid.NewGuid().ToString("N"), Permissions = new List<string>() };
			}
			token.Permissions = token.Permissions.Union(permissions ?? new string[0]).ToList();
			AccessToken.CurrentAccessToken = token;
			Directory.CreateDirectory(Path.GetDirectoryName(TokenFile));
			File.WriteAllText(TokenFile, JsonConvert.SerializeObject(token));

			Answer(callback, JsonConvert.SerializeObject(new Dictionary<string, object> {
				{ "user_id", token.UserId }, { "access_token", token.TokenString }, { "granted_permissions", token.Permissions } }));
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			if (File.Exists(TokenFile))
			{
				File.Delete(TokenFile);
			}
		}

		// Graph: edges (scores, apprequests, friends...) are empty lists, the local user's node is their profile, writes and deletes succeed
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			string[] parts = query.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string answer;
			if (IsLoggedIn == false)
			{
				answer = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";
			}
			else if (method != HttpMethod.GET || query.Contains("method=delete"))
			{
				answer = "{\"success\":true}";
			}
			else if (parts.Length > 1)
			{
				answer = "{\"data\":[]}";
			}
			else if (parts.Length == 1 && (parts[0] == "me" || parts[0] == LocalUserId))
			{
				answer = "{\"id\":\"" + LocalUserId + "\",\"name\":\"" + LocalUserName + "\",\"picture\":{\"data\":{\"is_silhouette\":true,\"url\":\"\"}}}";
			}
			else
			{
				answer = "{\"error\":{\"message\":\"Unsupported get request.\",\"type\":\"GraphMethodException\",\"code\":100}}";
			}
			Answer(callback, answer);
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, "{\"cancelled\":true}");
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Answer(callback, "{\"cancelled\":true}");
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null)
		{
			Answer(callback, "{\"cancelled\":true}");
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Answer(callback, "{\"cancelled\":true}");
			}
		}
	}
}
