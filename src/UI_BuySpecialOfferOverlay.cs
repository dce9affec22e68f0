/*
 * Runs the special-offer bundle screen, a single purchase that grants both coins and gems. DoInit
 * reads the current offer type from the save state, then picks the matching IAP id and either the
 * welcome or the normal layout. It also computes the bonus tier itself from the database and fills
 * the price and amounts from that id's IAP entry. The buy button sends the chosen id to
 * IAP.Inst().BuyProductID. On success, SuccessOrFailCallback shows and credits that entry's Coins
 * and Gems, while Update rewrites the countdown every frame from SpecialOfferHandler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using AdvancedInspector;

public class UI_BuySpecialOfferOverlay : UI_BuyOverlayBase, ISuccessOrFailHandler
{
    [SerializeField]
    [Group("Bonus")]
    GameObject bonusBox;
    [SerializeField]
    [Group("Bonus")]
    TextMeshProUGUI bonusText1;
    [SerializeField]
    [Group("Bonus")]
    TextMeshProUGUI bonusText2;
   
    [SerializeField]
    Button buyOfferButton;    
    [SerializeField]
    TextMeshProUGUI buyOfferButtonText;    
    [SerializeField]
    TextMeshProUGUI coinsText;
    [SerializeField]
    TextMeshProUGUI gemsText;
    [SerializeField]
    TextMeshProUGUI offerEndsInText;


    [SerializeField]
    GameObject welcomeOfferGO;
    [SerializeField]
    GameObject normalOfferGO;

    bool hasNextLevel;
    float bonusPercent;
    float nextBonusPercent;
    int nextBonusXpLevel;
    bool isInited;

    string offerIAP_Name = "specialoffer_1";

    /// <summary>
    /// Scans the database's IAP list by Id and returns null when nothing matches. Callers here read
    /// fields off the result without a check, so every id DoInit can choose must exist.
    /// </summary>
    JsonImport_IAP GetIAPDataById(string id)
    {
        var allIAPData = GlobalDatabase.GetAsset().iapData;

        foreach (var iapData in allIAPData)
        {
            if (iapData.Id == id)
            {
                return iapData;
            }
        }

        return null;
    }

    void GetBonusInfo()
    {
        var xp = GameVars.bingo.GetXPLevel();
        // Tiers in xpIapBonusInfo are read in list order; the list must be non-empty, since the
        // last tier is indexed before the loop.
        var boundaryCount = GlobalDatabase.GetAsset().xpIapBonusInfo.Count;
        var boundaryFirst = GlobalDatabase.GetAsset().xpIapBonusInfo[boundaryCount - 1];
        // The last tier's percent is the fallback when the XP level is above every MaxLevel
        // checked in the loop.
        bonusPercent = boundaryFirst.IapBonusPercent;
        hasNextLevel = false;

        for (var i = 0; i < boundaryCount; i++)
        {
            hasNextLevel = true;
            var next = i + 1;

            // On the last tier there is no next one, so that tier is compared against itself and
            // hasNextLevel stays false.
            if (next >= GlobalDatabase.GetAsset().xpIapBonusInfo.Count)
            {
                hasNextLevel = false;
                next = i;
            }

            var boundaryLo = GlobalDatabase.GetAsset().xpIapBonusInfo[i];
            var boundaryHi = GlobalDatabase.GetAsset().xpIapBonusInfo[next];

            // The XP level is tested against the next tier's MaxLevel, while the percent comes
            // from the current tier. Example with tiers (10, 0%), (20, 5%), (30, 10%): XP 25 fails
            // at i=0 (25 > 20) and matches at i=1 against 30, giving 5% with 10% next at level 30.
            // XP 35 matches nothing and keeps 10% with no next level.
            if (xp <= boundaryHi.MaxLevel)
            {
                bonusPercent = boundaryLo.IapBonusPercent;

                if (hasNextLevel)
                {
                    nextBonusPercent = boundaryHi.IapBonusPercent;
                    nextBonusXpLevel = boundaryHi.MaxLevel;
                }

                i = 9999999;
                break;
            }
        }
    }

    public override void InitOverlay()
    {
        if (!overlayHasBeenInitialised)
        {
            DoInit();
            overlayHasBeenInitialised = true;
        }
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

        SaveState_GameVars saveState = GameVars.bingo.saveState;
        int offerType = saveState.currentSpecialOffer.offerType;
        // Offer types 1 to 3 pick their own ids; type 0 and any other value use
        // "specialoffer_initial".
        offerIAP_Name = "specialoffer_initial";

        if (offerType == 1)
            offerIAP_Name = "specialoffer_1";

        if (offerType == 2)
            offerIAP_Name = "specialoffer_2";

        if (offerType == 3)
            offerIAP_Name = "specialoffer_3";

        Debug.Log("offerIAP_Name " + offerIAP_Name);

        welcomeOfferGO.SetActive(false);
        normalOfferGO.SetActive(false);

        // Only type 0 shows the welcome layout; every other type, including unknown ones, shows
        // the normal layout.
        if (offerType == 0)
            welcomeOfferGO.SetActive(true);
        else
            normalOfferGO.SetActive(true);

        offerEndsInText.text = string.Empty;

        InitBoughtOverlay();
        GetBonusInfo();

        UIHelper.AddButton(buyOfferButton, BuyOfferPressed);

        InitOffer();
        Refresh();

        isInited = false;
        IAP.Inst().InitializePurchasing();
        UpdateInit();
        TNAnalytics.LogScreen(this.name);
    }

    void Update()
    {
        var ts = SpecialOfferHandler.GetTimeSpanRemaining();

        // The components are joined without padding, so 1 h 5 min 9 s reads "1:5:9".
        offerEndsInText.text = "Offer ends in "
            + ts.Hours + ":" + ts.Minutes + ":" + ts.Seconds;
    }

    private void InitBonusBox()
    {
        bonusBox.SetActive(true);
        bonusText1.text = "You currently receive " + bonusPercent + "% bonus coins.";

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
    }

    void UpdateIAP()
    {
        if (SKUHelper.CanUseIAP() && IAP.purchasingInitialized)
        {
        }
    }

    void InitOffer()
    {
        JsonImport_IAP iapData = GetIAPDataById(offerIAP_Name);

        // The price is looked up by the offer id itself, the same id later passed to BuyProductID.
        buyOfferButtonText.text = "Buy Bundle For " + IAP.GetPriceString(offerIAP_Name);

        coinsText.text = iapData.Coins.ToString();
        gemsText.text = iapData.Gems.ToString();
    }

    void BuyOfferPressed(GameObject go)
    {       
        IAP.Inst().BuyProductID(offerIAP_Name);
        SaveData.LocalSaveAll();
        Refresh();
    }

    public void SuccessOrFailCallback(bool success, string info)
    {
        if (success)
        {
            JsonImport_IAP iapData = GetIAPDataById(offerIAP_Name);

            // Coins and gems come from the same offer entry; when both are non-zero, the bought
            // panel shows each in its own text.
            StartBoughtOverlay(iapData.Coins, iapData.Gems);
            GameVars.BuyCash(iapData.Coins);
            GameVars.bingo.BuyGems(iapData.Gems);
            SaveData.LocalSaveAll();
        }

        Refresh();
    }
}
