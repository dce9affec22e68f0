/*
 * Play copies the stored pitch, volume and loop onto the AudioSource that Awake finds or adds, so
 * Play and StopLoop need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

// One sound: plays one of its clips, picked at random, on its AudioSource.
public class AudioPlayer : MonoBehaviour
{
	[SerializeField]
	List<AudioClip> audioClips = new List<AudioClip>();
	[SerializeField]
	bool loop;
	[SerializeField]
	float volume = 1f;

	AudioSource audioSource;
	float pitch = 1f;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
	}

	public void ClearAudioClips()
	{
		audioClips.Clear();
	}

	public void AddAudioClip(AudioClip clip)
	{
		audioClips.Add(clip);
	}

	/// <summary>
	/// Only stored here; it takes effect from the next Play.
	/// </summary>
	public void SetPitch(float _pitch)
	{
		pitch = _pitch;
	}

	public void Play()
	{
		if (audioClips.Count == 0)
		{
			return;
		}

		// Integer Random.Range excludes its max, so 3 clips pick index 0, 1 or 2.
		audioSource.clip = audioClips[Random.Range(0, audioClips.Count)];
		audioSource.pitch = pitch;
		audioSource.volume = volume;
		audioSource.loop = loop;
		audioSource.Play();
	}

	public void StopLoop()
	{
		audioSource.loop = false;
		audioSource.Stop();
	}
}
