/*
 * Opens a help overlay when the button is pressed, placing it under this button's parent and
 * passing it the help screen set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_Scene_HelpButton : MonoBehaviour {

	[SerializeField] HelpScreen helpScreen;
	[SerializeField, AdvancedInspector.Group("Links")] Button button;
	[SerializeField, AdvancedInspector.Group("Links")] Pop_HelpOverlay overlayPrefab;

	void Start () {
		UIHelper.AddButton(button, ButtonPressed);
	}

	void ButtonPressed (GameObject go) {
		Pop_HelpOverlay helpOverlay = Instantiate(overlayPrefab);
		helpOverlay.InitFromButton(helpScreen, transform.parent.transform);
	}
}
