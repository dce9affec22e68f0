using UnityEngine;

// Where the game is saved, and the one call that saves it all
public static class SaveData
{
	const string saveFolder = "SaveData";

	public static string GetSaveFilePathName()
	{
		return Application.persistentDataPath + "/" + saveFolder + "/";
	}

	public static string GetSaveFullName(string chunkName, int version)
	{
		return GetSaveFilePathName() + chunkName + "_v" + version + ".json";
	}

	public static string GetLoadFullName(string chunkName, int version)
	{
		return GetSaveFilePathName() + chunkName + "_v" + version + ".json";
	}

	// saves locally, and to the cloud once a user is signed in
	public static void LocalSaveAll()
	{
		GameVars.LocalSave();

		if (FirebaseSplashscreenInit.canDoCloudSave)
		{
			GameVars.CloudSave();
		}
	}
}
