/*
 * Login button that starts the Facebook SDK as soon as it is created and starts the login chain
 * when pressed. Every frame, it hides the login panel once the SDK is initialised and a user is
 * logged in.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookLoginButton : MonoBehaviour {
	[SerializeField]
	Button button;
	[SerializeField]
	GameObject facebookLoginGO;

	void Awake () {
		TNAnalytics.LogEvent ("Facebook", "InitFacebook", string.Empty);
		FacebookHelper.Inst ().InitFacebook ();
	}

	// Use this for initialization
	void Start () {
		UIHelper.AddButton (button, ButtonPressed);
	}
	
	// Update is called once per frame
	void Update () {
		if (FB.IsInitialized && FB.IsLoggedIn) {
			facebookLoginGO.SetActive (false);
		}
	}

	private void ButtonPressed (GameObject go) {
		TNAnalytics.LogEvent ("Facebook", "Login", string.Empty);
		FacebookHelper.Inst ().Login ();
	}
}
