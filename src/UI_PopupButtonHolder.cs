/*
 * Toggles an animated popup from a button. When closeOthersOnOpen is set, it passes the new state
 * to every other holder in the scene so that open ones close.
 */
using UnityEngine;
using UnityEngine.UI;

/* This class simply opens and closes a popup when the button is pressed */
public class UI_PopupButtonHolder : MonoBehaviour {

	[SerializeField]
	Button button;
	[SerializeField]
	Image selectedImage;
	[SerializeField]
	UI_Animator uiAnimator;
	[SerializeField]
	bool closeOthersOnOpen;

	public bool open;

	void Start() {
		open = false;
		UIHelper.AddButton (button, ButtonPressed, true);
		uiAnimator.gameObject.SetActive (open);
	}

	public void ControlFromOther(bool otherIsOpen) {
		if (otherIsOpen) {
			// Only an open popup reacts, and only when another one opens; a close elsewhere
			// changes nothing.
			if (open) {
				open = false;
				uiAnimator.InitFromController (false);
			}
		}
	}

	void ButtonPressed() {
		open = !open;

		// The animator object is activated in both directions so the close animation can also
		// play.
		uiAnimator.gameObject.SetActive (true);
		if (open) {
			uiAnimator.InitFromController (true);
		} else {
			uiAnimator.InitFromController (false);
		}
		if (closeOthersOnOpen) {
			UI_PopupButtonHolder[] objs = FindObjectsOfType<UI_PopupButtonHolder> ();
			foreach (UI_PopupButtonHolder puh in objs) {
				if (puh != this) {
					puh.ControlFromOther(open);
				}
			}
		}
	}
}
