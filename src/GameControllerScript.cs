using UnityEngine;
using UnityEngine.UI;

// Pauses the round: time stops and the pause panel shows until Resume is pressed.
public class GameControllerScript : MonoBehaviour
{
	public static bool isPaused = false;

	[SerializeField]
	GameObject pausePanelGO;
	[SerializeField]
	Button resumeButton;

	void Start()
	{
		isPaused = false;
		pausePanelGO.SetActive(false);
		UIHelper.AddButton(resumeButton, ResumePressed);
	}

	void ResumePressed()
	{
		SetPause(false);
	}

	public static void SetPause(bool pause)
	{
		isPaused = pause;
		if (pause)
		{
			Time.timeScale = 0f;
		}
		else
		{
			GameVars.SetTimeScale();
		}

		GameControllerScript inst = FindObjectOfType<GameControllerScript>();
		if (inst != null)
		{
			inst.pausePanelGO.SetActive(pause);
		}
	}
}
