// Stand-in for Facebook.Unity (a sign-in service) and a small Facebook server: login signs in the person named by BINGO_FACEBOOK_USER,
// their token kept under persistentDataPath; the server, in facebook.json there, keeps the people who have logged in (each a friend
// of the others), the app requests sent to each and the shared posts. Other Graph edges (scores...) are empty lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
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

	class Person
	{
		public string id;
		public string name;
	}

	// one recipient's copy of an app request, as the Graph lists it; its id is the request's and the recipient's
	[JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
	class Request
	{
		public string id;
		public Person from;
		public Person to;
		public string action_type;
		public Dictionary<string, string> @object;
	}

	class Post
	{
		public string id;
		public Person from;
		public string link;
	}

	// the server's data, all in one file
	class Server
	{
		public long LastId;
		public Dictionary<string, string> People = new Dictionary<string, string>();
		public List<Request> Requests = new List<Request>();
		public List<Post> Posts = new List<Post>();

		static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "facebook.json"); }
		}

		public static Server Load()
		{
			return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Server>(File.ReadAllText(FilePath)) : new Server();
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
		}

		public string NewId()
		{
			return (++LastId).ToString();
		}
	}

	public static class FB
	{
		// the person who uses Facebook on this device; the same name is always the same id
		internal static string LocalUserName
		{
			get { return HostSettings.FacebookUser; }
		}

		internal static string LocalUserId
		{
			get { return (100000000000000UL + BitConverter.ToUInt64(SHA256.HashData(Encoding.UTF8.GetBytes(LocalUserName)), 0) % 900000000000000UL).ToString(); }
		}

		static Person Me
		{
			get { return new Person { id = LocalUserId, name = LocalUserName }; }
		}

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

		// the token of the last login on this device is kept, as the SDK does; another person logs in anew
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			AccessToken token = File.Exists(TokenFile) ? JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(TokenFile)) : null;
			AccessToken.CurrentAccessToken = token != null && token.UserId == LocalUserId ? token : null;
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
			Server server = Server.Load();
			server.People[token.UserId] = LocalUserName;
			server.Save();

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

		// Graph: the app requests sent to the person logged in, and deleting one of them; a person's node is their profile;
		// other edges (scores, friends...) are empty lists, other writes succeed
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			string[] parts = query.Split('?')[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			Server server = Server.Load();
			string id = parts.Length > 0 && parts[0] == "me" ? LocalUserId : parts.FirstOrDefault();
			string answer;
			if (IsLoggedIn == false)
			{
				answer = "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";
			}
			else if (query.Contains("method=delete"))
			{
				server.Requests.RemoveAll(request => request.id == id && request.to.id == LocalUserId);
				server.Save();
				answer = "{\"success\":true}";
			}
			else if (method != HttpMethod.GET)
			{
				answer = "{\"success\":true}";
			}
			else if (parts.Length == 2 && parts[1] == "apprequests")
			{
				answer = JsonConvert.SerializeObject(new { data = server.Requests.Where(request => request.to.id == id) });
			}
			else if (parts.Length > 1)
			{
				answer = "{\"data\":[]}";
			}
			else if (parts.Length == 1 && server.People.ContainsKey(id))
			{
				answer = JsonConvert.SerializeObject(new { id = id, name = server.People[id], picture = new { data = new { is_silhouette = true, url = "" } } });
			}
			else
			{
				answer = "{\"error\":{\"message\":\"Unsupported get request.\",\"type\":\"GraphMethodException\",\"code\":100}}";
			}
			Answer(callback, answer);
		}

		// the dialog sends to the ids given, or else to all the sender's friends; left with no one to send to, it is cancelled
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Server server = Server.Load();
			List<string> recipients = IsLoggedIn ? (to ?? server.People.Keys.Where(id => id != LocalUserId)).ToList() : new List<string>();
			if (recipients.Count == 0)
			{
				Answer(callback, "{\"cancelled\":true}");
				return;
			}
			string request = server.NewId();
			foreach (string id in recipients)
			{
				server.Requests.Add(new Request {
					id = request + "_" + id,
					from = Me,
					to = new Person { id = id, name = server.People.GetValueOrDefault(id) },
					action_type = actionType == OGActionType.None ? null : actionType.ToString().ToLower(),
					@object = string.IsNullOrEmpty(objectId) ? null : new Dictionary<string, string> { { "id", objectId } } });
			}
			server.Save();
			Answer(callback, JsonConvert.SerializeObject(new { request = request, to = recipients }));
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			AppRequest(message, actionType, objectId, (IEnumerable<string>)null, data, title, callback);
		}

		// a share is kept as the person's post
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null)
		{
			if (IsLoggedIn == false)
			{
				Answer(callback, "{\"cancelled\":true}");
				return;
			}
			Server server = Server.Load();
			var post = new Post { id = LocalUserId + "_" + server.NewId(), from = Me, link = link.AbsoluteUri };
			server.Posts.Add(post);
			server.Save();
			Answer(callback, JsonConvert.SerializeObject(new { postId = post.id }));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				Answer(callback, "{\"didComplete\":true}");
			}
		}
	}
}
