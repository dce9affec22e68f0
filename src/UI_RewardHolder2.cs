/*
 * Shows the same reward track as UI_RewardHolder, but each item shows its 1-based position instead
 * of the amount needed, and the list scrolls to follow the current level. InitFromController
 * builds the items and resets the scroll. UpdateFromController refreshes every item and then
 * scrolls, so it relies on the items InitFromController made.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;

public class UI_RewardHolder2 : MonoBehaviour {	
	[SerializeField] UI_RewardHolderItem2 rewardHolderItemPrefab;
	[SerializeField] GameObject itemContainerGO = null;
	[SerializeField] ScrollRect scrollRect;
	bool isVisible;
	
	UI_SelectionGroup rewardSelectionGroup;
	RewardGroup currentRewardGroup;
	string amountPostfix;
	public void InitFromController(RewardGroup _rewardGroup, string _amountPostfix)	{
		DeleteAllButtons();
		rewardSelectionGroup = new UI_SelectionGroup();
		currentRewardGroup = _rewardGroup;
		InitRewardItemGroup(_amountPostfix);
		SetVisibility(true);
		SetPos(0, 0);
	}

	public void ToggleVisibility() {
		isVisible = !isVisible;
		SetVisibility(isVisible);
	}

	public void SetVisibility(bool visible) {
		isVisible = visible;
		
		if (isVisible == false) {
			return;
		}
		
		if (isVisible == true) {
			return;
		}		
	}

	void SetPos(int current, int total) {
		// verticalNormalizedPosition 1 is the top of a ScrollRect, so 1 - norm moves the view down
		// as current grows. A norm of 0.25 puts the view at 0.75.
		float norm = TNUtils.ScaleToPreLimit(0f, 1f, 0, total - 1 , current);
		scrollRect.verticalNormalizedPosition = 1 - norm;
	}
	
	public void UpdateFromController(LevelAndValue levelAndValue) {
		UpdateRewardItemGroup(levelAndValue);
		// The item count is passed as total, so SetPos measures the level against indices 0 to
		// count - 1.
		SetPos(levelAndValue.level, currentRewardGroup.GetNumItems());
	}

	void DeleteAllButtons() {
		var buttons = itemContainerGO.GetComponentsInChildren<UI_Selectable_Base>();
		foreach (var but in buttons)
		{
			Destroy(but.gameObject);
		}
	}
	
	void InitRewardItemGroup(string _amountPostfix) {
		amountPostfix = _amountPostfix;
		DeleteAllButtons();
		rewardSelectionGroup.selectableItems = new List<UI_Selectable_Base>();
		for (int i = 0; i < currentRewardGroup.items.Count; i++)
		{
			var newItem = UI_RewardHolderItem2.Instantiate(rewardHolderItemPrefab);
			// SetParent keeps the world transform by default, hence the local scale reset.
			newItem.transform.SetParent(itemContainerGO.transform);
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
			// The cast holds because InitRewardItemGroup added only UI_RewardHolderItem2
			// instances, one per reward.
			UI_RewardHolderItem2 item = (UI_RewardHolderItem2)rewardSelectionGroup.selectableItems[i];
			
			RewardItem rewardItem = currentRewardGroup.GetItem(i);
			
			item.SetImageSpriteAndText(rewardItem);
			// Shown as i + 1, so the first reward reads 1.
			item.rewardNumbertext.text = (i+1).ToString();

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
