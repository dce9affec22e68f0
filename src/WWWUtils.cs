using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class WWWUtils
{
	// loads from the cached file if there is one, else from the url and caches it, then hands the WWW on
	public static IEnumerator getCachedWWWAndLoadCR(string url, string cacheName, WwwLoaderItemBase item, Action<WWW, WwwLoaderItemBase> onDone)
	{
		// The cache file is found by cacheName alone, so a later call with another url gets the
		// same file.
		string cachePath = Application.persistentDataPath + "/" + cacheName;
		bool isCached = File.Exists(cachePath);

		WWW www = new WWW(isCached ? "file://" + cachePath : url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log("getCachedWWWAndLoadCR FAIL " + url + " " + www.error);
			www.Dispose();
			yield break;
		}

		if (!isCached)
		{
			File.WriteAllBytes(cachePath, www.bytes);
		}

		// onDone must not keep the WWW, because it is disposed right after.
		onDone(www, item);
		www.Dispose();
	}
}
