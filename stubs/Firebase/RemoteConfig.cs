// Stand-in for Firebase.RemoteConfig: no server to fetch from, so the values served are the defaults the game sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public class ConfigSettings
	{
		public bool IsDeveloperMode { get; set; }
	}

	public struct ConfigValue
	{
		readonly string text;

		internal ConfigValue(string text)
		{
			this.text = text ?? string.Empty;
		}

		public long LongValue
		{
			get
			{
				long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long value);
				return value;
			}
		}

		public bool BooleanValue
		{
			get
			{
				string t = (text ?? string.Empty).ToLowerInvariant();
				return t == "1" || t == "true" || t == "t" || t == "yes" || t == "y" || t == "on";
			}
		}
	}

	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

		public static ConfigSettings Settings { get; set; }

		public static void SetDefaults(IDictionary<string, object> values)
		{
			defaults.Clear();
			foreach (KeyValuePair<string, object> pair in values)
			{
				defaults[pair.Key] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
			}
		}

		public static Task FetchAsync()
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// cacheExpiration is ignored and nothing is fetched; the real call goes to the server when
		/// the cached values are older than this.
		/// </summary>
		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			return Task.CompletedTask;
		}

		// nothing new was fetched
		public static bool ActivateFetched()
		{
			return false;
		}

		public static ConfigValue GetValue(string key)
		{
			defaults.TryGetValue(key, out string text);
			return new ConfigValue(text);
		}
	}
}
