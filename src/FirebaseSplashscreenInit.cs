using UnityEngine;

public class FirebaseSplashscreenInit : MonoBehaviour
{
	public static bool canDoCloudSave = false;

	void Start()
	{
		FirebaseHelper.InitAuthListener();
	}
}
