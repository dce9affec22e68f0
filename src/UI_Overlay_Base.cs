using UnityEngine;
using UnityEngine.UI;

// The base of an overlay: a scene loaded on top of the current screen, closed again by its back button.
public class UI_Overlay_Base : UI_Screen_Base
{
	[SerializeField]
	Button backButton;

	protected bool overlayHasBeenInitialised = false;

	// the screen that is told when this overlay closes
	UI_Screen_Base screen;

	protected override void Start()
	{
		screen = GlobalUIController.GetOverlayScreen();
		UIHelper.AddButton(backButton, PopOverlayPressed);
		InitOverlay();
	}

	public virtual void InitOverlay()
	{
		if (!overlayHasBeenInitialised)
		{
			InitScreen();
			overlayHasBeenInitialised = true;
		}
	}

	public void PopOverlayPressed(GameObject go)
	{
		Destroy(gameObject);

		if (screen != null)
		{
			screen.OverlayUpdated();
		}
	}

	// Another overlay started from this one reports to the same screen.
	public new void StartOverlay(string overlayScene)
	{
		GlobalUIController.StartOverlayDontCallThisDirectly(overlayScene, screen);
	}
}
