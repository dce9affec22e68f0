/*
 * Shows a progress popup while GlobalDatabase reloads its data. InitFromController resets the
 * database's shared progress fields, shows a randomly chosen page and starts the database's load
 * coroutine on this object. Update polls importJsonWWWState: at 1 it copies fillAmt into the fill
 * bar, and at 2 it reveals the Done button. Done tells the opening screen to refresh and then
 * destroys the popup.
 */
using AdvancedInspector;
using TNamespace;
using TNamespace.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Pop_LoadServerDataOverlay : MonoBehaviour 
{
	[SerializeField] private Image fillbarImage;
	[SerializeField] private Button buttonDone;
	[SerializeField] private GameObject[] pages;
	[SerializeField, Group("Test")] private int screenToShow;

	private UI_Screen_Base screenBase;

	/// <summary>
	/// Activates only the page at screenToShow; it appears in the inspector's Test group and is
	/// also called by InitFromController.
	/// </summary>
	[Inspect, Group("Test")]
	private void ShowScreen()
	{
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i].SetActive(i==screenToShow);
		}
	}

	private void Start()
	{
	}

	public void InitFromController(UI_Screen_Base _screenBase, Transform parentTransform)
	{
		screenBase = _screenBase;

		if (parentTransform != null)
		{
			// Setting parent keeps the world position, so the local scale and position are reset
			// afterward.
			transform.parent = parentTransform;
		}
		transform.SetAsLastSibling();

		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		UIHelper.AddButton(buttonDone, ClosePressed);

		// Cleared before the load starts, so Update cannot see a finished state left over from an
		// earlier load and show Done immediately.
		GlobalDatabase.GetAsset().importJsonWWWState = 0;
		GlobalDatabase.GetAsset().fillAmt = 0f;
		fillbarImage.fillAmount = 0f;
		buttonDone.gameObject.SetActive(false);

		screenToShow = TNRandom.RandBetweenInt(0, pages.Length - 1);
		ShowScreen();

		// The coroutine runs on this overlay, so destroying the overlay also stops the load.
		StartCoroutine(GlobalDatabase.GetAsset().LoadWWWCR(new SpreadsheetImportOptions()));
	}

	private void Update()
	{
		int importJsonWWWState = GlobalDatabase.GetAsset().importJsonWWWState;
		float fillAmt = GlobalDatabase.GetAsset().fillAmt;

		if (importJsonWWWState == 0)
		{

		}
		else if (importJsonWWWState == 1)
		{
			fillbarImage.fillAmount = fillAmt;
		}
		else if (importJsonWWWState == 2)
		{
			buttonDone.gameObject.SetActive(true);
		}
	}

	private void ClosePressed(GameObject go)
	{		
		// screenBase is set only by InitFromController, which must run first.
		screenBase.OverlayUpdated();

		Destroy(gameObject);
	}
}
