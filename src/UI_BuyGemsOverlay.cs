/*
 * Presents the gem-pack store and its rewarded-video offer, following the coin store but reading
 * Gems values and "gems_" ids. DoInit pops the overlay on an Amazon Underground build. Otherwise
 * it wires the buttons, loads the bonus tiers, labels the video button and fills the packs. Pack
 * buttons send the Id that UpdateItems stored on each item to IAP.Inst().BuyProductID. A
 * successful rewarded ad lands in SuccessOrFailCallback, which shows the bought panel and credits
 * the gems through GameVars.bingo.BuyGems.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_BuyGemsOverlay : UI_BuyOverlayBase, ISuccessOrFailHandler
{
    [SerializeField]
    UI_SelectionGroup itemsGroup;
    [SerializeField]
    GameObject bonusBox;
    [SerializeField]
    TextMeshProUGUI bonusText1;
    [SerializeField]
    TextMeshProUGUI bonusText2;
    [SerializeField]
    TextMeshProUGUI watchVideoText;
    [SerializeField]
    Button watchVideoButton;
    [SerializeField]
    Button swapBuyScreenButton;

    bool hasNextLevel;
    float bonusPercent;
    float nextBonusPercent;
    int nextBonusXpLevel;
    bool isInited;

    void SwapScreenButtonPressed()
    {
        PopOverlayPressed(null);
        StartOverlay("pop_scene_buy_coins_overlay");
    }

    void GetBonusInfo()
    {
        // Must come before InitBonusBox and Refresh, both of which read the bonus fields it fills.
        GameVars.bingo.GetBonusInfo(ref bonusPercent, ref hasNextLevel, ref nextBonusPercent, ref nextBonusXpLevel);
    }

    public override void InitOverlay()
    {
        // InitOverlay builds the screen only on its first call; InitScreen rebuilds it whenever
        // invoked.
        if (!overlayHasBeenInitialised)
        {
            DoInit();
            overlayHasBeenInitialised = true;
        }
    }

    int GetVideoResult()
    {
        // Looked up anew on every call; the "gems_video" entry must exist because its Gems value
        // is read with no null check.
        JsonImport_IAP data = GameVars.GetIAPDataById("gems_video");
        return data.Gems;
    }

    public override void InitScreen()
    {
        DoInit();
    }

    void DoInit()
    {
        if (SKUHelper.isAmazonUnderground())
        {
            PopOverlayPressed(null);
            return;
        }

        InitBoughtOverlay();
        UIHelper.AddButton(swapBuyScreenButton, SwapScreenButtonPressed);
        GetBonusInfo();

        InitBonusBox();
        watchVideoText.text = "Watch a video for " + GetVideoResult();
        UIHelper.AddButton(watchVideoButton, WatchVideoPressed);
        // Hides the video button only if no rewarded ad can be shown now; the press handler
        // repeats the check.
        if (!AdMediator.CanShowRewardAd())
        {
            watchVideoButton.gameObject.SetActive(false);
        }

        InitItems();
        // Refresh has to follow InitItems and come before any pack press, since UpdateItems is
        // what sets each item's iapItem.
        Refresh();

        isInited = false;
        IAP.Inst().InitializePurchasing();
        UpdateInit();
        TNAnalytics.LogScreen(this.name);
    }

    private void InitBonusBox()
    {
        bonusBox.SetActive(true);
        bonusText1.text = "You currently receive " + bonusPercent + "% bonus gems.";

        if (hasNextLevel)
        {
            bonusText2.text = "Unlock " + nextBonusPercent + "% at XP level " + nextBonusXpLevel;
        }
        else
        {
            bonusText2.text = string.Empty;
        }
    }

    void UpdateInit()
    {
        if (isInited)
        {
            return;
        }

        isInited = true;
    }

    void Refresh()
    {
        UpdateItems();
    }

    void UpdateIAP()
    {
        if (SKUHelper.CanUseIAP() && IAP.purchasingInitialized)
        {
        }
    }

    void InitItems()
    {
        itemsGroup.Init();
        itemsGroup.SetSelection(0);

        for (int i = 0; i < itemsGroup.NumItems(); i++)
        {
            UI_BuyItem item = (UI_BuyItem)itemsGroup.GetItem(i);
            item.index = i;

            item.AddButton(ItemPressed);
        }
    }

    void ItemPressed(GameObject go)
    {
        UI_BuyItem item = go.GetComponent<UI_BuyItem>();


        IAP.Inst().BuyProductID(item.iapItem.Id);
        SaveData.LocalSaveAll();
        Refresh();
    }

    void UpdateItems()
    {
        for (int i = 0; i < itemsGroup.NumItems(); i++)
        {
            UI_BuyItem item = (UI_BuyItem)itemsGroup.GetItem(i);
            // Position i maps to the id "gems_" + (i + 1), so the third item uses "gems_3".
            string itemName = "gems_" + (i + 1).ToString();

            JsonImport_IAP iapData = GameVars.GetIAPDataById(itemName);
            item.iapItem = iapData;

            int iapStartAmt = item.iapItem.Gems;
            // iapEndAmt is the bonus-adjusted count shown as the main amount; iapStartAmt is the
            // base count, displayed only when bonusPercent is above 0.
            int iapEndAmt = GameVars.bingo.GetGemOrCashBonusAmount(iapStartAmt);
            item.rewardAmt = iapEndAmt;

            item.textCost.text = IAP.GetPriceString(iapData.Id);
            item.textOriginalAmount.text = iapStartAmt.ToString();
            item.textAmount.text = iapEndAmt.ToString();

            item.originalAmountGO.SetActive(bonusPercent > 0);

            if (item.saleGO)
            {
                item.saleGO.SetActive(false);
            }

            // The item at position i needs at least i+1 entries in its sprite list.
            item.SetIcon(i);
        }
    }

    void WatchVideoPressed(GameObject go)
    {
        if (!AdMediator.CanShowRewardAd())
        {
            return;
        }
        AdMediator.ShowRewardAd(this);
    }

    public void SuccessOrFailCallback(bool success, string info)
    {
        if (success)
        {
            // Gems go in the second argument; with coins at 0, StartBoughtOverlay writes them into
            // its primary text.
            StartBoughtOverlay(0, GetVideoResult());
            GameVars.bingo.BuyGems(GetVideoResult());
            SaveData.LocalSaveAll();
        }
        // Redraws the packs whether or not the ad succeeded; a failure credits nothing.
        Refresh();
    }
}
