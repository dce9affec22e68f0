/*
 * Lets the player open the treasure chests they have saved up. On load the screen shows how many
 * chests are unopened and, if there is at least one, grows the chest overlay into view. Each press
 * of the open button spends one chest, picks a random treasure row from the global database,
 * credits its gems and coins, saves, and then plays the opening animation. overlayIsActive and
 * animIsComplete together gate the button, so presses during the pop-in or the opening animation
 * are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_Treasure : UI_Screen_Base
{
	[SerializeField]
	AudioPlayerGroup 	audioGroup;
	[SerializeField]
	TextMeshProUGUI 	textNumChests;
	[SerializeField]
	GameObject 			noChestsGO;

	// the chest overlay: a closed chest to open, then what was inside
	[SerializeField]
	GameObject 			chestOverlayGO;
	[SerializeField]
	Button 				buttonOpenChest;
	[SerializeField]
	Transform 			chestTransform;
	[SerializeField]
	GameObject 			treasureGO;
	[SerializeField]
	Image 				treasureImage;
	[SerializeField]
	TextMeshProUGUI 	textTreasureName;
	[SerializeField]
	TextMeshProUGUI 	textGems;
	[SerializeField]
	TextMeshProUGUI 	textCoins;

	public bool overlayIsActive;
	public bool animIsComplete;

	public override void InitScreen ()
	{
		base.InitScreenBase ();

		UIHelper.AddButton (buttonOpenChest, OpenChestPressed, false);

		// Presses are ignored until ShowChestCR finishes the pop-in; animIsComplete starts true
		// because no opening animation is running yet.
		overlayIsActive = false;
		animIsComplete = true;
		chestOverlayGO.SetActive (false);
		treasureGO.SetActive (false);

		Refresh ();

		StartCoroutine (ShowChestCR ());

		AutoPlayer.ScreenHasLoaded (this);

		TNAnalytics.LogScreen (name);
	}

	void Refresh ()
	{
		int numChests = GameVars.bingo.saveState.treasure.numUnopenedChests;
		textNumChests.text = numChests.ToString ();
		noChestsGO.SetActive (numChests <= 0);
	}

	IEnumerator ShowChestCR ()
	{
		if (GameVars.bingo.saveState.treasure.numUnopenedChests <= 0) {
			yield break;
		}
		chestOverlayGO.SetActive (true);
		// The chest starts at zero size and grows to full size over 0.4 s; the wait below matches
		// that length, so the button only counts once the chest is fully shown.
		chestTransform.DOScale (0, 0);
		chestTransform.DOScale (1f, 0.4f).SetEase (Ease.InOutBack);
		yield return new WaitForSeconds (0.4f);
		overlayIsActive = true;
	}

	public void OpenChestPressed (GameObject go)
	{
		if (!overlayIsActive || !animIsComplete) {
			return;
		}

		GameVars_Treasure treasure = GameVars.bingo.saveState.treasure;
		if (treasure.numUnopenedChests <= 0) {
			return;
		}
		// The count drops and the rewards are saved before any animation runs, so leaving the
		// screen mid-animation still keeps the treasure.
		treasure.numUnopenedChests--;

		List<TreasureDatabaseItem> items = GlobalDatabase.GetAsset ().treasureItems;
		TreasureDatabaseItem item = items [TNRandom.RandBetweenInt (0, items.Count - 1)];

		GameVars.bingo.AddGems (item.gems);
		GameVars.AddCash (item.coins);

		SaveData.LocalSaveAll ();

		StartCoroutine (OpenChestCR (item));
	}

	IEnumerator OpenChestCR (TreasureDatabaseItem item)
	{
		// The button is also made non-interactable while the chest plays, on top of the
		// animIsComplete check in OpenChestPressed.
		animIsComplete = false;
		buttonOpenChest.interactable = false;
		treasureGO.SetActive (false);

		audioGroup.Play ("OpenChest");
		Sequence s = DOTween.Sequence ();
		s.Append (chestTransform.DOScale (1.2f, 0.3f).SetEase (Ease.InOutQuint));
		s.Append (chestTransform.DOScale (1f, 0.3f).SetEase (Ease.InOutQuint));
		// 0.6 s is the two 0.3 s scale steps of the sequence, so the treasure appears once the
		// chest has settled back to size 1.
		yield return new WaitForSeconds (0.6f);

		treasureImage.sprite = item.sprite;
		textTreasureName.text = item.name;
		textGems.text = item.gems.ToString ();
		textCoins.text = item.coins.ToString ();
		treasureGO.SetActive (true);
		audioGroup.Play ("Treasure");
		yield return new WaitForSeconds (1f);

		Refresh ();
		// When the last chest has been opened, both the button and the overlay flag stay off, so
		// the revealed treasure remains shown but no further press is taken.
		buttonOpenChest.interactable = GameVars.bingo.saveState.treasure.numUnopenedChests > 0;
		overlayIsActive = GameVars.bingo.saveState.treasure.numUnopenedChests > 0;
		animIsComplete = true;
	}
}
