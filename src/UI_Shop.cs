/*
 * Runs the shop screen, which has four tabs: the first three each list buyable items of one
 * category, and the fourth shows custom photo dauber slots. InitShopItemGroup spawns one
 * UI_ShopItem per buyable in the current tab. UpdateShopItemGroup, run through Refresh, then fills
 * those items by position from the buyable definitions and from the owned and selected flags saved
 * in GameVars.bingo. An item click buys or selects an item and changes the saved state, then calls
 * Refresh and saves locally, so the display is redrawn from saved state after each click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using DG.Tweening;
using TMPro;

public class UI_Shop : UI_Screen_Base
{

	//--------------------------------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------------------------------

	static int currentTab = 0;

	[SerializeField, Group("Links")] AudioPlayerGroup audioGroup;

	[SerializeField, Group("Links")] UI_SelectionGroup shopItemGroup;
	[SerializeField, Group("Links")] Pop_Buyables buyables;
	[SerializeField, Group("Links")] UI_ShopItem shopItemPrefab;
	[SerializeField, Group("Links")] GameObject shopItemHolderGO;
	[SerializeField, Group("Links")] Button[] tabButtons;
	[SerializeField, Group("Links")] ScrollRect scrollRect;

	[SerializeField, Group("Links")] UI_SelectPhotoDaubItem[] photoDaubButtons;
	[SerializeField, Group("Links")] GameObject customDaubPanelGO;

	/// <summary>
	/// Read from the first tab's Image before any tinting, and put back on every tab that is not
	/// current.
	/// </summary>
	private Color origTabColor;
	/// <summary>
	/// Tint for the current tab, in the 0–1 channel range: full red and alpha, with reduced green
	/// and blue.
	/// </summary>
	private Color highlightTabColor = new Color(1,0.6f,0.6f,1);

	// Use this for starting anything after the UIController Awake()
	//--------------------------------------------------------------------------------------------------
	public override void InitScreen ()
	{
		InitScreenBase ();

		// The four tabs are wired by fixed index, so tabButtons needs at least four entries,
		// mapped to tab indices 0–3.
		UIHelper.AddButton(tabButtons[0], TabClicked1, false);
		UIHelper.AddButton(tabButtons[1], TabClicked2, false);
		UIHelper.AddButton(tabButtons[2], TabClicked3, false);
		UIHelper.AddButton(tabButtons[3], TabClicked4, false);

		customDaubPanelGO.SetActive(false);

		// Must run before Refresh, because SetTabHighlights overwrites the tab colors and the
		// original color would be lost.
		GetOrigTabColor();

		// Builds the item objects that UpdateShopItemGroup, inside Refresh, indexes by position.
		InitShopItemGroup();
		InitPhotoDaubButtons();

		Refresh();

		// currentTab is static, so the screen reopens on the last used tab; no click sound is
		// played here.
		TabClicked(currentTab, false);
		
		//Analytics
		TNAnalytics.LogScreen (this.name);
	}

	void Refresh()
	{
		UpdateShopItemGroup();
		SetTabHighlights();
	}

	void UpdatePhotoDaubButtons()
	{
		// A slot is marked selected only while the custom dauber is in use and its index matches
		// the saved index; otherwise every slot is cleared.
		for(int i = 0; i < photoDaubButtons.Length; i++)
		{
			if(GameVars.bingo.saveState.usingMyDauber)
			{
				photoDaubButtons[i].selectedGO.SetActive( GameVars.bingo.saveState.usingMyDauberIndex == i );
			}
			else
			{
				photoDaubButtons[i].selectedGO.SetActive(false);
			}
		}
	}

	void InitPhotoDaubButtons()
	{
		for(int i = 0; i < photoDaubButtons.Length; i++)
		{
			photoDaubButtons[i].InitFromController(i);
			UIHelper.AddButton(photoDaubButtons[i].button, PhotoDaubButtonPressed, true);
			UIHelper.AddButton(photoDaubButtons[i].editButton, PhotoDaubEditButtonPressed, true);
		}

		UpdatePhotoDaubButtons();
	}

	void PhotoDaubEditButtonPressed(GameObject go)
	{
		// GetComponentInParent also checks the object itself, so this works for the edit button
		// and also when PhotoDaubButtonPressed forwards the slot's own button.
		UI_SelectPhotoDaubItem item = go.GetComponentInParent<UI_SelectPhotoDaubItem>();
		Debug.Log( item.index );

		UpdatePhotoDaubButtons();

		// The slot index is saved before the image selector opens, so that screen can read which
		// slot it fills; usingMyDauber is left unchanged here.
		GameVars.bingo.saveState.usingMyDauberIndex = item.index;
		GameVars.hasComeFromUI = true;
		GlobalUIController.StartScreen( "pop_scene_image_selector", 0.3f, true );
	}

	void PhotoDaubButtonPressed(GameObject go)
	{
		UI_SelectPhotoDaubItem item = go.GetComponent<UI_SelectPhotoDaubItem>();

		// An empty slot can't be used as a dauber, so pressing it opens the image selector for
		// that slot instead.
		if(!item.HasImage())
		{
			PhotoDaubEditButtonPressed(go);
			return;
		}

		Debug.Log( item.index );
		
		GameVars.bingo.saveState.usingMyDauberIndex = item.index;
		// Choosing a photo slot switches to the custom dauber; SetSelected clears this flag again
		// when a bought dauber is picked on tab 0.
		GameVars.bingo.saveState.usingMyDauber = true;

		UpdatePhotoDaubButtons();
	}

	void DeleteAllButtons()
	{
		// On the first build the list has not been created yet, so there is nothing to destroy.
		if(shopItemGroup.selectableItems == null)
			return;
		
		if(shopItemGroup.selectableItems.Count == 0)
			return;
		
		foreach(UI_Selectable_Base item in shopItemGroup.selectableItems)
		{
			// Destroy removes the objects at the end of the frame; the list itself is replaced
			// right after, in InitShopItemGroup.
			Destroy(item.gameObject);
		}
	}

	void InitShopItemGroup()
	{
		DeleteAllButtons();

		// A fresh list keeps GetItem(i) in UpdateShopItemGroup lined up with index i of
		// buyablesList for the current tab.
		shopItemGroup.selectableItems = new List<UI_Selectable_Base>();

		List<Pop_BuyableDef> buyablesList = buyables.GetAll((Pop_BuyableDef.Category)currentTab);

		for(int i = 0; i < buyablesList.Count; i++)
		{
			UI_ShopItem item = Instantiate(shopItemPrefab);

			//Parent and scale
			item.transform.parent = shopItemHolderGO.transform;
			// Setting transform.parent keeps the world scale, so the local scale is reset to match
			// the holder's layout.
			item.transform.localScale = Vector3.one;
			
			//Button
			item.AddButton(ShopItemClicked, null, false);
				
			//Add to group
			shopItemGroup.selectableItems.Add(item);
		}

		shopItemGroup.Init();
		shopItemGroup.SetSelection(0);
	}

	void ShopItemClicked(GameObject go)
	{
		UI_ShopItem shopItem = go.GetComponent<UI_ShopItem>();

		GameVars_Bingo gameVars = GameVars.bingo;

		// There are three outcomes. Owned items are selected. Buyable items are paid for, marked
		// owned and selected. Non-reward items whose level is met but which the player can't
		// afford open the coin purchase overlay. Other items only get the refresh below.
		if(!shopItem.owned)
		{
			if(shopItem.canBuy)
			{
				// UpdateShopItemGroup set canBuy only when the level was met and the player's cash
				// was at least the price.
				GameVars.SpendCash(shopItem.price);

				//Analytics
				TNAnalytics.SpendCurrency(TNAnaltyicsCurrency.Coins, shopItem.textItemName.text, shopItem.price);

				gameVars.SetOwnedShopItem(shopItem.def.index, true);

				SetSelected(shopItem.def);

				audioGroup.Play("Purchase");
			}
			else if(!shopItem.isRewardItem && gameVars.GetXPLevel() >= shopItem.def.requiredXPLevel)
			{
				StartOverlay("pop_scene_buy_coins_overlay");
			}
		}
		else
		{
			SetSelected(shopItem.def);
			audioGroup.Play("Select");
		}

		// Runs on every click: item states and tab colors are redrawn from saved state, then
		// everything is saved locally.
		Refresh();
		SaveData.LocalSaveAll();
	}

	void SetSelected(Pop_BuyableDef def)
	{
		GameVars_Bingo gameVars = GameVars.bingo;
		
		// Selection is exclusive within a category. For example, with items 3, 5 and 8 in the
		// category and def.index 5, item 5 is set selected and items 3 and 8 are cleared.
		List<Pop_BuyableDef> buyablesList = buyables.GetAll(def.category);

		for(int i = 0; i < buyablesList.Count; i++)
		{
			gameVars.SetSelectedShopItem(buyablesList[i].index, buyablesList[i].index == def.index);
		}

		// Picking a regular dauber on the first tab turns off the custom photo dauber.
		if(currentTab == 0)
		{
			GameVars.bingo.saveState.usingMyDauber = false;
		}
	}

	void UpdateShopItemGroup()
	{
		GameVars_Bingo gameVars = GameVars.bingo;

		List<Pop_BuyableDef> buyablesList = buyables.GetAll((Pop_BuyableDef.Category)currentTab);

		for(int i = 0; i < buyablesList.Count; i++)
		{
			int buyableIndex = buyablesList[i].index;

			// Relies on the group holding at least as many items as this tab has buyables, in the
			// same order, as built by InitShopItemGroup.
			UI_ShopItem item = shopItemGroup.GetItem(i) as UI_ShopItem;

			Pop_BuyableDef data = buyablesList[i];
			item.def = data;

			item.textItemName.text = data.displayName;
			item.textCost.text = data.price.ToString();
			item.iconImage.sprite = data.shopSprite;
			item.saleGO.SetActive(false);
			item.isRewardItem = data.isReward;
			item.price = data.price;
			// Every flag and visual is reset first, then switched on below only where the saved
			// state calls for it.
			item.canBuy = false;
			item.owned = false;
			item.isSelected = false;
			item.buyButtonGO.SetActive(false); // Set false by default, true if conditions met

			item.shopSelectedGO.SetActive(false);
			item.selectButtonGO.SetActive(false);

			// The shown level is one above the stored requirement, but the check below uses the
			// stored value. For example, requiredXPLevel 4 shows "5" and unlocks once GetXPLevel()
			// returns 4 or more.
			int xpLevel = data.requiredXPLevel + 1;

			item.requiredXPText.text = xpLevel.ToString();
			
			bool canAfford = GameVars.GetCash() >= data.price;
			bool meetsLevel = GameVars.bingo.GetXPLevel() >= (xpLevel-1);
			// Reward items are never bought. Unowned ones show the reward badge with a black
			// silhouette icon; owned ones show either the selected mark or a select button.
			if(item.isRewardItem)
			{
				item.canBuy = false;

				//Don't be able to buy XP Claim items
				if( !gameVars.GetOwnedShopItem(buyableIndex) )
				{
					item.owned = false;
					item.rewardItemGO.SetActive(true);
					item.shopSelectedGO.SetActive(false);
					item.selectButtonGO.SetActive(false);

					item.iconImage.color = new Color(0,0,0,1);
				}
				else
				{
					item.iconImage.color = new Color(1,1,1,1);

					item.owned = true;
					item.rewardItemGO.SetActive(false);

					if( gameVars.GetSelectedShopItem(buyableIndex) )
					{
						item.shopSelectedGO.SetActive(true);
						item.selectButtonGO.SetActive(false);
					}
					else
					{
						item.shopSelectedGO.SetActive(false);
						item.selectButtonGO.SetActive(true);
					}
				}

				item.buyButtonGO.SetActive(false);
				item.requiredXPGO.SetActive(false);
				item.requiredXPGO.SetActive(false);
			}
			else
			{
				item.rewardItemGO.SetActive(false);

				if(meetsLevel)
				{
					item.iconImage.color = new Color(1,1,1,1);
					item.requiredXPGO.SetActive(false);
					item.buyButtonImage.sprite = item.buttonEnabledSprite;
				}
				else
				{
					item.iconImage.color = new Color(0,0,0,1);
					item.requiredXPGO.SetActive(true);
					item.buyButtonImage.sprite = item.buttonDisabledSprite;
				}

				//Determine if we can buy or not
				if( !gameVars.GetOwnedShopItem(buyableIndex) )
				{
					item.buyButtonGO.SetActive(meetsLevel);

					if( meetsLevel)
					{
						if(canAfford)
						{
							item.canBuy = true;
						}
					}
					
					item.owned = false;
				}
				else
				{
					item.owned = true;
					item.canBuy = false;
					
					//If daubers tab and custom daubs are selected
					if(currentTab == 0 && gameVars.saveState.usingMyDauber)
					{
						item.selectButtonGO.SetActive(true);
					}
					else if( gameVars.GetSelectedShopItem(buyableIndex) )
					{
						item.shopSelectedGO.SetActive(true);
						item.selectButtonGO.SetActive(false);
					}
					else
					{
						item.shopSelectedGO.SetActive(false);
						item.selectButtonGO.SetActive(true);
					}
				}
			}
		}
	}

	void GetOrigTabColor()
	{
		// Assumes all tabs share the first tab's base color.
		Image image = tabButtons[0].GetComponent<Image>();
		origTabColor = image.color;
	}

	void SetTabHighlights()
	{
		for(int i = 0; i < tabButtons.Length; i++)
		{
			Image image = tabButtons[i].GetComponent<Image>();

			if(i == currentTab)
				image.color = highlightTabColor;
			else
				image.color = origTabColor;
		}
	}

	void TabClicked(int _index, bool playSound = true)
	{
		currentTab = _index;
		// The photo dauber tab has no item list to rebuild, so it only shows the slot panel and
		// refreshes the slots.
		if(currentTab == 3)
		{
			customDaubPanelGO.SetActive(true);
			UpdatePhotoDaubButtons();
			Refresh();
		}
		else
		{
			customDaubPanelGO.SetActive(false);
			// Other tabs rebuild the list for the new category and scroll back to the top; a
			// normalized position of 1 is the top edge.
			InitShopItemGroup();
			Refresh();
			scrollRect.verticalNormalizedPosition = 1;
		}

		if(playSound)
		{
			if(_index == 0)
				audioGroup.Play("ClickTab1");
			
			if(_index == 1)
				audioGroup.Play("ClickTab2");
			
			if(_index == 2)
				audioGroup.Play("ClickTab3");

			if(_index == 3)
				audioGroup.Play("ClickTab1");
		}
	}

	void TabClicked1(GameObject go)
	{
		TabClicked(0);
	}

	void TabClicked2(GameObject go)
	{
		TabClicked(1);
	}

	void TabClicked3(GameObject go)
	{
		TabClicked(2);
	}

	void TabClicked4(GameObject go)
	{
		TabClicked(3);
	}
}
