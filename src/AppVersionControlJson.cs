using System;

// The newest app version on the server, with the text to show when this one is older
[Serializable]
public class AppVersionControlJson
{
	public string version;
	public string text;

	public AppVersionControlJson Clone()
	{
		AppVersionControlJson other = new AppVersionControlJson();
		other.version = version;
		other.text = text;
		return other;
	}
}
