/*
 * Wraps BillingService with one persistent instance and a static flag set when connecting
 * succeeds. Each purchase answer reaches ProcessPurchase, which sends the more-balls product to
 * the HUD offer and otherwise credits VIP, a special offer or coins and gems, then saves.
 */
using UnityEngine;
using AppStore;

public class IAP : MonoBehaviour
{
	public static bool purchasingInitialized = false;

	static IAP instance = null;

	/// <summary>
	/// Finds an existing IAP or creates one; Awake then keeps it across scene loads.
	/// </summary>
	public static IAP Inst()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<IAP>();

			if (instance == null)
			{
				GameObject go = new GameObject("IAP");
				instance = go.AddComponent<IAP>();
			}
		}
		return instance;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void InitializePurchasing()
	{
		// A failed connect leaves the flag false, so a later call tries again.
		if (purchasingInitialized)
			return;

		BillingService.Connect(OnInitialized);
	}

	void OnInitialized(bool success)
	{
		purchasingInitialized = success;
		Debug.Log("IAP initialized " + success);
	}

	public static string GetPriceString(string id)
	{
		// Before billing connects, every price is an empty string.
		if (!purchasingInitialized)
			return string.Empty;

		return BillingService.GetPrice(id);
	}

	public void BuyProductID(string id)
	{
		if (!purchasingInitialized)
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			return;
		}

		Debug.Log("BuyProductID " + id);
		BillingService.Purchase(id, ProcessPurchase);
	}

	void ProcessPurchase(string id, bool paid)
	{
		// the round's more-balls offer waits for the answer, paid or not
		if (id == HUDControllerScript.MoreBallsOffer.purchaseId && HUDControllerScript.Script != null)
		{
			// The offer gets both paid and unpaid answers; nothing is credited or saved on this
			// path.
			HUDControllerScript.Script.hud_bingo.moreBallsOffer.SuccessOrFailCallback(paid, id);
			return;
		}

		if (!paid)
		{
			Debug.Log("ProcessPurchase FAIL. Not paid: " + id);
			return;
		}

		JsonImport_IAP iapData = GameVars.GetIAPDataById(id);
		if (iapData == null)
		{
			Debug.LogError("ProcessPurchase FAIL. Unknown product: " + id);
			return;
		}

		Debug.Log("ProcessPurchase " + iapData);

		// Matched by prefix, so any id starting vip_subscription or specialoffer takes that
		// branch.
		if (id.StartsWith("vip_subscription"))
		{
			GameVars.bingo.SetVIPActive(true);
		}
		else if (id.StartsWith("specialoffer"))
		{
			// the offer overlay credits its own bundle
			UI_BuySpecialOfferOverlay offerOverlay = FindObjectOfType<UI_BuySpecialOfferOverlay>();
			if (offerOverlay != null)
			{
				offerOverlay.SuccessOrFailCallback(true, id);
			}
			else
			{
				// With no offer overlay open, the bundle's listed coins and gems are credited
				// without any bonus.
				GameVars.BuyCash(iapData.Coins);
				GameVars.bingo.BuyGems(iapData.Gems);
			}
		}
		else
		{
			// Other packs pass through GetGemOrCashBonusAmount; only positive results are
			// credited, and the gem pack stat counts only when gems come.
			int coins = GameVars.bingo.GetGemOrCashBonusAmount(iapData.Coins);
			int gems = GameVars.bingo.GetGemOrCashBonusAmount(iapData.Gems);

			if (coins > 0)
			{
				GameVars.BuyCash(coins);
			}
			if (gems > 0)
			{
				GameVars.bingo.BuyGems(gems);
				GameVars.bingo.AddStat(GlobalStat.GemPacksBought, 1);
			}

			UI_BuyOverlayBase buyOverlay = FindObjectOfType<UI_BuyOverlayBase>();
			if (buyOverlay != null)
			{
				buyOverlay.StartBoughtOverlay(coins, gems);
			}
		}

		// Every credited purchase is saved locally, and to the cloud once cloud saving is allowed.
		SaveData.LocalSaveAll();
	}
}
