/*
 * Covers part of a screen while the player's xp level is below unlockXpLevel; the check runs once
 * in Awake, so a level gained while this object exists leaves the cover in place. Show sets the
 * popup text and shows the popup for 3 seconds; Update counts this down, and pressing the popup
 * hides it early. For example, with unlockXpLevel 4 the text reads "unlocks at xp level 5", and
 * the cover is hidden once GetXPLevel returns 4.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

//------------------------------------------------------------------------------------------------------------------------
/// <summary>
/// Covers a part of a screen until the player reaches an xp level; Show pops up the level it unlocks at.
/// </summary>
public class UnlockUIAreaAtXpOverlay : MonoBehaviour {
	[SerializeField] public  int             unlockXpLevel;
	[SerializeField] private GameObject      popupGO;
	[SerializeField] private TextMeshProUGUI popupText;
	[SerializeField] private Button          popupButton;

	/// <summary>
	/// Seconds left before the popup hides itself; it only counts down while the popup is active,
	/// and each Show resets it to 3.
	/// </summary>
	float timer;

	//------------------------------------------------------------------------------------------------------------------------
	public void Awake() {
		popupGO.SetActive(false);
		UIHelper.AddButton(popupButton, PopupPressed, true);
		gameObject.SetActive(CouldBeShown());
	}

	//------------------------------------------------------------------------------------------------------------------------
	public bool CouldBeShown() {
		return GameVars.bingo.GetXPLevel() < unlockXpLevel;
	}

	//------------------------------------------------------------------------------------------------------------------------
	public void Show() {
		popupText.text = "unlocks at xp level " + (unlockXpLevel + 1);
		popupGO.SetActive(true);
		timer = 3.0f;
	}

	//------------------------------------------------------------------------------------------------------------------------
	private void PopupPressed(GameObject go) {
		popupGO.SetActive(false);
	}

	//------------------------------------------------------------------------------------------------------------------------
	private void Update() {
		if(popupGO.activeSelf) {
			timer -= Time.deltaTime;
			if(timer <= 0.0f) {
				popupGO.SetActive(false);
			}
		}
	}
}
