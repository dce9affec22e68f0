/*
 * Starts auth and messaging, then opens level select, leaving the splash off the back stack.
 */
using UnityEngine;

public class FirebaseSplashscreenInit : MonoBehaviour
{
	public static bool canDoCloudSave = false;

	void Start()
	{
		FirebaseHelper.InitAuthListener();
		GameVars.bingo.InitMessaging();
		GlobalUIController.StartScreen("pop_scene_level_select", 0f, false);
	}
}
