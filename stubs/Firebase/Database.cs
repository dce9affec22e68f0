// Stand-in for Firebase.Database (Realtime Database): one local JSON tree in a file under persistentDataPath, with reads, writes, pushes, ordered queries and value/child events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		static FirebaseDatabase defaultInstance;
		static readonly object gate = new object();
		static readonly List<Listener> listeners = new List<Listener>();

		const string pushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
		static long lastPushTime;
		static Random random;

		public static FirebaseDatabase DefaultInstance
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new FirebaseDatabase();
				}
				return defaultInstance;
			}
		}

		public DatabaseReference RootReference
		{
			get { return new DatabaseReference(new string[0]); }
		}

		static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "firebase_database.json"); }
		}

		internal static JObject Load()
		{
			lock (gate)
			{
				// a new server holds what ships beside the game data
				string path = File.Exists(FilePath) ? FilePath : Path.Combine(HostSettings.ShippedDataFolder, "firebase_database.json");
				if (File.Exists(path) == false)
				{
					return new JObject();
				}
				using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None })
				{
					return JObject.Load(reader);
				}
			}
		}

		internal static Task Write(string[] path, JToken value)
		{
			lock (gate)
			{
				JObject before = Load();
				JObject after = (JObject)before.DeepClone();
				Set(after, path, value);
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, after.ToString(Formatting.Indented));

				foreach (Listener listener in listeners.ToArray())
				{
					listener.Changed(before, after);
				}
			}
			// The file is written and the listeners told before this returns, so the task is
			// already complete; the real SDK's task completes only once the server has accepted
			// the write.
			return Task.CompletedTask;
		}

		static void Set(JObject root, string[] path, JToken value)
		{
			bool remove = value == null || value.Type == JTokenType.Null || (value is JObject && ((JObject)value).Count == 0);
			if (path.Length == 0)
			{
				root.RemoveAll();
				if (remove == false && value is JObject)
				{
					foreach (JProperty property in ((JObject)value).Properties())
					{
						root.Add(property.Name, property.Value.DeepClone());
					}
				}
				return;
			}

			JObject node = root;
			var parents = new List<JObject>();
			for (int i = 0; i < path.Length - 1; i++)
			{
				parents.Add(node);
				JObject next = node[path[i]] as JObject;
				if (next == null)
				{
					if (remove)
					{
						return;
					}
					next = new JObject();
					node[path[i]] = next;
				}
				node = next;
			}

			if (remove == false)
			{
				node[path[path.Length - 1]] = value.DeepClone();
				return;
			}

			// no empty nodes are kept
			node.Remove(path[path.Length - 1]);
			for (int i = path.Length - 2; i >= 0 && node.Count == 0; i--)
			{
				parents[i].Remove(path[i]);
				node = parents[i];
			}
		}

		internal static JToken Find(JToken root, string[] path)
		{
			JToken node = root;
			foreach (string part in path)
			{
				if (node is JObject)
				{
					node = ((JObject)node)[part];
				}
				else if (node is JArray && int.TryParse(part, out int index) && index >= 0 && index < ((JArray)node).Count)
				{
					node = node[index];
				}
				else
				{
					return null;
				}
			}
			return node;
		}

		// Push ids: 8 characters of time then 12 random ones, so they sort in the order they were made
		internal static string NewPushKey()
		{
			lock (gate)
			{
				if (random == null)
				{
					random = FirebaseApp.NewRandom();
				}
				long time = Math.Max(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), lastPushTime + 1);
				lastPushTime = time;

				var key = new char[20];
				for (int i = 7; i >= 0; i--)
				{
					key[i] = pushChars[(int)(time % 64)];
					time /= 64;
				}
				for (int i = 8; i < 20; i++)
				{
					key[i] = pushChars[random.Next(64)];
				}
				return new string(key);
			}
		}

		internal static void AddListener(Listener listener)
		{
			lock (gate)
			{
				listeners.Add(listener);
				listener.Added(Load());
			}
		}

		internal static void RemoveListener(string path, bool child, Delegate handler)
		{
			lock (gate)
			{
				listeners.RemoveAll(l => l.Path == path && l.Child == child && l.Handler == handler);
			}
		}

		internal static bool IsListening(Listener listener)
		{
			lock (gate)
			{
				return listeners.Contains(listener);
			}
		}
	}

	internal class Listener
	{
		public Query Query;
		public string Path;
		public bool Child;
		public Delegate Handler;
		public TaskScheduler Scheduler;

		public void Added(JObject root)
		{
			DataSnapshot snapshot = Query.Snapshot(root);
			if (Child == false)
			{
				FireValue(snapshot);
				return;
			}
			string previous = null;
			foreach (DataSnapshot child in snapshot.Children)
			{
				FireChild(child, previous);
				previous = child.Key;
			}
		}

		public void Changed(JObject before, JObject after)
		{
			DataSnapshot oldSnapshot = Query.Snapshot(before);
			DataSnapshot newSnapshot = Query.Snapshot(after);
			if (Child == false)
			{
				if (oldSnapshot.GetRawJsonValue() != newSnapshot.GetRawJsonValue())
				{
					FireValue(newSnapshot);
				}
				return;
			}
			var oldKeys = new HashSet<string>(oldSnapshot.Children.Select(c => c.Key));
			string previous = null;
			foreach (DataSnapshot child in newSnapshot.Children)
			{
				if (oldKeys.Contains(child.Key) == false)
				{
					FireChild(child, previous);
				}
				previous = child.Key;
			}
		}

		void FireValue(DataSnapshot snapshot)
		{
			var handler = (EventHandler<ValueChangedEventArgs>)Handler;
			FirebaseApp.Dispatch(Scheduler, () =>
			{
				if (FirebaseDatabase.IsListening(this))
				{
					handler(Query, new ValueChangedEventArgs(snapshot));
				}
			});
		}

		void FireChild(DataSnapshot snapshot, string previous)
		{
			var handler = (EventHandler<ChildChangedEventArgs>)Handler;
			FirebaseApp.Dispatch(Scheduler, () =>
			{
				if (FirebaseDatabase.IsListening(this))
				{
					handler(Query, new ChildChangedEventArgs(snapshot, previous));
				}
			});
		}
	}

	public class Query
	{
		internal readonly string[] path;
		string orderByChild;
		int limitToLast = -1;

		internal Query(string[] path)
		{
			this.path = path;
		}

		public Query OrderByChild(string path)
		{
			var query = (Query)MemberwiseClone();
			query.orderByChild = path;
			return query;
		}

		public Query LimitToLast(int limit)
		{
			var query = (Query)MemberwiseClone();
			query.limitToLast = limit;
			return query;
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			// The value is read from the local file at once and the task returned already
			// complete, with no server round trip.
			return Task.FromResult(Snapshot(FirebaseDatabase.Load()));
		}

		public event EventHandler<ValueChangedEventArgs> ValueChanged
		{
			add { FirebaseDatabase.AddListener(new Listener { Query = this, Path = string.Join("/", path), Child = false, Handler = value, Scheduler = TaskScheduler.Current }); }
			remove { FirebaseDatabase.RemoveListener(string.Join("/", path), false, value); }
		}

		public event EventHandler<ChildChangedEventArgs> ChildAdded
		{
			add { FirebaseDatabase.AddListener(new Listener { Query = this, Path = string.Join("/", path), Child = true, Handler = value, Scheduler = TaskScheduler.Current }); }
			remove { FirebaseDatabase.RemoveListener(string.Join("/", path), true, value); }
		}

		// the node at this path, its children in the query's order and within its limit
		internal DataSnapshot Snapshot(JObject root)
		{
			string key = path.Length == 0 ? null : path[path.Length - 1];
			JToken value = FirebaseDatabase.Find(root, path);
			// A JSON array written here stays an array and gives a snapshot with no children,
			// while the real database stores an array as an object keyed by index, so its elements
			// come back as children.
			if (value is JObject == false)
			{
				return new DataSnapshot(key, value == null ? null : value.DeepClone(), new List<DataSnapshot>());
			}

			IEnumerable<JProperty> children = ((JObject)value).Properties().OrderBy(p => p.Name, KeyComparer.Instance);
			if (orderByChild != null)
			{
				string[] childPath = orderByChild.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
				children = children.OrderBy(p => FirebaseDatabase.Find(p.Value, childPath), ValueComparer.Instance);
			}
			List<JProperty> selected = children.ToList();
			if (limitToLast >= 0 && selected.Count > limitToLast)
			{
				selected = selected.GetRange(selected.Count - limitToLast, limitToLast);
			}

			var result = new JObject();
			var snapshots = new List<DataSnapshot>();
			foreach (JProperty property in selected)
			{
				result.Add(property.Name, property.Value.DeepClone());
				snapshots.Add(new DataSnapshot(property.Name, property.Value.DeepClone(), null));
			}
			return new DataSnapshot(key, result, snapshots);
		}

		// missing first, then false, true, numbers, strings, objects (ties keep the key order)
		class ValueComparer : IComparer<JToken>
		{
			public static readonly ValueComparer Instance = new ValueComparer();

			static int Rank(JToken token)
			{
				if (token == null || token.Type == JTokenType.Null) return 0;
				if (token.Type == JTokenType.Boolean) return (bool)token ? 2 : 1;
				if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float) return 3;
				if (token.Type == JTokenType.String) return 4;
				return 5;
			}

			public int Compare(JToken a, JToken b)
			{
				int rank = Rank(a).CompareTo(Rank(b));
				if (rank != 0)
				{
					return rank;
				}
				if (Rank(a) == 3)
				{
					return ((double)a).CompareTo((double)b);
				}
				if (Rank(a) == 4)
				{
					return string.CompareOrdinal((string)a, (string)b);
				}
				return 0;
			}
		}
	}

	// keys that are 32-bit integers first, by number, then the others by their characters
	internal class KeyComparer : IComparer<string>
	{
		public static readonly KeyComparer Instance = new KeyComparer();

		public int Compare(string a, string b)
		{
			bool aIsInt = int.TryParse(a, out int aInt);
			bool bIsInt = int.TryParse(b, out int bInt);
			if (aIsInt && bIsInt)
			{
				return aInt.CompareTo(bInt);
			}
			if (aIsInt != bIsInt)
			{
				return aIsInt ? -1 : 1;
			}
			return string.CompareOrdinal(a, b);
		}
	}

	public class DatabaseReference : Query
	{
		internal DatabaseReference(string[] path) : base(path)
		{
		}

		public string Key
		{
			get { return path.Length == 0 ? null : path[path.Length - 1]; }
		}

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
		}

		public DatabaseReference Push()
		{
			return Child(FirebaseDatabase.NewPushKey());
		}

		public Task SetRawJsonValueAsync(string jsonValue)
		{
			JToken value;
			using (var reader = new JsonTextReader(new StringReader(jsonValue ?? "null")) { DateParseHandling = DateParseHandling.None })
			{
				value = JToken.Load(reader);
			}
			return FirebaseDatabase.Write(path, value);
		}
	}

	public class DataSnapshot
	{
		readonly string key;
		readonly JToken value;
		readonly List<DataSnapshot> children;

		internal DataSnapshot(string key, JToken value, List<DataSnapshot> children)
		{
			this.key = key;
			this.value = value;
			this.children = children;
		}

		public string Key
		{
			get { return key; }
		}

		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				if (children != null)
				{
					return children;
				}
				var node = value as JObject;
				if (node == null)
				{
					return new List<DataSnapshot>();
				}
				return node.Properties().OrderBy(p => p.Name, KeyComparer.Instance).Select(p => new DataSnapshot(p.Name, p.Value, null));
			}
		}

		// JSON text of the value, null when there is nothing at this path
		public string GetRawJsonValue()
		{
			return value == null ? null : value.ToString(Formatting.None);
		}
	}

	public class DatabaseError
	{
		public string Message { get; internal set; }
	}

	public class ValueChangedEventArgs : EventArgs
	{
		internal ValueChangedEventArgs(DataSnapshot snapshot)
		{
			Snapshot = snapshot;
		}

		public DataSnapshot Snapshot { get; private set; }
		/// <summary>
		/// Never set in this stub, so always null; the real SDK fills it when a listener is
		/// cancelled, as when read permission is denied.
		/// </summary>
		public DatabaseError DatabaseError { get; private set; }
	}

	public class ChildChangedEventArgs : EventArgs
	{
		internal ChildChangedEventArgs(DataSnapshot snapshot, string previousChildName)
		{
			Snapshot = snapshot;
			PreviousChildName = previousChildName;
		}

		public DataSnapshot Snapshot { get; private set; }
		public DatabaseError DatabaseError { get; private set; }
		public string PreviousChildName { get; private set; }
	}
}
