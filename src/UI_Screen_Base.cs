using UnityEngine;

// The base of every screen. A screen is the root of its own scene: GlobalUIController loads it,
// and it starts itself once the scene has loaded, after every Awake in it.
public class UI_Screen_Base : MonoBehaviour
{
	protected virtual void Start()
	{
		InitScreen();
	}

	public virtual void InitScreen()
	{
	}

	// Common set up, called first by each screen's InitScreen: this is the screen that overlays report to.
	protected void InitScreenBase()
	{
		GlobalUIController.SetCurrentScreen(this);
	}

	public void StartOverlay(string overlayScene)
	{
		GlobalUIController.StartOverlayDontCallThisDirectly(overlayScene, this);
	}

	// An overlay started over this screen has closed.
	public virtual void OverlayUpdated()
	{
	}
}
