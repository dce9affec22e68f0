/*
 * Invite button: when pressed, it logs an analytics event and opens the Facebook app-invite dialog
 * through the shared FacebookHelper.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookInviteFriends : MonoBehaviour {
	[SerializeField]
	Button button;

	// Use this for initialization
	void Start () {
		UIHelper.AddButton (button, ButtonPressed);
	}
	
	private void ButtonPressed (GameObject go) {
		TNAnalytics.LogEvent ("Facebook", "InviteFriendsPressed", string.Empty);
		FacebookHelper.Inst ().InviteFriends ();
	}
}
