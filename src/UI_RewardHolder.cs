/*
 * Shows a reward track as one UI item per reward in a RewardGroup. InitFromController must run
 * first: it destroys the old items, builds new ones under itemContainerGO and registers them in a
 * fresh selection group. UpdateFromController then fills each item's text and icon. It marks items
 * before the current level as completed and the item at the current level as current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class UI_RewardHolder : MonoBehaviour {	
	[SerializeField] UI_RewardHolderItem rewardHolderItemPrefab;
	[SerializeField] GameObject itemContainerGO = null;
	UI_SelectionGroup rewardSelectionGroup;
	RewardGroup currentRewardGroup;
	string amountPostfix;
	public void InitFromController(RewardGroup _rewardGroup, string _amountPostfix)	{
		DeleteAllButtons();
		rewardSelectionGroup = new UI_SelectionGroup();
		currentRewardGroup = _rewardGroup;
		InitRewardItemGroup(_amountPostfix);
	}
	
	public void UpdateFromController(LevelAndValue levelAndValue) {
		UpdateRewardItemGroup(levelAndValue);
	}

	void DeleteAllButtons() {
		var buttons = itemContainerGO.GetComponentsInChildren<UI_Selectable_Base>();
		foreach (var but in buttons)
		{
			// Destroy takes effect at the end of the frame, so the old items stay in the hierarchy
			// until then.
			Destroy(but.gameObject);
		}
	}
	
	void InitRewardItemGroup(string _amountPostfix) {
		amountPostfix = _amountPostfix;
		DeleteAllButtons();
		rewardSelectionGroup.selectableItems = new List<UI_Selectable_Base>();
		for (int i = 0; i < currentRewardGroup.items.Count; i++)
		{
			var newItem = UI_RewardHolderItem.Instantiate(rewardHolderItemPrefab);
			newItem.transform.parent = itemContainerGO.transform;
			// Assigning parent keeps the world transform, so the local scale is reset to undo any
			// scaling from the new parent.
			newItem.transform.localScale = Vector3.one;
			rewardSelectionGroup.selectableItems.Add(newItem);
		}
		rewardSelectionGroup.Init();
		rewardSelectionGroup.SetSelection(0);
	}

	void UpdateRewardItemGroup(LevelAndValue levelAndValue) {
		int currentLevel = levelAndValue.level;
		for (int i = 0; i < currentRewardGroup.items.Count; i++)
		{
			UI_RewardHolderItem item = (UI_RewardHolderItem)rewardSelectionGroup.selectableItems[i];
			
			RewardItem rewardItem = currentRewardGroup.GetItem(i);
			item.amtNeededText.text = rewardItem.valueNeeded.ToString() + " " + amountPostfix;
			
			item.SetImageSpriteAndText(rewardItem);

			// With level 2, items 0 and 1 show completed, item 2 shows current, and later items
			// show neither.
			if (i < currentLevel) {
				item.currentImage.gameObject.SetActive(false);
				item.completedImage.gameObject.SetActive(true);	
			} else if (i == currentLevel) {				
				item.currentImage.gameObject.SetActive(true);
				item.completedImage.gameObject.SetActive(false);				
			} else {				
				item.currentImage.gameObject.SetActive(false);
				item.completedImage.gameObject.SetActive(false);				
			}
		}		
	}
}
