// Stand-in for Firebase.Analytics: nothing is sent; the logged events are kept in a list.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
	/// <summary>
	/// Firebase also offers a double-valued parameter; this stub takes only string and long values.
	/// </summary>
	public class Parameter
	{
		internal readonly string text;

		public Parameter(string parameterName, string parameterValue)
		{
			text = parameterName + "=" + parameterValue;
		}

		public Parameter(string parameterName, long parameterValue)
		{
			text = parameterName + "=" + parameterValue;
		}
	}

	public static class FirebaseAnalytics
	{
		// each event as "name" or "name param=value param=value"
		public static readonly List<string> LoggedEvents = new List<string>();

		public static void LogEvent(string name)
		{
			LogEvent(name, new Parameter[0]);
		}

		public static void LogEvent(string name, string parameterName, string parameterValue)
		{
			LogEvent(name, new Parameter(parameterName, parameterValue));
		}

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			lock (LoggedEvents)
			{
				LoggedEvents.Add(string.Join(" ", new[] { name }.Concat(parameters.Select(p => p.text))));
			}
		}

		public static void SetCurrentScreen(string screenName, string screenClass)
		{
			LogEvent("screen_view", new Parameter("screen_name", screenName), new Parameter("screen_class", screenClass));
		}
	}
}
