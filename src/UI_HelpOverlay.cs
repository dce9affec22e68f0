using UnityEngine;
using UnityEngine.UI;

public class UI_HelpOverlay : UI_Overlay_Base
{
	// true from when the level starts the overlay until it is closed
	public static bool isActive = false;

	[SerializeField]
	Button closeButton;

	public override void InitScreen()
	{
		UIHelper.AddButton(closeButton, ClosePressed, true);
		TNAnalytics.LogScreen(name);
	}

	void ClosePressed(GameObject go)
	{
		isActive = false;
		PopOverlayPressed(null);
	}
}
