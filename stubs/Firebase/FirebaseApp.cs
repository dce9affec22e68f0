// Stand-in for Firebase (app) and Firebase.Unity.Editor: the one local app; every database URL names the same local database.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Firebase
{
	public class FirebaseApp
	{
		static FirebaseApp defaultInstance;

		public static FirebaseApp DefaultInstance
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new FirebaseApp();
				}
				return defaultInstance;
			}
		}

		// runs a callback on the player loop when called from it (as the SDK dispatches to the main thread), else at once
		internal static void Dispatch(TaskScheduler scheduler, Action action)
		{
			Action safe = () =>
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			};

			if (scheduler == TaskScheduler.Default)
			{
				safe();
				return;
			}
			Task.Factory.StartNew(safe, CancellationToken.None, TaskCreationOptions.None, scheduler);
		}

		internal static Random NewRandom()
		{
			return HostSettings.Seed.HasValue ? new Random(HostSettings.Seed.Value) : new Random();
		}
	}

	public class FirebaseException : Exception
	{
		public FirebaseException(string message) : base(message)
		{
		}
	}
}

namespace Firebase.Unity.Editor
{
	/// <summary>
	/// SetEditorDatabaseUrl ignores its url here; Firebase uses it as the editor's database URL.
	/// </summary>
	public static class FirebaseEditorExtensions
	{
		// every URL names the same local database
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url)
		{
		}
	}
}
