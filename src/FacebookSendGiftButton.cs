/*
 * Send-gift button. It passes no callback, so whether the gift was sent is not reported back.
 */
using UnityEngine;
using UnityEngine.UI;

// ===================================
public class FacebookSendGiftButton : MonoBehaviour {
	[SerializeField]
	Button button;

	// ===================================
	void Start () {
		UIHelper.AddButton (button, ButtonPressed);
	}

	// ===================================
	private void ButtonPressed (GameObject go) {
		FacebookHelper.Inst ().SendGift ();
	}
}
