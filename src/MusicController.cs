using UnityEngine;

// The music, kept playing from screen to screen, and the button click.
public class MusicController : MonoBehaviour
{
	[SerializeField]
	AudioSource musicSource;
	[SerializeField]
	AudioPlayer buttonClickAudio;

	public static MusicController Inst()
	{
		return FindObjectOfType<MusicController>();
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// A clip that is already playing goes on playing.
	public void PlayMusic(AudioClip clip, float volume)
	{
		musicSource.volume = volume;
		if (musicSource.clip == clip && musicSource.isPlaying)
		{
			return;
		}

		musicSource.clip = clip;
		musicSource.loop = true;
		musicSource.Play();
	}

	public void PlayButtonClick()
	{
		buttonClickAudio.Play();
	}
}
