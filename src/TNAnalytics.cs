/*
 * Each method maps to one FirebaseAnalytics call; currency events use the earn and spend virtual
 * currency event names with the currency name lowercased.
 */
using Firebase.Analytics;

// The game's analytics, handed on to Firebase Analytics
public static class TNAnalytics
{
	public static void LogScreen(string screenName)
	{
		// The screen name is passed as both the screen and its class.
		FirebaseAnalytics.SetCurrentScreen(screenName, screenName);
	}

	public static void LogEvent(string eventName)
	{
		FirebaseAnalytics.LogEvent(eventName);
	}

	public static void LogEvent(string eventName, string paramName, string paramValue)
	{
		FirebaseAnalytics.LogEvent(eventName, paramName, paramValue);
	}

	public static void LogEvents(string eventName, params TNAnalyticsParam[] tnParams)
	{
		// Each name and value pair becomes a string Parameter, in the given order.
		Parameter[] parameters = new Parameter[tnParams.Length];
		for (int i = 0; i < tnParams.Length; i++)
		{
			parameters[i] = new Parameter(tnParams[i].name, tnParams[i].value);
		}
		FirebaseAnalytics.LogEvent(eventName, parameters);
	}

	public static void GainCurrency(TNAnaltyicsCurrency currency, string source, int amt)
	{
		// Lowercasing makes Gems and its alias gems log the same name, "gems".
		FirebaseAnalytics.LogEvent("earn_virtual_currency",
			new Parameter("virtual_currency_name", currency.ToString().ToLower()),
			new Parameter("source", source),
			new Parameter("value", amt));
	}

	public static void SpendCurrency(TNAnaltyicsCurrency currency, string itemName, int amt)
	{
		FirebaseAnalytics.LogEvent("spend_virtual_currency",
			new Parameter("virtual_currency_name", currency.ToString().ToLower()),
			new Parameter("item_name", itemName),
			new Parameter("value", amt));
	}
}
