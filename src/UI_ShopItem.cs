/*
 * Holds the view references and per-item state for one shop entry and has no logic of its own.
 * UI_Shop fills all of it in UpdateShopItemGroup and reads owned, canBuy, price and def when the
 * item is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_ShopItem : UI_Selectable_Base
{
	//--------------------------------------------------------------------------------------------------
	// VARIABLES
	//--------------------------------------------------------------------------------------------------

	[SerializeField] public TextMeshProUGUI textCost;
	[SerializeField] public TextMeshProUGUI textItemName;
	[SerializeField] public TextMeshProUGUI requiredXPText;
	[SerializeField] public GameObject requiredXPGO;
	[SerializeField] public GameObject saleGO;
	[SerializeField] public Image iconImage;
	[SerializeField] public Image buyButtonImage;
	[SerializeField] public GameObject selectButtonGO;
	[SerializeField] public GameObject shopSelectedGO;
	[SerializeField] public GameObject buyButtonGO;
	[SerializeField] public Sprite buttonEnabledSprite;
	[SerializeField] public Sprite buttonDisabledSprite;
	[SerializeField] public GameObject rewardItemGO;

	public bool isRewardItem;
	public bool owned;
	/// <summary>
	/// True only for an unowned, non-reward item whose level is met and whose price the player can
	/// afford.
	/// </summary>
	public bool canBuy;
	public int price;
	public bool isSelected;

	public Pop_BuyableDef def;
}
