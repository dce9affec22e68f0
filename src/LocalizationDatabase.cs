using UnityEngine;

// The game's translations. None are shipped, so every string stands as written.
public class LocalizationDatabase : ScriptableObject
{
	static LocalizationDatabase instance;

	public static LocalizationDatabase GetAsset()
	{
		if (instance == null)
		{
			instance = Resources.Load<LocalizationDatabase>("LocalizationDatabase");
		}
		return instance;
	}

	public string TranslateString(string s, Localization_Language language)
	{
		return s;
	}
}
