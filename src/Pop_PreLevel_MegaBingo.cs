/*
 * Builds the mega bingo pre-game screen: one cloned row per mega level with its cost, bonus
 * amounts and XP lock, plus a progress box for the mega reward group. Collected mega tokens can be
 * spent to advance that progress one point each, pausing to show a reward overlay whenever a
 * reward level completes. Picking an unlocked row spends its gem cost, records the row's index as
 * the mega zone, saves, and opens the powerups screen. Displays are redrawn from GameVars.bingo
 * through Refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using TMPro;

public class Pop_PreLevel_MegaBingo : UI_Screen_Base {

    [SerializeField][Group("Links")] Pop_PreLevel_MegaBingo_LevelItem levelItemToClone;
    [SerializeField][Group("Links")] GameObject contentHolderGO;
    [SerializeField][Group("Links")] ScrollRect scrollRect;

    [SerializeField][Group("Rewards")] Pop_RewardOverlay rewardOverlayPrefab;
    [SerializeField][Group("Rewards")] Canvas canvas;
    [SerializeField][Group("Rewards")] UI_LevelAndValueBox2 levelAndValueBox;

    [SerializeField][Group("MegaTokens")] Button useTokensButton;
    [SerializeField][Group("MegaTokens")] TextMeshProUGUI textNumTokensOnButton;

    /// <summary>
    /// Filled by InitPlay; UpdatePlay and UpdateBonuses iterate this list, so they cannot run
    /// before it exists.
    /// </summary>
    List<Pop_PreLevel_MegaBingo_LevelItem> levelItems;

    /// <summary>
    /// Set while UseTokensCR is running, so a second press cannot start another token loop.
    /// </summary>
    bool isAwardingTiles;

    public override void InitScreen() {
        if(!SKUHelper.IsFinal()) {
        }

        // Mega bingo uses a fixed card index of 11, outside the 0..3 range of the normal pre-level
        // screen, and sets the mode flag that screen clears.
        GameVars.bingo.saveState.numCardsIndex = 11;
        GameVars.bingo.isPlayingMegaBingo = true;

        InitScreenBase();

        // InitPlay creates the level rows that UpdateBonuses and Refresh walk, so it has to come
        // first.
        InitPlay();
        UpdateBonuses();

        UIHelper.AddButton(useTokensButton, UseTokensClicked);

        // Reward group
        RewardGroup rewardGroup = GetRewardGroup();
        LevelAndValue lv = GetLevelAndValue();

        levelAndValueBox.InitRewardHolder(rewardGroup, string.Empty);
        
        Refresh();

        GameVars.bingo.amtSpentForLevel_Gems = 0;

        AutoPlayer.ScreenHasLoaded(this);

        TNAnalytics.LogScreen(name);

        // A normalized position of 0 scrolls the row list to its left end.
        scrollRect.horizontalNormalizedPosition = 0f;

        isAwardingTiles = false;
    }

    /// <summary>
    /// Ignores presses when there are no tokens or a token loop is already running. StartCoroutine
    /// runs UseTokensCR up to its first yield at once, so if no level completes, the whole loop,
    /// its token reset and its save finish before this Refresh.
    /// </summary>
    public void UseTokensClicked(GameObject go) {
        int numTokens = GameVars.bingo.saveState.numMegaTokensCollected;

        if(numTokens == 0 || isAwardingTiles) {
            return;
        }

        StartCoroutine(UseTokensCR(numTokens));

        Refresh();
        SaveData.LocalSaveAll();
    }

    IEnumerator UseTokensCR(int numToReveal) {
        isAwardingTiles = true;
        LevelAndValue lv = GetLevelAndValue();
        RewardGroup rg = GetRewardGroup();

        // Each token adds one point and is removed from the saved count one at a time, so a
        // Refresh during a pause shows the tokens still left.
        for(int i = 0; i < numToReveal; i++) {
            bool hasCompleted = false;

            if(lv.AddValueWithRewardGroup(1, rg)) {
                hasCompleted = true;
            }
            GameVars.bingo.saveState.numMegaTokensCollected--;

            if(hasCompleted) {
                yield return new WaitForSeconds(0.5f);

                // Reads the reward at lv.level - 1 once AddValueWithRewardGroup has reported a
                // completion, e.g. lv.level 3 shows items[2].
                RewardItem ri = rg.items[lv.level - 1];

                Pop_RewardOverlay overlay = Instantiate(rewardOverlayPrefab);
                overlay.InitFromButton(canvas.transform, "MegaBingo Reward", ri);

                // Wait
                Pop_RewardOverlay testOverlay = FindObjectOfType<Pop_RewardOverlay>();
                while(testOverlay != null && testOverlay.isActiveAndEnabled) {
                    yield return new WaitForSeconds(0.1f);
                }

                Refresh();
            }
        }

        // After the loop the token count is set to zero, and only then is the busy flag cleared
        // and progress saved.
        GameVars.bingo.saveState.numMegaTokensCollected = 0;
        Refresh();

        isAwardingTiles = false;
        SaveData.LocalSaveAll();
    }

    /// <summary>
    /// In non-final SKUs, R resets mega progress and A adds 100 tokens, or 1000 with left Shift
    /// held.
    /// </summary>
    void Update() {
        if(!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R)) {
            GetLevelAndValue().Reset();
            Refresh();
        }
        if(!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.A)) {
            if(Input.GetKey(KeyCode.LeftShift)) {
                GameVars.bingo.saveState.numMegaTokensCollected += 1000;
            }
            else {
                GameVars.bingo.saveState.numMegaTokensCollected += 100;
            }

            Refresh();
        }
    }

    RewardGroup GetRewardGroup() {
        RewardGroup rewardGroup = GlobalDatabase.GetAsset().megaRewardGroup;
        return rewardGroup;
    }

    LevelAndValue GetLevelAndValue() {
        return GameVars.bingo.MegaBingo_levelAndValue;
    }

    /// <summary>
    /// Mega levels come from levelInfo_MegaBingo by row index, separate from the normal zones'
    /// levelInfo.
    /// </summary>
    LevelInfo GetLevelInfo(int levelIndex) {
        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];
        return levelInfo;
    }

    void Refresh() {
        UpdatePlay();
        UpdateBonuses();
        UpdateRewardGroupAndValueBox();

        textNumTokensOnButton.text = GameVars.bingo.saveState.numMegaTokensCollected.ToString();
    }

    /// <summary>
    /// Hands the current mega progress and reward group to the box on every refresh, under the
    /// "MegaTokens" label.
    /// </summary>
    void UpdateRewardGroupAndValueBox() {
        LevelAndValue lv = GetLevelAndValue();
        RewardGroup rewardGroup = GetRewardGroup();
        levelAndValueBox.InitFromController("MegaTokens", lv, rewardGroup, true);
        levelAndValueBox.UpdateRewardHolder(lv);
    }

    /// <summary>
    /// Rows are cloned in asset order, and the counter i ties each row to its level data, gradient,
    /// pattern and cost.
    /// </summary>
    void InitPlay() {
        int i = 0;
        levelItems = new List<Pop_PreLevel_MegaBingo_LevelItem>();

        foreach(LevelInfo asset in GlobalDatabase.GetAsset().levelInfo_MegaBingo) {
            Pop_PreLevel_MegaBingo_LevelItem newItem = Instantiate(levelItemToClone);
            newItem.transform.SetParent(contentHolderGO.transform);
            newItem.transform.localScale = Vector3.one;
            levelItems.Add(newItem);

            newItem.backgroundGradientImage.sprite = GameVars.bingo.GetGradientSprite(i);
            newItem.backgroundPatternRawImage.texture = GameVars.bingo.GetPatternTexture(i);

            newItem.xpLevelRequired = asset.XpLevel;
            newItem.index = i;
            newItem.text_levelName.text = GetLevelInfo(i).levelName;

            newItem.xpLevelText.text = newItem.xpLevelRequired.ToString();
            // A row is locked while the player's XP level is below required - 1, e.g. required 5
            // unlocks at XP level 4; locked rows never get a play listener.
            bool lockedGO = GameVars.bingo.GetXPLevel() < newItem.xpLevelRequired - 1;
            newItem.lockedGO.SetActive(lockedGO);
            if(!lockedGO) {
                UIHelper.AddButton(newItem.button_play, PlayPressed);
            }

            i++;
        }

    }

    void UpdatePlay() {
        foreach(Pop_PreLevel_MegaBingo_LevelItem item in levelItems) {
            item.text_play_cost.text = GameVars.bingo.GetPlayCost_MegaBingo(item.index).ToString();
        }
    }

    /// <summary>
    /// The pressed button's parent row supplies the level index, which becomes zoneIndex_megaBingo
    /// only after the gem check passes.
    /// </summary>
    public void PlayPressed(GameObject go) {
        Pop_PreLevel_MegaBingo_LevelItem levelItem = go.GetComponentInParent<Pop_PreLevel_MegaBingo_LevelItem>();

        int playCost = GameVars.bingo.GetPlayCost_MegaBingo(levelItem.index);

        Debug.Log("playing " + levelItem.index);

        if(GameVars.bingo.GetGems() < playCost) {
            StartOverlay("pop_scene_buy_gems_overlay");
            return;
        }

        GameVars.bingo.saveState.zoneIndex_megaBingo = levelItem.index;

        GameVars.bingo.SpendGems(playCost);
        TNAnalytics.SpendCurrency(TNAnaltyicsCurrency.gems, "play_game", playCost);
        GameVars.bingo.amtSpentForLevel_Gems += playCost;
        GameVars.hasComeFromUI = true;

        SaveData.LocalSaveAll();
        GlobalUIController.StartScreen("pop_scene_powerups", 0.3f);
    }

    /// <summary>
    /// Bonus labels are reversed as on the normal screen: text_bonus1 shows the amount for 4 and
    /// text_bonus4 the amount for 1.
    /// </summary>
    void UpdateBonuses() {
        foreach(Pop_PreLevel_MegaBingo_LevelItem item in levelItems) {
            LevelInfo levelInfo = GetLevelInfo(item.index);

            int b1 = GameVars.bingo.GetWinAmount_MegaBingo(item.index, 1);
            int b2 = GameVars.bingo.GetWinAmount_MegaBingo(item.index, 2);
            int b3 = GameVars.bingo.GetWinAmount_MegaBingo(item.index, 3);
            int b4 = GameVars.bingo.GetWinAmount_MegaBingo(item.index, 4);

            item.text_bonus1.text = b4.ToString();
            item.text_bonus2.text = b3.ToString();
            item.text_bonus3.text = b2.ToString();
            item.text_bonus4.text = b1.ToString();
        }
    }
}
