/*
 * Runs a daily egg-opening bonus: the player opens one egg, can watch a rewarded video to open a
 * second, and collected eggs fill a box that pays a larger reward and resets once it holds
 * numEggsInBasket eggs. InitScreen rebuilds the eggs from saved state, then starts UpdateCR only
 * if today's bingo number is still available. The coroutines move forward by polling flags that
 * the egg callbacks (EggPressed, EggFinishedOpening) and the ad callback (SuccessOrFailCallback)
 * set. Each collected egg is written to GameVars.bingo.saveState and saved at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

public class Pop_DailyBallBonus : UI_Screen_Base, ISuccessOrFailHandler
{
    [SerializeField]
    [Group("ProgressLinks")]
    private Pop_RewardOverlay rewardOverlayPrefab;

    [SerializeField]
    [Group("ProgressLinks")]
    private Canvas canvas;

    [SerializeField]
    private UnityEngine.UI.Button watchVideoButton;

    [SerializeField]
    private GameObject clickEggGO;

    [SerializeField]
    private GameObject comeBackTomorrowGO;

    [SerializeField]
    private GameObject backButtonGO;

    [SerializeField]
    private int numGemsA;
    [SerializeField]
    private int numGemsB;
    [SerializeField]
    private int numCashA;
    [SerializeField]
    private int numCashB;

    [SerializeField]
    List<DailyBonus_BingoEgg> eggs;

    [SerializeField]
    List<DailyBonus_BingoEggInBox> eggBoxEggs;

    /// <summary>
    /// Box capacity: reaching this count triggers the all-eggs reward and a full reset.
    /// </summary>
    int numEggsInBasket = 16;

    int currentDay;
    bool canClickEggs = false;
    bool eggFinishedOpening = false;
    bool videoComplete = false;
    bool videoSuccessful = false;

    int openingEggIndex = 0;

    RewardItem ri;

    public override void InitScreen()
    {
        /* Common init */
        InitScreenBase();
        UIHelper.AddButton(watchVideoButton, WatchVideoPressed, true);
        watchVideoButton.gameObject.SetActive(false);

        clickEggGO.SetActive(false);
        comeBackTomorrowGO.SetActive(false);

        currentDay = GameVars.bingo.GetUTCDayIndex();
        backButtonGO.SetActive(true);

        /* Set Eggshuffle so always the same eggs for the day */
        InitEggs();

        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(this.name);

        if (GameVars.bingo.IsDailyBingoNumberAvailable())
        {
            StartCoroutine(UpdateCR());
        }
        else
        {
            comeBackTomorrowGO.SetActive(true);
        }
    }

    void InitEggs()
    {
        TNSeededRandom rnd = new TNSeededRandom(GameVars.bingo.saveState.eggRandomSeed);
        int index = 0;
        foreach (var egg in eggs)
        {
            // Each egg gets the same seeded generator in list order, plus its saved opened flag,
            // so the layout and opened state stay the same until the seed changes.
            egg.InitFromController(rnd, index, EggPressed, EggFinishedOpening, GameVars.bingo.saveState.eggsOpened[index]);
            index++;
        }

        for(int i =0; i <eggBoxEggs.Count;i++)
        {
            eggBoxEggs[i].InitFromController(i);
        }
        // set the eggs in the box
        for (int i = 0; i < GameVars.bingo.saveState.numEggsCollected; i++)
        {
            eggBoxEggs[i].SetCollected(eggs[GameVars.bingo.saveState.eggBoxIndices[i]]);
        }
    }

    void ResetEverything()
    {
        GameVars.bingo.saveState.eggsOpened = new SerializableBoolArray();
        GameVars.bingo.saveState.numEggsCollected = 0;
        GameVars.bingo.saveState.eggBoxIndices = new SerializableIntArray();
        // A new seed gives a fresh egg layout for the next box; the cleared arrays and count make
        // InitEggs show an empty box.
        GameVars.bingo.saveState.eggRandomSeed = TNRandom.RandBetweenInt(0,999999);
        InitEggs();
        SaveData.LocalSaveAll();
    }

    void CollectNewEgg()
    {
        Debug.Log("collect new egg " + GameVars.bingo.saveState.numEggsCollected + "   " + openingEggIndex);
        // set the eggs in the box
        GameVars.bingo.saveState.eggBoxIndices[GameVars.bingo.saveState.numEggsCollected] = openingEggIndex;
        eggBoxEggs[GameVars.bingo.saveState.numEggsCollected].DoReveal(eggs[openingEggIndex]);
        eggBoxEggs[GameVars.bingo.saveState.numEggsCollected].PrintSettings();
        GameVars.bingo.saveState.numEggsCollected++;
        // Recording today's day index marks the daily bonus as used.
        GameVars.bingo.saveState.dailyBingoNumberLastDay = currentDay;
        SaveData.LocalSaveAll();
    }

    IEnumerator UpdateCR()
    {  
        int eggNumber = 0;
        // The first egg needs no video.
        yield return StartCoroutine(UpdateEggOpening(eggNumber++));

        videoComplete = false;
        videoSuccessful = false;
        watchVideoButton.gameObject.SetActive(true);
        clickEggGO.SetActive(false);

        // Waits until SuccessOrFailCallback reports a successful video; a failed ad brings back
        // the button, and the loop keeps waiting.
        while (videoComplete == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        /* Do next egg if they have watched the video */
        yield return StartCoroutine(UpdateEggOpening(eggNumber++));
        comeBackTomorrowGO.SetActive(true);

    }

    IEnumerator AllEggsCollectedCR()
    {
        StartAllEggsRewardPopup();
        yield return new WaitForSeconds(1f);
        // Waits until the player has dismissed the box reward overlay before wiping the
        // collection.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Pop_RewardOverlay reward = FindObjectOfType<Pop_RewardOverlay>();
            if (reward == null)
            {
                break;
            }
        }

        ResetEverything();
    }

    // show an egg and wait for it to be opened
    // called on first egg and after video watching
    IEnumerator UpdateEggOpening(int eggNumber)
    {
        watchVideoButton.gameObject.SetActive(false);
        // Clearing both flags first keeps an earlier opening from letting this egg skip its wait
        // or accept a click early.
        eggFinishedOpening = false;
        canClickEggs = false;
        clickEggGO.SetActive(false);
        yield return new WaitForSeconds(1f);

        canClickEggs = true;
        clickEggGO.SetActive(true);

        // Set by EggFinishedOpening when the egg's open animation ends.
        while (eggFinishedOpening == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // open the egg
        CollectNewEgg();
        // Leaves time for the box reveal before the reward popup; the back button, hidden in
        // EggPressed, comes back here.
        yield return new WaitForSeconds(3f);
        backButtonGO.SetActive(true);
        canClickEggs = false;
        clickEggGO.SetActive(false);
        ShowReward();
        yield return new WaitForSeconds(1f);
        // Polls until no Pop_RewardOverlay exists, meaning the player has closed the popup.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Pop_RewardOverlay reward = FindObjectOfType<Pop_RewardOverlay>();
            if (reward == null)
            {
                break;
            }
        }

        /* if all eggs have been collected pop up all eggs collected overlay and reset all the data */
        if (GameVars.bingo.saveState.numEggsCollected >= numEggsInBasket)
        {
            yield return StartCoroutine(AllEggsCollectedCR());
        }
    }

    // called by egg at end of shake() 
    public void EggFinishedOpening(DailyBonus_BingoEgg egg)
    {
        eggFinishedOpening = true;
        // The opened flag is saved with the next LocalSaveAll in CollectNewEgg.
        GameVars.bingo.saveState.eggsOpened[egg.index] = true;
    }

    // called by egg on click()
    public void EggPressed(DailyBonus_BingoEgg egg)
    {
        if (canClickEggs == false)
        {
            return;
        }
        // Clearing the flag before anything else means a second click ignores every other egg
        // until the next UpdateEggOpening.
        canClickEggs = false;
        clickEggGO.SetActive(false);

        openingEggIndex = egg.index;
        Debug.Log("opening egg index " + openingEggIndex);
        egg.PrintSettings();
        // The reward is rolled before the egg opens, so the image and the later popup use the same
        // ri.
        CalculateEggReward();
        if (ri.rewardType == RewardType.None)
        {
            egg.SetRewardImage(0);
        }
        if (ri.rewardType == RewardType.InstantCoins)
        {
            egg.SetRewardImage(1);
        }
        egg.Open();
        backButtonGO.SetActive(false);
    }

    void WatchVideoPressed()
    {
        // If no ad is ready the button stays visible so the player can try again.
        if (!AdMediator.CanShowRewardAd())
        {
            return;
        }
        watchVideoButton.gameObject.SetActive(false);
        // Passing this routes the result to SuccessOrFailCallback.
        AdMediator.ShowRewardAd(this);
    }

    /* -------------------------------------------------------- */
    void CalculateEggReward()
    {

        ri = new RewardItem();
        // About an even split: a roll under 50 gives 10–20 cherries, otherwise 500–1000 coins.
        int r = TNRandom.RandBetweenInt(0, 100);
        if (r < 50)
        {
            ri.rewardType = RewardType.InstantCherry;
            ri.rewardValue = TNRandom.RandBetweenInt(10, 20);
        }
        else
        {
            ri.rewardType = RewardType.InstantCoins;
            ri.rewardValue = TNRandom.RandBetweenInt(500, 1000);
        }
        if (GameVars.bingo.IsVIPActive())
        {
            // VIP doubles the rolled amount, e.g. 750 coins becomes 1500.
            ri.rewardValue*=2;
        }
    }

    void ShowReward()
    {
        StartRewardPopup();
    }

    void StartAllEggsRewardPopup()
    {
        Pop_RewardOverlay overlay = GameObject.Instantiate(rewardOverlayPrefab);

        // A local reward, so the per-egg reward in the field is left untouched.
        RewardItem ri = new RewardItem();
        ri.rewardType = RewardType.DailyCherries;
        ri.rewardValue = 1;
        if (GameVars.bingo.IsVIPActive())
        {
            ri.rewardValue = 2;
        }
        overlay.InitFromButton(canvas.transform, "Collected A Box Of Eggs", ri);
    }

    void StartRewardPopup()
    {
        Pop_RewardOverlay overlay = GameObject.Instantiate(rewardOverlayPrefab);
        // Shows the reward rolled in CalculateEggReward for the egg just opened.
        overlay.InitFromButton(canvas.transform, "BONUS!", ri);
    }

    /* -------------------------------------------------------- */
    /*                   Video things                           */

    public void SuccessOrFailCallback(bool success, string info)
    {
        if (success)
        {
            // Releases the wait loop in UpdateCR, which then offers the second egg.
            videoComplete = true;
            videoSuccessful = true;
        }
        else
        {
            Debug.LogError("BUYCONS FAILED");
            // Showing the button again lets the player retry the video.
            watchVideoButton.gameObject.SetActive(true);
        }
    }

    /* -------------------------------------------------------- */
}
