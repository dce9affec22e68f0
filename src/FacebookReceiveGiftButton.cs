/*
 * Button that fetches pending Facebook gifts and logs their count and each gift. When no user is
 * logged in, the list comes back empty, so only a count of 0 is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// ===================================
public class FacebookReceiveGiftButton : MonoBehaviour {
	[SerializeField]
	Button button;

	// ===================================
	void Start () {
		UIHelper.AddButton (button, ButtonPressed);
	}

	// ===================================
	private void ButtonPressed (GameObject go) {
		TestReceiveGift ();
	}

	// ===================================
	private void TestReceiveGift () {
		FacebookHelper.Inst ().GetPendingGifts (GetPendingGiftsCallback);
	}

	// ===================================
	private void GetPendingGiftsCallback (List<FBAPI_Gift> list) {
		Debug.Log ("GetPendingGiftsCallback " + list.Count);
		foreach (FBAPI_Gift gift in list) {
			Debug.Log (gift.ToString());
		}
	}
}
