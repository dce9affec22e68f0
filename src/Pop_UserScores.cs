/*
 * Keeps one persistent list of high scores, at most one per user, sorted highest first.
 */
using System.Collections.Generic;
using UnityEngine;

// the Facebook friends' scores, best first
public class Pop_UserScores : MonoBehaviour
{
	public List<FBAPI_HighScore> scores = new List<FBAPI_HighScore>();

	static Pop_UserScores instance = null;

	/// <summary>
	/// Finds or creates the instance, which Awake keeps across scene loads.
	/// </summary>
	public static Pop_UserScores Inst()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<Pop_UserScores>();

			if (instance == null)
			{
				GameObject go = new GameObject("Pop_UserScores");
				instance = go.AddComponent<Pop_UserScores>();
			}
		}
		return instance;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void AddScore(FBAPI_HighScore hs)
	{
		// A new score replaces that user's old one, even when it is lower.
		scores.RemoveAll(s => s.userID == hs.userID);
		scores.Add(hs);
		scores.Sort((a, b) => b.score.CompareTo(a.score));
	}
}
