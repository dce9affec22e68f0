using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The screen stack. Each screen is a scene: a new screen replaces the current one after its fade,
// and the screen it replaced can be put on the stack, so PopScreen (Back) returns to it.
// Overlays are scenes loaded on top of the current screen.
public class GlobalUIController : MonoBehaviour
{
	// the scenes to go back to, the last one first
	List<string> screenStack = new List<string>();
	string currentScene;
	UI_Screen_Base currentScreen;
	UI_Screen_Base overlayScreen;

	static GlobalUIController Inst()
	{
		GlobalUIController inst = FindObjectOfType<GlobalUIController>();
		if (inst == null)
		{
			GameObject go = new GameObject("GlobalUIController");
			DontDestroyOnLoad(go);
			inst = go.AddComponent<GlobalUIController>();
		}
		return inst;
	}

	// Starts the screen in fadeTime seconds; with addToStack the current screen is kept to go back to.
	public static void StartScreen(string sceneName, float fadeTime, bool addToStack = true)
	{
		GlobalUIController inst = Inst();
		if (addToStack && !string.IsNullOrEmpty(inst.currentScene))
		{
			inst.screenStack.Add(inst.currentScene);
		}
		inst.StartCoroutine(inst.StartScreenCR(sceneName, fadeTime));
	}

	// Goes back to the screen before this one.
	public static void PopScreen(float fadeTime)
	{
		GlobalUIController inst = Inst();
		if (inst.screenStack.Count == 0)
		{
			Debug.Log("PopScreen: no screen to go back to");
			return;
		}

		string sceneName = inst.screenStack[inst.screenStack.Count - 1];
		inst.screenStack.RemoveAt(inst.screenStack.Count - 1);
		inst.StartCoroutine(inst.StartScreenCR(sceneName, fadeTime));
	}

	// Forgets the screens to go back to; Back then returns to sceneName.
	public static void ResetStack(string sceneName)
	{
		GlobalUIController inst = Inst();
		inst.screenStack.Clear();
		inst.screenStack.Add(sceneName);
	}

	// Loads the overlay on top of the current screen. Screens call StartOverlay, which hands itself on:
	// the screen given (else the current one) is told when the overlay closes.
	public static void StartOverlayDontCallThisDirectly(string sceneName, UI_Screen_Base screen = null)
	{
		GlobalUIController inst = Inst();
		inst.overlayScreen = screen != null ? screen : inst.currentScreen;
		SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
	}

	public static void SetCurrentScreen(UI_Screen_Base screen)
	{
		Inst().currentScreen = screen;
	}

	public static UI_Screen_Base GetOverlayScreen()
	{
		return Inst().overlayScreen;
	}

	IEnumerator StartScreenCR(string sceneName, float fadeTime)
	{
		yield return new WaitForSecondsRealtime(fadeTime);

		currentScene = sceneName;
		currentScreen = null;
		SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
	}
}
