/*
 * Sets up the pre-game popup for a normal bingo zone. It reads the zone's level data by the saved
 * zone index, clamps the saved card count and bet level, shows picture-reveal progress, and lets
 * the player change bet and card count before paying gems to start. InitScreen must run first,
 * because it sets the card bounds and registers the button listeners that everything else relies
 * on. Each change is written straight into GameVars.bingo and its saveState, and Refresh then
 * redraws the bet, play cost, cards, bonuses and puzzle pieces from that shared state. Pressing
 * play spends the cost, saves, and moves to the powerups screen.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using TMPro;

public class Pop_PreLevel : UI_Screen_Base {

    [SerializeField][Group("PuzzlePieces")] TextMeshProUGUI text_puzzlePieces;

    [SerializeField][Group("Bonuses")] TextMeshProUGUI text_bonus1;
    [SerializeField][Group("Bonuses")] TextMeshProUGUI text_bonus2;
    [SerializeField][Group("Bonuses")] TextMeshProUGUI text_bonus3;
    [SerializeField][Group("Bonuses")] TextMeshProUGUI text_bonus4;
    [SerializeField][Group("Bonuses")] GameObject megaBonusNotAvailableGO;

    [SerializeField][Group("Bet")] TextMeshProUGUI text_bet_cost;
    [SerializeField][Group("Bet")] Button button_betLess;
    [SerializeField][Group("Bet")] Button button_betMore;
    [SerializeField][Group("Bet")] UnlockUIAreaAtXpOverlay betUnlockPopup;

    [SerializeField][Group("Play")] TextMeshProUGUI text_play_cost;
    [SerializeField][Group("Play")] Button button_play;

    [SerializeField][Group("Cards")] ToggleButton button_fourCardsToggle;
    [SerializeField][Group("Cards")] GameObject[] cardsGOs;
    [SerializeField][Group("Cards")] TextMeshProUGUI cardsNumText;
    [SerializeField][Group("Cards")] Button button_cardsLess;
    [SerializeField][Group("Cards")] Button button_cardsMore;
    [SerializeField][Group("Cards")] UnlockUIAreaAtXpOverlay cardsUnlockPopup;

    [SerializeField][Group("Picture")] TextMeshProUGUI pictureTitleText;
    [SerializeField][Group("Picture")] TextMeshProUGUI pictureText;
    [SerializeField][Group("Picture")] Button button_picture;
    [SerializeField][Group("Picture")] UI_PictureRevealBox revealerBox;

    [SerializeField][Group("Other")] TextMeshProUGUI textTitle;

    /// <summary>
    /// Bet level bounds, fixed at 0 and 4 in InitScreen; the bet buttons disable at these ends and
    /// presses clamp to them.
    /// </summary>
    int maxBetLevel;
    int minBetLevel;

    /// <summary>
    /// Zero-based card-count bounds, taken from the level's MinCards and MaxCards minus one; the
    /// max is clamped into 0..3, which means 1 to 4 cards.
    /// </summary>
    int maxNumCardsIndex;
    int minNumCardsIndex;

    void Update () {
	}

    public override void InitScreen() {
        // Marks the session as normal bingo; the mega screen sets this same flag to true.
        GameVars.bingo.isPlayingMegaBingo = false;

        LevelInfo levelInfo = GetLevelInfo();

        minBetLevel = 0;
        maxBetLevel = 4;

        // Card counts are stored as an index one below the count, so MinCards 1 and MaxCards 4
        // give the range 0..3.
        minNumCardsIndex = levelInfo.MinCards - 1;
        maxNumCardsIndex = levelInfo.MaxCards - 1;

        if(maxNumCardsIndex < 0) {
            maxNumCardsIndex = 0;
        }

        if(maxNumCardsIndex > 3) {
            maxNumCardsIndex = 3;
        }

        // A saved card index left over from another zone is pulled back into this zone's range
        // before anything reads it.
        if(GameVars.bingo.saveState.numCardsIndex > maxNumCardsIndex) {
            GameVars.bingo.saveState.numCardsIndex = maxNumCardsIndex;
        }
        if(GameVars.bingo.saveState.numCardsIndex < minNumCardsIndex) {
            GameVars.bingo.saveState.numCardsIndex = minNumCardsIndex;
        }

        // While the bet area is still locked behind XP, the bet is forced to level 2, and a locked
        // cards area forces index 1 (two cards); these overrides come after the clamps, so they
        // win.
        if(betUnlockPopup.CouldBeShown()) {
            GameVars.bingo.betLevel = 2;
        }

        if(cardsUnlockPopup.CouldBeShown()) {
            GameVars.bingo.saveState.numCardsIndex = 1;
        }

        InitScreenBase();

        UIHelper.AddButton(button_picture, PicturePressed);
        UIHelper.AddButton(button_fourCardsToggle.button, FourCardsTogglePressed);
        button_fourCardsToggle.Set(GameVars.bingo.saveState.useFourCardsOnScreen);

        RewardGroup rewardGroup = GetRewardGroup();
        LevelAndValue lv = GetLevelAndValue();

        int displayLevel;
        int valueNeeded = 0;

        // When the current level's target is already reached, the previous picture (level - 1) is
        // shown fully revealed with its full valueNeeded; otherwise the current picture is set up
        // and, after SetImage, revealed up to lv.value pieces.
        if(lv.IsComplete(rewardGroup)) {
            displayLevel = lv.level - 1;
            valueNeeded = rewardGroup.GetItem(displayLevel).valueNeeded;
            revealerBox.SetupPic(displayLevel, valueNeeded);
            revealerBox.SetInitialReveals(valueNeeded);
        }
        else {
            displayLevel = lv.level;
            valueNeeded = rewardGroup.GetItem(lv.level).valueNeeded;
            revealerBox.SetupPic(displayLevel, valueNeeded);
        }

        revealerBox.SetImage();

        if(!lv.IsComplete(rewardGroup)) {
            revealerBox.SetInitialReveals(lv.value);
        }

        // Only the max is used, as the denominator of the progress text, e.g. 7 pieces toward 20
        // shows "7/20".
        IntVector2 rewardMinAndMax = UI_LevelAndValueBox.GetMinMaxValues(lv, rewardGroup, true);
        int min = rewardMinAndMax.x;
        int max = rewardMinAndMax.y;


        textTitle.text = levelInfo.levelName;
        pictureText.text = lv.value + "/" + max;
        // Picture numbers are one-based for display, so displayLevel 0 shows "Picture 1".
        pictureTitleText.text = "Picture " + (displayLevel + 1).ToString();

        // The Init calls register button listeners, and InitCards may move the card index off 2
        // before Refresh draws anything.
        UpdateBonuses();
        InitBet();
        InitPlay();
        InitCards();

        Refresh();

        // Gem spend for this level starts at zero here and is added to in PlayPressed.
        GameVars.bingo.amtSpentForLevel_Gems = 0;

        AutoPlayer.ScreenHasLoaded(this);

        TNAnalytics.LogScreen(name);
    }

    /// <summary>
    /// Flips the saved four-cards-on-screen flag and syncs the toggle's visual to it; the toggle is
    /// only visible when four cards are chosen (see UpdateCards).
    /// </summary>
    void FourCardsTogglePressed() {
        GameVars.bingo.saveState.useFourCardsOnScreen = !GameVars.bingo.saveState.useFourCardsOnScreen;

        button_fourCardsToggle.Set(GameVars.bingo.saveState.useFourCardsOnScreen);
    }

    /// <summary>
    /// Indexes levelInfo by the saved zone index, so it returns data for whichever zone was
    /// selected before this screen opened; GetRewardGroup does the same lookup.
    /// </summary>
    LevelInfo GetLevelInfo() {
        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex];
        return levelInfo;
    }

    RewardGroup GetRewardGroup() {
        RewardGroup rewardGroup = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].rewardGroup;
        return rewardGroup;
    }

    LevelAndValue GetLevelAndValue() {
        return GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(GameVars.bingo.saveState.zoneIndex);
    }

    /// <summary>
    /// Redraws everything from shared state; each bet and card handler calls it after changing
    /// betLevel or numCardsIndex.
    /// </summary>
    void Refresh() {
        UpdateBet();
        UpdatePlay();
        UpdateCards();
        UpdateBonuses();
        UpdatePuzzlePieces();
    }

    public void PicturePressed(GameObject go) {
        GlobalUIController.StartScreen("pop_scene_picture_revealer", 0.3f);
    }

    /// <summary>
    /// Index 2 (three cards) is not offered on this screen, so a saved value of 2 is moved down to
    /// 1 before the first Refresh.
    /// </summary>
    void InitCards() {
        UIHelper.AddButton(button_cardsLess, CardsLessPressed);
        UIHelper.AddButton(button_cardsMore, CardsMorePressed);

        if(GameVars.bingo.saveState.numCardsIndex == 2) {
            GameVars.bingo.saveState.numCardsIndex = 1;
        }
    }

    /// <summary>
    /// While the cards area is locked, the press only opens the unlock popup and changes nothing.
    /// </summary>
    void CardsLessPressed(GameObject go) {
        if(cardsUnlockPopup.CouldBeShown()) {
            cardsUnlockPopup.Show();
            return;
        }

        // Stepping down skips index 2, e.g. from 3 (four cards) straight to 1 (two cards), and
        // then clamps to the level's minimum.
        GameVars.bingo.saveState.numCardsIndex--;

        if(GameVars.bingo.saveState.numCardsIndex == 2) {
            GameVars.bingo.saveState.numCardsIndex--;
        }

        if(GameVars.bingo.saveState.numCardsIndex < minNumCardsIndex) {
            GameVars.bingo.saveState.numCardsIndex = minNumCardsIndex;
        }

        Refresh();
    }

    public void CardsMorePressed(GameObject go) {
        if(cardsUnlockPopup.CouldBeShown()) {
            cardsUnlockPopup.Show();
            return;
        }

        // Stepping up skips index 2 as well, so from 1 it goes to 3. If the level's max is 2, that
        // 3 is clamped to 2 and the last check drops it back to 1, so the count stays at two
        // cards.
        GameVars.bingo.saveState.numCardsIndex++;

        if(GameVars.bingo.saveState.numCardsIndex == 2) {
            GameVars.bingo.saveState.numCardsIndex++;
        }

        if(GameVars.bingo.saveState.numCardsIndex > maxNumCardsIndex) {
            GameVars.bingo.saveState.numCardsIndex = maxNumCardsIndex;
        }

        if(GameVars.bingo.saveState.numCardsIndex == 2) {
            GameVars.bingo.saveState.numCardsIndex = 1;
        }

        Refresh();
    }

    /// <summary>
    /// Shows only the layout object whose position equals the index, writes the one-based count
    /// (index 3 gives "Cards: 4"), and disables the less or more button at each bound.
    /// </summary>
    void UpdateCards() {
        for(int i = 0; i < cardsGOs.Length; i++) {
            cardsGOs[i].SetActive(GameVars.bingo.saveState.numCardsIndex == i);
        }

        cardsNumText.text = "Cards: " + (GameVars.bingo.saveState.numCardsIndex + 1);

        button_cardsLess.interactable = true;
        button_cardsMore.interactable = true;

        if(GameVars.bingo.saveState.numCardsIndex == minNumCardsIndex) {
            button_cardsLess.interactable = false;
        }
        if(GameVars.bingo.saveState.numCardsIndex == maxNumCardsIndex) {
            button_cardsMore.interactable = false;
        }

        // The four-cards-on-screen toggle stays hidden unless the index is 3 or more, that is,
        // four cards.
        button_fourCardsToggle.gameObject.SetActive(false);
        if(GameVars.bingo.saveState.numCardsIndex >= 3) {
            button_fourCardsToggle.gameObject.SetActive(true);
        }
    }

    void InitPlay() {
        UIHelper.AddButton(button_play, PlayPressed);
    }

    void UpdatePlay() {
        text_play_cost.text = GameVars.bingo.GetPlayCost().ToString();
    }

    /// <summary>
    /// Same gem check as PlayPressed, with no side effects.
    /// </summary>
    public bool CanPressPlay() {
        return GameVars.bingo.GetGems() >= GameVars.bingo.GetPlayCost();
    }

    /// <summary>
    /// With too few gems this opens the buy-gems overlay and leaves state untouched; otherwise the
    /// cost is spent, logged, added to the level's gem tally, and everything is saved locally
    /// before the powerups screen starts.
    /// </summary>
    public void PlayPressed(GameObject go) {
        if(GameVars.bingo.GetGems() < GameVars.bingo.GetPlayCost()) {
            StartOverlay("pop_scene_buy_gems_overlay");
            return;
        }

        GameVars.bingo.SpendGems(GameVars.bingo.GetPlayCost());
        TNAnalytics.SpendCurrency(TNAnaltyicsCurrency.gems, "play_game", GameVars.bingo.GetPlayCost());
        GameVars.bingo.amtSpentForLevel_Gems += GameVars.bingo.GetPlayCost();
        GameVars.hasComeFromUI = true;

        SaveData.LocalSaveAll();
        GlobalUIController.StartScreen("pop_scene_powerups", 0.3f);
    }

    void InitBet() {
        UIHelper.AddButton(button_betLess, BetLessPressed);
        UIHelper.AddButton(button_betMore, BetMorePressed);
    }

    /// <summary>
    /// The shown amount comes from GetPerCardCost on the shared bingo state; the bet buttons are
    /// disabled at levels 0 and 4.
    /// </summary>
    void UpdateBet() {
        LevelInfo levelInfo = GetLevelInfo();

        int amt = GameVars.bingo.GetPerCardCost();
        text_bet_cost.text = amt.ToString();

        button_betLess.interactable = true;
        button_betMore.interactable = true;

        if(GameVars.bingo.betLevel == minBetLevel) {
            button_betLess.interactable = false;
        }
        if(GameVars.bingo.betLevel == maxBetLevel) {
            button_betMore.interactable = false;
        }
    }

    /// <summary>
    /// A locked bet area shows the unlock popup instead of changing the bet; otherwise the bet
    /// steps down one level, clamps at 0, and the screen redraws.
    /// </summary>
    void BetLessPressed(GameObject go) {
        if(betUnlockPopup.CouldBeShown()) {
            betUnlockPopup.Show();
            return;
        }

        LevelInfo levelInfo = GetLevelInfo();
        GameVars.bingo.betLevel--;

        if(GameVars.bingo.betLevel < minBetLevel) {
            GameVars.bingo.betLevel = minBetLevel;
        }

        Refresh();
    }

    /// <summary>
    /// Mirror of BetLessPressed: steps up one level and clamps at 4, unless the unlock popup is
    /// shown instead.
    /// </summary>
    public void BetMorePressed(GameObject go) {
        if(betUnlockPopup.CouldBeShown()) {
            betUnlockPopup.Show();
            return;
        }

        LevelInfo levelInfo = GetLevelInfo();
        GameVars.bingo.betLevel++;

        if(GameVars.bingo.betLevel > maxBetLevel) {
            GameVars.bingo.betLevel = maxBetLevel;
        }

        Refresh();
    }

    /// <summary>
    /// Win amounts are laid out in reverse, so the first bonus label shows GetWinAmount(4) and the
    /// fourth shows GetWinAmount(1). The not-available marker is active whenever super bingo is
    /// unavailable.
    /// </summary>
    void UpdateBonuses() {
        LevelInfo levelInfo = GetLevelInfo();

        int b1 = GameVars.bingo.GetWinAmount(1);
        int b2 = GameVars.bingo.GetWinAmount(2);
        int b3 = GameVars.bingo.GetWinAmount(3);
        int b4 = GameVars.bingo.GetWinAmount(4);

        int cost = b1 + b2 + b3 + b4;
        cost *= GameVars.bingo.saveState.numCardsIndex + 1;

        text_bonus1.text = b4.ToString();
        text_bonus2.text = b3.ToString();
        text_bonus3.text = b2.ToString();
        text_bonus4.text = b1.ToString();

        bool isAvailable = GameVars.bingo.IsSuperBingoAvailable();
        megaBonusNotAvailableGO.SetActive(!isAvailable);
    }

    /// <summary>
    /// Pieces per card are the level's base PuzzlePieces plus the bet level, e.g. base 3 at bet
    /// level 2 gives 5; the result is stored on GameVars.bingo, not only displayed.
    /// </summary>
    void UpdatePuzzlePieces() {
        LevelInfo levelInfo = GetLevelInfo();
        GameVars.bingo.numPuzzlePiecesToBeAddedToEachCard = levelInfo.PuzzlePieces + GameVars.bingo.betLevel;
        text_puzzlePieces.text = GameVars.bingo.numPuzzlePiecesToBeAddedToEachCard.ToString();
    }


}
