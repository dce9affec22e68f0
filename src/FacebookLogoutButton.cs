/*
 * Logout button that ends the Facebook session and then signs the user out of Firebase, so both
 * sessions end from one press.
 */
using UnityEngine;
using UnityEngine.UI;

// ===================================
public class FacebookLogoutButton : MonoBehaviour {
	[SerializeField]
	Button button;

	// ===================================
	void Start () {
		UIHelper.AddButton (button, ButtonPressed);
	}

	// ===================================
	private void ButtonPressed (GameObject go) {
		Logout ();
	}

	// ===================================
	private void Logout () {
		Debug.Log ("Logout pressed");
		Facebook.Unity.FB.LogOut ();
		FirebaseHelper.SignOut ();
	}
}
