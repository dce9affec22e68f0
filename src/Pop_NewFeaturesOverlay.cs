/*
 * Shows one page of a new-feature popup on a canvas, choosing the page whose screenID matches the
 * requested feature. The close button destroys the whole popup. ShowScreen lets the inspector
 * preview a page by toggling pages without destroying any.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

public class Pop_NewFeaturesOverlay : MonoBehaviour
{
	[SerializeField] private Button closeButton;

	[SerializeField] private Pop_NewFeaturesOverlayPage[] pages;
	[SerializeField, Group("Test")] private NewFeatures screenToShow;

	[Inspect, Group("Test")]
	private void ShowScreen()
	{
		foreach (Pop_NewFeaturesOverlayPage page in pages)
		{
			if (page.screenID == screenToShow)
			{
				page.gameObject.SetActive(true);
			}
			else
			{
				page.gameObject.SetActive(false);
			}
		}
	}

	public void InitFromButton(NewFeatures screen, Canvas canvas)
	{
		transform.SetParent(canvas.transform);
		transform.SetAsLastSibling();

		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		UIHelper.AddButton(closeButton, ClosePressed);

		foreach (Pop_NewFeaturesOverlayPage page in pages)
		{
			if (page.screenID == screen)
			{
				page.gameObject.SetActive(true);
			}
			else
			{
				// Non-matching pages are destroyed rather than hidden, so only the requested page
				// remains in the popup.
				Destroy(page.gameObject);
			}
		}
	}

	private void ClosePressed(GameObject go)
	{
		Destroy(gameObject);
	}
}
