using UnityEngine;

// A screen's sounds by name: each child AudioPlayer plays the sound named after its GameObject.
public class AudioPlayerGroup : MonoBehaviour
{
	public AudioPlayer GetAudioPlayer(string playerName)
	{
		foreach (AudioPlayer player in GetComponentsInChildren<AudioPlayer>(true))
		{
			if (player.name == playerName)
			{
				return player;
			}
		}

		// a sound missing from the scene gets a blank player
		GameObject go = new GameObject(playerName);
		go.transform.SetParent(transform);
		return go.AddComponent<AudioPlayer>();
	}

	public AudioPlayer Play(string playerName)
	{
		AudioPlayer player = GetAudioPlayer(playerName);
		player.Play();
		return player;
	}
}
