/*
 * Runs one bingo round in a Unity scene, from card setup through the countdown, play and the
 * reward payout. Start picks the card layout from saved settings, or from the inspector
 * quick-start values when GameVars.hasComeFromUI is false. It then seeds card generation,
 * initializes the balls, number box, info panel and powerups, and starts a countdown coroutine.
 * FixedUpdate ticks those components according to state (Countdown, InPlay, EndOfLevel), while
 * goalState drives the exit: finish once, wait briefly, then open the results screen. Cards and
 * balls call back into GetNumber, BallAddedToRack and the pickup methods, which add to the
 * per-round level* totals. SetLevelCompleted turns those totals and each card's bingo count into
 * currency, stats, tasks, news items and a save.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using DG.Tweening;

/// <summary>
/// Found through the lazy Inst() lookup. Start can run more than once on the same object, because
/// an autoplay round restarts by calling it again, so it resets every piece of per-round state it
/// uses.
/// </summary>
public class LevelController_Bingo : MonoBehaviour
{
	/// <summary>
	/// Phases that decide what FixedUpdate ticks. Countdown updates the cards, powerups and caller.
	/// InPlay also updates the balls and info panel and adds to levelTimer. EndOfLevel keeps things
	/// animating while levelEndTimer runs down.
	/// </summary>
	public enum State
	{
		Countdown,
		InPlay,
		EndOfLevel
	}
	
	[HideInInspector] public bool useAutoPlay;

    [SerializeField][Group("AutoPlay")] public AutoPlayResults autoPlayResults;

    [SerializeField][Group("Links")] Pop_Buyables buyablesDatabase;

    [SerializeField][Group("Links")] Pop_TaskController taskController;

    [SerializeField][Group("Links")] public MultiCardScrollController scrollController;

    [SerializeField][Group("Links")] public AudioPlayerGroup audioGroup;

    [SerializeField][Group("Links")] Camera cameraGO;

    [SerializeField][Group("Links")] ScreenShakeScript screenShake;

    [SerializeField][Group("Links")] public BingoPowerupHolder powerupHolder;

    [SerializeField][Group("Links")] public BingoBallsHolder ballsHolder;

    [SerializeField][Group("Links")] public AllNumbersBox allNumbersBox;
    
	/// <summary>
	/// One pre-placed card set per layout. Start copies one of them into bingoCards according to
	/// numCardsIndex: 0 picks bingoCards1, 1 picks bingoCards2, 3 picks bingoCards4 or
	/// bingoCards4_all, and 11 picks bingoCards12.
	/// </summary>
	[SerializeField][Group("Links")] public BingoCard[] bingoCards1;
	[SerializeField][Group("Links")] public BingoCard[] bingoCards2;
	[SerializeField][Group("Links")] public BingoCard[] bingoCards4;
	[SerializeField][Group("Links")] public BingoCard[] bingoCards4_all;
    [SerializeField][Group("Links")] public BingoCard[] bingoCards12;

    /// <summary>
    /// Parents for the card sets above. Start deactivates all five and then activates only the one
    /// that matches numCardsIndex.
    /// </summary>
    [SerializeField][Group("Links")] public GameObject bingoCardHolder1;
	[SerializeField][Group("Links")] public GameObject bingoCardHolder2;
	[SerializeField][Group("Links")] public GameObject bingoCardHolder4;
	[SerializeField][Group("Links")] public GameObject bingoCardHolder4_all;
	[SerializeField][Group("Links")] public GameObject bingoCardHolder12;

	[SerializeField][Group("Links")] public BingoInfo bingoInfo;

	/// <summary>
	/// Popup prefabs that are instantiated at the position of a pickup. Each collect or pickup
	/// method creates one only when useAutoPlay is false.
	/// </summary>
	[SerializeField][Group("Links")] public Pop_BingoCardXpPopup bingoCardXpPopupPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupExtraTimePrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupCashPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupFreeNumberPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupBonusLinePrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupHelpingHandPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupGemPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupColumnIndicatorPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupXPPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup powerupPopupDaubPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup horsehoePopupPrefab;
    [SerializeField][Group("Links")] public Pop_BingoPowerupPopup megaTokenPopupPrefab;

    [SerializeField][Group("Links")] public GameObject failParticleSystem;
    [SerializeField][Group("Links")] public GameObject powerupParticleSystem;
    [SerializeField][Group("Links")] public GameObject keyParticleSystem;

    [SerializeField][Group("Caller")] public SpriteRenderer callerSpriteRenderer;

    [SerializeField][Group("Countdown")] public CountdownNumber[] pregameCountdownSpriteGOs;
    [SerializeField][Group("Countdown")] public GameObject pregameCountdownGO;
    [SerializeField][Group("Countdown")] public SpriteRenderer pregameCountdownBackgroundSR;

    /// <summary>
    /// Used only when the scene starts with GameVars.hasComeFromUI false. They overwrite the saved
    /// zone, bet, card count, skin and powerups. A quickStart_numBalls of 0 keeps the database ball
    /// count.
    /// </summary>
    [SerializeField][Group("Settings")][Range(0, 19)] int quickStart_zoneIndex;
    [SerializeField][Group("Settings")][Range(0, 4)] int quickStart_betLevelIndex;
    [SerializeField][Group("Settings")][Range(0, 75)] int quickStart_numBalls;
    [SerializeField][Group("Settings")][Range(0, 3)] int quickStart_numCardsIndex;
    [SerializeField][Group("Settings")][Range(0, 5)] int quickStart_cardSkinIndex;
    [SerializeField][Group("Settings")] bool quickStart_fourCardsOnScreen;
    [SerializeField][Group("Settings")] bool quickStart_megaBingo;
    [SerializeField][Group("Settings")] List<int> quickStart_powerups;

    /// <summary>
    /// Rebuilt by every Start from the chosen card array. A card's position in this list is the
    /// card index passed to its InitFromController.
    /// </summary>
    [ReadOnly] public List<BingoCard> bingoCards;
	/// <summary>
	/// Nine per-round counters, indexed by sticker index. GetNumber increments them, and
	/// SetLevelCompleted adds them into the saved totals.
	/// </summary>
	List<int> collectedStickers;

	/// <summary>
	/// Both start from BallsPerGame, or from quickStart_numBalls when that is non-zero.
	/// AddMoreBallsFromOffer raises numBallsRemaining. numBallsStartedWith feeds the autoplay time
	/// estimate.
	/// </summary>
	public int numBallsStartedWith, numBallsRemaining;

	int numCardsIndex;
	/// <summary>
	/// Round exit stage. 0 means running. 1 means finish now, and that branch runs once. 10 is a
	/// 0.5 s delay before the results screen. 11 has no branch, so FixedUpdate does nothing more
	/// after it.
	/// </summary>
	int goalState;
	float goalTimer;
	/// <summary>
	/// Only accumulates while state is InPlay. It is reported as LevelCompleteStats.levelTime.
	/// </summary>
	float levelTimer;
	/// <summary>
	/// Reset in Start. If it reaches 5 or more by the end of the round, SetLevelCompleted awards an
	/// unopened treasure chest.
	/// </summary>
	int numBonusesCollected;
	/// <summary>
	/// The Time.time value at Start. SetLevelCompleted adds the elapsed wall time to
	/// autoPlayer_levelTimePlayed.
	/// </summary>
	float levelStartedTime;
	/// <summary>
	/// Seconds left in EndOfLevel before goalState moves to 1. It only counts down while
	/// moreBallsOfferBeenPressed is false.
	/// </summary>
	public float levelEndTimer;
	float preGameTimer;

	List<float> reactionTimes;
	int reactionTimeIndex;
	float lastReactionTime;

	/// <summary>
	/// Makes sure the centre squares are daubed exactly once, on the first InPlay tick rather than
	/// during the countdown.
	/// </summary>
	bool hasGivenFreeNumber;

	public int screenshot_difficulty;
	public int screenshot_level;
	public int screenshot_depthIndex;
    public int screenshot_colorIndex;
    public int screenshot_backgroundIndex;
	public int screenshot_edgeTypeIndex;
	public float screenshot_completeDensity;

	public State state;

	/// <summary>
	/// Cache for GetMyDauberSprite, filled on the first call made while the custom dauber is
	/// enabled.
	/// </summary>
	Sprite myDauberSprite;

    /// <summary>
    /// Per-round totals. InitLevelStats zeroes them in Start, the pickup callbacks fill them, and
    /// SetLevelCompleted commits them to the save and to LevelCompleteStats.
    /// </summary>
    [ReadOnly] public int levelDaubs;
    [ReadOnly] public int levelGems;
    [ReadOnly] public int levelXP;
    [ReadOnly] public int levelCash;
    [ReadOnly] public int levelLines;
    [ReadOnly] public int levelPuzzlePieces;
    [ReadOnly] public int levelHorseshoes;
    [ReadOnly] public int levelMegaTokens;
	
	void InitReactionTimeTest ()
	{
	}
	
	public void ReactionTime_BallAdded ()
	{
	}

	void ReactionTime_BallAccepted ()
	{
	}

	void ReactionTime_BallRejected ()
	{
	}

	void EndReactionTimeTest ()
	{
	}

	float GetAIReactionTime ()
	{
		return 0.0f;
	}

	bool GetMadeMistake ()
	{
		return false;
	}
	
    static LevelController_Bingo instance;
    /// <summary>
    /// Searches the scene only while the cached reference is null. If FindObjectOfType finds
    /// nothing, this returns null and the next call searches again.
    /// </summary>
    public static LevelController_Bingo Inst ()
    {
		if (instance == null)
		{
			instance = FindObjectOfType<LevelController_Bingo>();
		}
		return instance;
    }



    public System.Collections.IList GetTypeIds()
    {
        List<string> typeIDs = new List<string>();
        return typeIDs;
    }

	void Awake()
	{
		

    }

    /// <summary>
    /// Returns null whenever the custom dauber is off. Otherwise it loads the sprite for
    /// usingMyDauberIndex once and reuses it on later calls.
    /// </summary>
    public Sprite GetMyDauberSprite()
    {
        if (GameVars.bingo.saveState.usingMyDauber == false)
        {
            return null;
        }
        if (myDauberSprite == null)
        {
            myDauberSprite = GameVars.GetMyDauberSprite(GameVars.bingo.saveState.usingMyDauberIndex);
        }
        return myDauberSprite;
    }

    public void CleanupAfterScreesnhot()
    {
    }

    /// <summary>
    /// In play mode, .material gives this renderer its own material instance, so the shared asset
    /// is left unchanged. In edit mode, Unity warns against using .material, so the shared material
    /// is changed directly.
    /// </summary>
    void SetMaterialTexture(MeshRenderer mr, Texture t)
    {
        if (Application.isPlaying)
        {
            mr.material.SetTexture("_MainTex", t);
        }
        else
        {
            mr.sharedMaterial.SetTexture("_MainTex", t);
        }
    }

	/// <summary>
	/// Order matters here. Settings are resolved first, then the layout is chosen, then the cards
	/// are generated from the seed, then the components and stats are reset, and only then do the
	/// help, countdown and caller begin.
	/// </summary>
	public void Start()
	{
        useAutoPlay = false;
		levelTimer = 0.0f;
		// Both ball counters start from the database value. The quick-start or autoplay branches
		// below may replace it.
		numBallsStartedWith = numBallsRemaining = GlobalDatabase.GetAsset().bingoGlobalDatabase.BallsPerGame;
		levelEndTimer = GlobalDatabase.GetAsset().bingoGlobalDatabase.LevelEndTimer;

		if (GameVars.hasComeFromUI == false)
		{
            // This branch runs only when the scene was not entered through the UI flag. It writes
            // the inspector quick-start values into GameVars, so the rest of Start reads them
            // exactly as it would read saved settings.
            GameVars.bingo.isPlayingMegaBingo = quickStart_megaBingo;

			GameVars.bingo.saveState.useFourCardsOnScreen = quickStart_fourCardsOnScreen;
			GameVars.bingo.saveState.zoneIndex = quickStart_zoneIndex;
			GameVars.bingo.saveState.numCardsIndex = quickStart_numCardsIndex;
			if (quickStart_megaBingo)
			{
				// Mega bingo forces numCardsIndex to 11, which selects the twelve-card holder
				// whatever quickStart_numCardsIndex is.
				GameVars.bingo.saveState.numCardsIndex = 11;
			}
			GameVars.bingo.betLevel = quickStart_betLevelIndex;
            GameVars.bingo.levelPowerups = new List<int>();
            buyablesDatabase.SetSelectedCardSkinIndex(quickStart_cardSkinIndex);
            foreach (int powerupIndex in quickStart_powerups)
            {
                GameVars.bingo.levelPowerups.Add(powerupIndex);
            }
            GameVars.bingo.numPuzzlePiecesToBeAddedToEachCard = 3;

            if (quickStart_numBalls != 0)
            {
                numBallsStartedWith = numBallsRemaining = quickStart_numBalls;
            }

            if (useAutoPlay)
            {
                System.GC.Collect();
                autoPlayResults.StartLevel();

                // In the autoplay path the ball count goes back to BallsPerGame, overriding
                // quickStart_numBalls.
                numBallsStartedWith = numBallsRemaining = GlobalDatabase.GetAsset().bingoGlobalDatabase.BallsPerGame;
            }
		}
		else
		{
            // Analytics events for a round entered through the UI, tagged with the mega-bingo or
            // normal zone index from GetLevelIndex.
            TNAnalytics.LogEvent("join_group", "group_id", GetLevelIndex().ToString());

            TNAnalytics.LogScreen("PlayBingo_" + GetLevelIndex());

            TNAnalytics.LogScreen("PlayBingo");
		}

		// Read after the quick-start branch, so the override from that branch (including the
		// forced 11) is the value used here.
		numCardsIndex = GameVars.bingo.saveState.numCardsIndex;

		goalState = 0;
		
		state = State.Countdown;

        // SetParent(null) moves the camera to the scene root and keeps its world position.
        cameraGO.transform.SetParent(null);
        SetCameraPos("levelstart", true);

		bingoCardHolder1.SetActive(false);
		bingoCardHolder2.SetActive(false);
		bingoCardHolder4.SetActive(false);
		bingoCardHolder4_all.SetActive(false);
		bingoCardHolder12.SetActive(false);

        bingoCards = new List<BingoCard>();
		
		// Defaults to bingoCards1. Only the values 0, 1, 3 and 11 activate a holder.
		BingoCard[] cardsToFill = bingoCards1;
		if (numCardsIndex == 0)
		{
			bingoCardHolder1.SetActive(true);
			cardsToFill = bingoCards1;
		}
		if (numCardsIndex == 1)
		{
			bingoCardHolder2.SetActive(true);
			cardsToFill = bingoCards2;
		}
		if (numCardsIndex == 3)
		{
			// With four cards, useFourCardsOnScreen chooses between the all-visible layout and the
			// other four-card layout.
			if (GameVars.bingo.saveState.useFourCardsOnScreen)
			{
				bingoCardHolder4_all.SetActive(true);
				cardsToFill = bingoCards4_all;
			}
			else
			{
				bingoCardHolder4.SetActive(true);
				cardsToFill = bingoCards4;
			}
		}
		if (numCardsIndex == 11)
		{
			bingoCardHolder12.SetActive(true);
			cardsToFill = bingoCards12;
		}
		
		foreach (BingoCard bc in cardsToFill)
		{
			bingoCards.Add (bc);
		}
		
		// A fresh seed is drawn each round, unless a lucky card is in use, in which case the saved
		// seed is used so the same cards are generated again. Either way the seed is stored in
		// lastUsedCardsRandomSeeds.
		int seed = TNRandom.RandBetweenInt(0, 99999999);
		if (GameVars.bingo.isUsingLuckyCard)
		{
			seed = GameVars.bingo.saveState.savedLuckyCardSeed;
		}

		GameVars.bingo.lastUsedCardsRandomSeeds = seed;

		// One generator is shared by all cards in list order. For a given seed, each card's
		// contents therefore depend on how many cards were generated before it, and changing the
		// card order or count changes every layout.
		TNSeededRandom rand = new TNSeededRandom(seed);

		allNumbersBox.InitFromController();
        ballsHolder.InitFromController();
		for (int i = 0; i < bingoCards.Count; i++)
		{
			bingoCards[i].InitFromController(i, 0, rand);
		}

        // Runs after every card and the balls holder have been initialized.
        ballsHolder.RemoveInitialBallsFromBag();

		bingoInfo.InitFromController();
        powerupHolder.InitFromController();
		// Must run before any daub, because CollectSticker indexes straight into this list.
		InitCollectedStickers();
		numBonusesCollected = 0;
        taskController.ResetReportingForRound();

		HUDControllerScript.Script.hud_bingo.InitForLevel();

		// Cleared so that a restarted round can show the more-balls offer again.
		doneSecondStart = false;
		moreBallsOfferBeenPressed = false;

        // Normal rounds play the current zone's music. Mega bingo always plays the clip from
        // levelInfo[0].
        if (GameVars.bingo.isPlayingMegaBingo == false)
        {
            MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].audioClip, 0.5f);

        }
        else
        {
            MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().levelInfo[0].audioClip, 0.5f);

        }

		levelStartedTime = Time.time;

		hasGivenFreeNumber = false;

        InitLevelStats();

        // Runs before StartCountdownTimer, which returns early while helpState is non-zero. In
        // that case UpdateHelp starts the countdown once the overlay closes.
        InitHelp();

        preGameTimer = 3.0f;



        StartCountdownTimer();

        // Set before InitCaller and PlayGetReadySFX, because both look up caller data by
        // callerIndex.
        GameVars.bingo.callerIndex = buyablesDatabase.GetSelectedCaller().groupIndex;
        InitCaller();
        PlayGetReadySFX();

        InitReactionTimeTest();

	}

    /// <summary>
    /// callerState 0 is chatter, 1 is reading a number, and 2 is reading another ball. callerTimer
    /// counts down to the next sprite swap. callerTimer1 counts down the time left in state 1 or 2.
    /// </summary>
    int callerState;
    float callerTimer, callerTimer1;
    void InitCaller()
    {
        callerSpriteRenderer.sprite = buyablesDatabase.GetSelectedCaller().gameSprite;
        callerTimer = 0;
        callerState = 0; //0 = chatter
        callerTimer1 = 0;
    }

    /// <summary>
    /// Animates the caller sprite. State 0 picks sprite 0 or 1 every 0.3 to 0.6 s. State 1 picks
    /// from sprites 2 to 4 every 0.05 to 0.1 s until callerTimer1 runs out. State 2 holds sprite 0
    /// until callerTimer1 runs out. States 1 and 2 both return to 0.
    /// </summary>
    void UpdateCaller()
    {
        if (callerState == 0)
        {
            callerTimer -= Time.deltaTime;
            if (callerTimer <= 0)
            {
                callerTimer = TNRandom.RandBetweenFloat(0.3f, 0.6f);
                // The upper bound is treated as inclusive; the card-picking code below relies on
                // the same rule when it uses Count - 1. That makes 0 and 1 both possible here.
                int index = TNRandom.RandBetweenInt(0, 1);
                callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[index];

            }
        }
        else if (callerState == 1)
        {
            callerTimer -= Time.deltaTime;
            if (callerTimer <= 0)
            {
                callerTimer = TNRandom.RandBetweenFloat(0.05f, 0.1f);
                int index = TNRandom.RandBetweenInt(2, 4);
                callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[index];
            }

            callerTimer1 -= Time.deltaTime;
            if (callerTimer1 <= 0)
            {
                callerState = 0;
            }
        }
        else if (callerState == 2)
        {
            callerTimer1 -= Time.deltaTime;
            if (callerTimer1 <= 0)
            {
                callerState = 0;
            }
            callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[0];
        }
    }

    void CallerReadOtherBall()
    {
        // Holds the idle sprite for 0.4 to 0.5 s. Resetting callerTimer makes chatter resume with
        // an immediate swap.
        callerState = 2;
        callerTimer1 = TNRandom.RandBetweenFloat(0.4f, 0.5f);
        callerTimer = 0;
    }

    void CallerReadNumber()
    {
        // Fast mouth animation for 0.4 to 0.5 s. callerTimer = 0 makes the first swap happen on
        // the next UpdateCaller.
        callerState = 1;
        callerTimer1 = TNRandom.RandBetweenFloat(0.4f, 0.5f);
        callerTimer = 0;
    }

    void SetCameraPos(string positionID, bool immediate)
    {
    }
    
    /// <summary>
    /// Destroy is deferred to the end of the frame and is only allowed while playing. In the
    /// editor, DestroyImmediate is used instead.
    /// </summary>
    void DoDestroy(Object o)
    {
        if (Application.isPlaying)
        {
            Destroy(o);
        }
        else
        {
            DestroyImmediate(o);
        }
    }

    /// <summary>
    /// Called when a ball is drawn. Each card's matching square, if it has one, gets its hint
    /// turned on, and then the call audio starts.
    /// </summary>
    public void BallAddedToRack(BingoBall ball)
    {
        bool found = false;
        int notFoundCount = 0;

        for (int i = 0; i < bingoCards.Count; i++)
        {
            // For a bonus ball the lookup ignores the card index, so the same bonus item has
            // SetHintActive called once per card.
            BingoCardNumber bc = GetCardNumber(i, ball);
            if (bc != null)
            {
                
                bc.SetHintActive(true);
                if (found == false)
                {
                    found = true;
                }
                
            }
            else
            {
                notFoundCount++;
            }
        }

        PlayNumberCalledSFX(ball.ballNumberIndex);
    }

    /// <summary>
    /// Returns null when the card does not contain that number, and also for any ball type other
    /// than Number or Bonus.
    /// </summary>
    BingoCardNumber GetCardNumber(int cardIndex, BingoBall ball)
    {
        BingoCardNumber res = null;
        if (ball.type == BingoBall.Type.Number)
        {
            res = bingoCards[cardIndex].GetNumberByBallIndex(ball.ballNumberIndex);
        }
        if (ball.type == BingoBall.Type.Bonus)
        {
            res = bingoInfo.GetBonusByBallIndex(ball.ballNumberIndex);
        }

        return res;
    }

    void PlayGetReadySFX()
    {
        string groupName = "PlayGame";
        AudioPlayer player = audioGroup.GetAudioPlayer(groupName);
        // Clearing the clip list first leaves exactly one randomly chosen get-ready clip to play.
        player.ClearAudioClips();
        player.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetRandomGetReady());
        audioGroup.Play(groupName);






    }

    /// <summary>
    /// Always adds to the tally. The popup and sound are skipped under autoplay. Setting z to 0
    /// puts the popup on the z = 0 plane.
    /// </summary>
    void CollectMegaToken(Vector3 pos)
    {
        levelMegaTokens += 1;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(megaTokenPopupPrefab);
            pos.z = 0;
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(1);
            audioGroup.Play("Accept_Number");
        }
    }

    void CollectHorseshoe(Vector3 pos)
    {
        int amount = 1;
        levelHorseshoes += amount;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(horsehoePopupPrefab);
            pos.z = 0;
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(amount);
            audioGroup.Play("Accept_Number");
        }
    }

    /// <summary>
    /// Counts one piece per marked square. The popup it shows is powerupPopupDaubPrefab.
    /// </summary>
    void CollectPuzzlePiece(Vector3 pos)
    {
        int amount = 1;
        levelPuzzlePieces += amount;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(powerupPopupDaubPrefab);
            pos.z = 0;
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(amount);
            audioGroup.Play("Accept_Number");
        }
    }

    /// <summary>
    /// Maps a powerup's type to an effect on the cards. Codes 0, 1 and 2 passed to
    /// GetFreePowerupBonusPowerup are gem, cash and XP, which match the powerupBonusType checks in
    /// GetNumber. Types not listed here do nothing.
    /// </summary>
    public void GetPowerupBonus(int powerupIndex)
    {
        PowerupDatabaseItem powerup = GlobalDatabase.GetAsset().powerupDatabase.GetItem(powerupIndex);
        if (powerup.type == GameVars_Bingo.PowerupType.ExtraGems)
        {
            GetFreePowerupBonusPowerup(0);

            audioGroup.Play("Accept_Powerup_Gems");
        }
        else if (powerup.type == GameVars_Bingo.PowerupType.ExtraCoins)
        {
            GetFreePowerupBonusPowerup(1);

            audioGroup.Play("Accept_Powerup_Coins");
        }
        else if (powerup.type == GameVars_Bingo.PowerupType.ExtraXP)
        {
            GetFreePowerupBonusPowerup(2);
            audioGroup.Play("Accept_Powerup_XP");
        }
        else if (powerup.type == GameVars_Bingo.PowerupType.BonusDaub1)
        {
            GetFreeNumbersPowerup(1);

            audioGroup.Play("Accept_Powerup_FreeNumbers");
        }
        else if (powerup.type == GameVars_Bingo.PowerupType.BonusDaub2)
        {
            GetFreeNumbersPowerup(2);

            audioGroup.Play("Accept_Powerup_FreeNumbers");
        }
        else if (powerup.type == GameVars_Bingo.PowerupType.InstantBingo)
        {
            GetInstantBingoPowerup(1);
            audioGroup.Play("Accept_Powerup_FreeNumbers");
        }
    }

    public void PlayBingoSfx(int level)
    {
        string groupName = "Caller";
        AudioPlayer player = audioGroup.GetAudioPlayer(groupName);
        player.ClearAudioClips();
        player.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetBingo(level));
        audioGroup.Play(groupName);
    }

    /// <summary>
    /// Runs numInstantBingos passes. Each pass marks one random square per card, chosen among
    /// unchecked squares that are not already instant bingos, and skips cards that have none. For
    /// example, 1 pass over 4 cards marks up to 4 squares.
    /// </summary>
    void GetInstantBingoPowerup(int numInstantBingos)
    {
        int amt = 0;
        for (int j = 0; j < numInstantBingos; j++)
        {
            for (int i = 0; i < bingoCards.Count; i++)
            {
                BingoCard bc = bingoCards[i];
                List<BingoCardNumber> all = bc.GetAllNonCheckedNumbersWithoutInstantBingos();
                if (all.Count != 0)
                {
                    int ti = TNRandom.RandBetweenInt(0, all.Count - 1);
                    BingoCardNumber randCard = all[ti];
                    randCard.SetInstantBingo();
                    amt++;
                }
            }
        }
    }
    
    /// <summary>
    /// Daubs the centre square of every card. FixedUpdate calls this once, on the first InPlay
    /// tick.
    /// </summary>
    public void GetFreeInitialNumber()
    {
        for (int i = 0; i < bingoCards.Count; i++)
        {
            BingoCard bc = bingoCards[i];
            BingoCardNumber centreNumber = bc.GetCentreNumber();
            centreNumber.SetDaubed(true, true, true);
        }
    }

    /// <summary>
    /// Same pattern as the instant-bingo pass, using unchecked squares. BonusDaub2 runs 2 passes,
    /// so each card gets up to 2 squares daubed. The candidate list is fetched again for every card
    /// on every pass.
    /// </summary>
    void GetFreeNumbersPowerup(int numFreeNumbers)
    {
        int amt = 0;
        for (int j = 0; j < numFreeNumbers; j++)
        {
            for (int i = 0; i < bingoCards.Count; i++)
            {
                BingoCard bc = bingoCards[i];
                List<BingoCardNumber> all = bc.GetAllNonCheckedNumbers();
                if (all.Count != 0)
                {
                    int ti = TNRandom.RandBetweenInt(0, all.Count - 1);
                    BingoCardNumber randCard = all[ti];
                    randCard.SetDaubed(true, true, false);
                    amt++;
                }
            }
        }
    }

    /// <summary>
    /// Marks one random eligible square per card with the bonus type. The bonus is paid out later,
    /// when GetNumber daubs that square.
    /// </summary>
    void GetFreePowerupBonusPowerup(int type)
    {
        int amt = 0;
        for (int i = 0; i < bingoCards.Count; i++)
        {
            BingoCard bc = bingoCards[i];
            List<BingoCardNumber> all = bc.GetAllPotentialPowerupBonusNumbers();
            if (all.Count != 0)
            {
                int ti = TNRandom.RandBetweenInt(0, all.Count - 1);
                BingoCardNumber randCard = all[ti];
                randCard.SetPowerupBonus(type);
                amt++;
            }
        }



    }

    /// <summary>
    /// Cash scales with the bet. For example, CashPowerupPerCard 50 at betLevel 2 gives 50 × 3 =
    /// 150.
    /// </summary>
    public void GetInstantCashPickup(Vector3 pos)
    {
        LevelInfo levelInfo = GetLevelInfo();
        int amt = levelInfo.CashPowerupPerCard * (GameVars.bingo.betLevel + 1);
        levelCash += amt;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(powerupPopupCashPrefab);
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(amt);
        }
    }

    /// <summary>
    /// XP is the flat level value and is not multiplied by the bet level.
    /// </summary>
    public void GetInstantXPPickup(Vector3 pos)
    {
        LevelInfo levelInfo = GetLevelInfo();
        int amt = levelInfo.XpPowerup;
        levelXP += amt;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(powerupPopupXPPrefab);
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(amt);
        }
    }

    /// <summary>
    /// Gems scale with the bet the same way as cash: GemsPowerup × (betLevel + 1).
    /// </summary>
    public void GetInstantGemPickup(Vector3 pos)
    {
        LevelInfo levelInfo = GetLevelInfo();
        int amt = levelInfo.GemsPowerup * (GameVars.bingo.betLevel + 1);
        levelGems += amt;

        if (useAutoPlay == false)
        {
            Pop_BingoPowerupPopup powerupPopup = Instantiate(powerupPopupGemPrefab);
            powerupPopup.transform.position = pos;
            powerupPopup.InitFromController(amt);
        }
    }

    /// <summary>
    /// The central callback for a daubed square. It adds the per-number XP and one daub, then pays
    /// out every extra the square carries: sticker, puzzle piece, horseshoe, mega token and powerup
    /// bonus. A square can carry several extras, and each is paid.
    /// </summary>
    public void GetNumber(BingoCardNumber cardNumber, bool isFreeNumber)
	{
        BingoGlobalDatabase db = GlobalDatabase.GetAsset().bingoGlobalDatabase;
        LevelInfo levelInfo = GetLevelInfo();
        int amt = levelInfo.XpPerNumber;
        
        int amtXP = amt;
        levelXP += amtXP;
        levelDaubs += 1;
        if (useAutoPlay == false)
        {
            Pop_BingoCardXpPopup xpPopup = Instantiate(bingoCardXpPopupPrefab);
            xpPopup.transform.position = cardNumber.transform.position;
            xpPopup.InitFromController(amtXP);
        }

		// stickerIndex must fall within the nine slots created by InitCollectedStickers.
		if (cardNumber.hasSticker)
		{
			CollectSticker(cardNumber.stickerIndex);
		}

        if (cardNumber.hasPuzzlePiece)
        {
            CollectPuzzlePiece(cardNumber.transform.position);
        }
        if (cardNumber.hasHorseshoe)
        {
            CollectHorseshoe(cardNumber.transform.position);
        }
        if (cardNumber.hasMegaToken)
        {
            CollectMegaToken(cardNumber.transform.position);
        }

        // -1 means the square has no bonus. Values other than 0, 1 and 2 pay nothing.
        if (cardNumber.powerupBonusType != -1)
        {
            if (cardNumber.powerupBonusType == 0)
            {

                GetInstantGemPickup(cardNumber.transform.position);
            }
            if (cardNumber.powerupBonusType == 1)
            {

                GetInstantCashPickup(cardNumber.transform.position);
            }
            if (cardNumber.powerupBonusType == 2)
            {

                GetInstantXPPickup(cardNumber.transform.position);
            }
        }

        // Free daubs, such as the centre square and powerup daubs, do not mark the called-numbers
        // box, because no ball was drawn for them.
        if (isFreeNumber == false)
        {
            allNumbersBox.SetItemChecked(cardNumber.cardNumberIndex);
        }
        

        audioGroup.Play("Do_Daub");
        // In mega bingo every card gets ShowOffByOneLines(false) after each daub.
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            for (int i=0; i < bingoCards.Count; ++i)
            {
                bingoCards[i].ShowOffByOneLines(false);
            }
        }
	}

    void InitHelp()
    {
        helpState = 0;

        GameVars.bingo.saveState.hasShownIngameHelp = true;
        if (useAutoPlay)
        {
            GameVars.bingo.saveState.hasShownIngameHelp = true;
        }

        if (GameVars.bingo.saveState.hasShownIngameHelp == false)
        {
            helpState = 1;
            helpTimer = 0.2f;
            GameVars.bingo.saveState.hasShownIngameHelp = true;
        }
    }

    /// <summary>
    /// Returns true while the help overlay is open, which makes FixedUpdate skip the rest of the
    /// round logic. States: 0 means no help, 1 is a 0.2 s delay before the overlay opens, 2 means
    /// the overlay is open, and 3 means done. Because StartCountdownTimer was skipped, leaving
    /// state 2 starts the countdown from here.
    /// </summary>
    bool UpdateHelp()
    {
        if (helpState == 0)
        {
            return false;
        }

        if (helpState == 1)
        {
            helpTimer -= Time.deltaTime;
            if (helpTimer <= 0)
            {
                helpState = 2;
                GlobalUIController.StartOverlayDontCallThisDirectly("UI_HelpOverlay", null);
                UI_HelpOverlay.isActive = true;
            }
            return false;
        }

        if (helpState == 2)
        {
            if (UI_HelpOverlay.isActive == false)
            {
                helpState = 3;
                StartCoroutine(DoCountdownTimerCR());
            }
            return true;
        }

        return false;
    }

    public void MegaBingo_PressAllNumbers()
    {
        StartCoroutine(MegaBingo_PressAllNumbersCR());
    }

    /// <summary>
    /// Presses one card every 0.1 s rather than all at once, with a pulse on each card.
    /// </summary>
    IEnumerator MegaBingo_PressAllNumbersCR()
    {
        for (int i = 0; i < bingoCards.Count; ++i)
        {
            bingoCards[i].PressAllNumbersDontPressEmpty();
            bingoCards[i].PulseCard();
            yield return new WaitForSeconds(0.1f);
        }
    }

    public void Debug_PressAllNumbers()
    {
        for (int i = 0; i < bingoCards.Count; ++i)
        {
            bingoCards[i].PressAllNumbers();
        }
    }
    
    /// <summary>
    /// Pause input is read in Update because GetKeyDown is reset every frame, so a FixedUpdate
    /// check could miss the key. The check stops it from pausing twice.
    /// </summary>
    void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameControllerScript.isPaused == false)
            {
                GameControllerScript.SetPause(true);
            }
        }
	}

    /// <summary>
    /// Shows only the entry at index and restarts its animation. pregameCountdownSpriteGOs needs at
    /// least four entries.
    /// </summary>
    void SetCountdownSprite(int index)
    {
        for (int i = 0; i < 4; ++i)
        {
            if (i == index)
            {
                pregameCountdownSpriteGOs[i].Show(true);
                pregameCountdownSpriteGOs[i].StartFromController();
            }
            else
            {
                pregameCountdownSpriteGOs[i].Show(false);
            }
        }
    }

    /// <summary>
    /// Does nothing while help is pending, since UpdateHelp starts the countdown later. Autoplay
    /// skips the countdown and goes straight to InPlay.
    /// </summary>
    void StartCountdownTimer()
    {
        if (helpState != 0)
        {
            return;
        }
        if (useAutoPlay)
        {
            state = State.InPlay;
        }
        else
        {
            StartCoroutine(DoCountdownTimerCR());
        }
    }

    /// <summary>
    /// Timeline: 3 at 0 s, 2 at 1 s, 1 at 2 s, 0 at 3 s, play begins at 3.5 s while the background
    /// fades over 1 s, and the countdown object is hidden at 5.5 s.
    /// </summary>
    IEnumerator DoCountdownTimerCR()
    {
        float duration = 1.0f;

        pregameCountdownGO.SetActive(true);
        pregameCountdownBackgroundSR.DOFade(1.0f, 0.1f);
        SetCountdownSprite(3);
        
        yield return new WaitForSeconds(duration);
        SetCountdownSprite(2);
        yield return new WaitForSeconds(duration);
        SetCountdownSprite(1);
        yield return new WaitForSeconds(duration);
        SetCountdownSprite(0);
        
        yield return new WaitForSeconds(0.5f);
        state = State.InPlay;
        pregameCountdownBackgroundSR.DOFade(0.0f, 1.0f);
        yield return new WaitForSeconds(2);

        pregameCountdownGO.SetActive(false);
    }

    

	/// <summary>
	/// Time.deltaTime returns the fixed timestep inside FixedUpdate, so each timer here advances in
	/// fixed steps.
	/// </summary>
	void FixedUpdate()
	{
        if (UpdateHelp())
        {
            return;
        }

        if (goalState == 0)
		{
			if (state == State.Countdown)
            {
                powerupHolder.UpdateFromController();

                for (int i=0; i < bingoCards.Count; i++)
                {
                    bingoCards[i].UpdateFromController(Time.deltaTime);
                }

                UpdateCaller();
			}
			else if (state == State.InPlay)
			{
				// Done on the first InPlay tick, so the centre daub comes after the countdown has
				// finished.
				if (hasGivenFreeNumber == false)
				{
					GetFreeInitialNumber();
					hasGivenFreeNumber = true;
				}

                UpdateCaller();
                bingoInfo.UpdateFromController(Time.deltaTime);
				ballsHolder.UpdateFromController(Time.deltaTime);
			
				for (int i=0; i < bingoCards.Count; i++)
				{
					bingoCards[i].UpdateFromController(Time.deltaTime);
				}
			
				powerupHolder.UpdateFromController();
				SetCameraPos("ingame", false);

				levelTimer += Time.deltaTime;
			}
			else if (state == State.EndOfLevel)
			{
				bingoInfo.UpdateFromController(Time.deltaTime);
				ballsHolder.UpdateFromController(Time.deltaTime);
				for (int i=0; i < bingoCards.Count; i++)
				{
					bingoCards[i].UpdateFromController(Time.deltaTime);
				}
				
				powerupHolder.UpdateFromController();
				
				// Once the more-balls offer has been pressed, the end timer stays frozen while the
				// round waits for AddMoreBallsFromOffer.
				if (moreBallsOfferBeenPressed == false)
				{
					levelEndTimer -= Time.deltaTime;
					if (levelEndTimer <= 0)
					{
						levelEndTimer = 0;
						goalState = 1;
					}

                    // Autoplay does not wait for the end timer and finishes on the first
                    // EndOfLevel tick.
                    if (useAutoPlay)
                    {
                        levelEndTimer = 0;
                        goalState = 1;
                    }
				}
			}
		}
		else if (goalState == 1)
		{
			// goalState 1 runs once. It hides the HUD buttons, plays the win sound and commits all
			// rewards through SetLevelCompleted.
			HUDControllerScript.Script.hud_bingo.ShowButtons(false);
			
			EndReactionTimeTest();

            audioGroup.Play("LevelWon");

			SetLevelCompleted();

            if (useAutoPlay)
            {
                // Autoplay replays by calling Start again on the same object, which resets
                // goalState to 0. The return skips the results-screen stage.
                Start();
                return;
            }


			goalState = 10;
			goalTimer = 0.5f;
		}
		else if (goalState == 10)
		{
			// Balls keep animating during the 0.5 s delay.
			ballsHolder.UpdateFromController(Time.deltaTime);
			goalTimer -= Time.deltaTime;
			if (goalTimer <= 0)
			{
				// Setting this flag makes the next load of the scene use the saved settings rather
				// than the quick-start values.
				GameVars.hasComeFromUI = true;
				GlobalUIController.StartScreen("pop_scene_level_over", 0.3f, true);
				goalState = 11;
			}
		}
	}
    bool doneSecondStart;
    bool moreBallsOfferBeenPressed;

    /// <summary>
    /// Freezes the end timer and clears every card's off-by-one markers. The extra balls themselves
    /// come later, through AddMoreBallsFromOffer.
    /// </summary>
    public void AddMoreBallsFromOfferPressed(int type, int amt)
    {
        moreBallsOfferBeenPressed = true;
        Debug.Log("HERERERERE");
        for (int i = 0; i < bingoCards.Count; ++i)
        {
            bingoCards[i].ClearAllOffByOneMarkers();
        }
        if (type == 0)
        {
            //ads
        }
        else if (type == 1)
        {
            //iap purchase
        }
    }

    /// <summary>
    /// Resumes play. It adds the balls, sets goalState back to 0 and state back to InPlay. Zeroing
    /// ballsHolder.timer and calling powerupHolder.RestartBalls reset the balls and powerups for
    /// the extra balls. moreBallsOfferBeenPressed stays set, so SetLevelEndState does not show the
    /// offer button again.
    /// </summary>
    public void AddMoreBallsFromOffer(int amt)
    {
        numBallsRemaining += amt;
        ballsHolder.timer = 0;
        goalState = 0;
        state = State.InPlay;

        powerupHolder.RestartBalls();
    }

    /// <summary>
    /// Called from outside this class when play ends. The offer button appears only if the offer
    /// has not been used this round.
    /// </summary>
    public void SetLevelEndState()
    {
        state = State.EndOfLevel;

        if (moreBallsOfferBeenPressed == false)
        {
            HUDControllerScript.Script.hud_bingo.moreBallsOffer.ShowOfferButton();
        }
    }

    /// <summary>
    /// Adds up the near-complete lines across all cards and counts the distinct numbers that would
    /// finish them. For example, if card A needs 5 and 12 and card B needs 12 and 40, the near
    /// count is the cards' returned totals and the unique count is 3. As a side effect, every card
    /// gets ShowOffByOneLines(true).
    /// </summary>
    public void GetOfferNumbers(ref int _numNear, ref int _numUniques)
    {
        int numNear = 0;
        List<int> uniques = new List<int>();
        for (int i = 0; i < bingoCards.Count; ++i)
        {
            numNear += bingoCards[i].ShowOffByOneLines(true);

            List<int> newUniques = bingoCards[i].CountNumbersNeededForOffByOnes();
            foreach (int u in newUniques)
            {
                if (uniques.Contains(u) == false)
                {
                    uniques.Add(u);
                }
            }
        }
        _numNear = numNear;
        _numUniques = uniques.Count;
    }

    /// <summary>
    /// Only moves away from 0. The first request wins, and later requests are ignored until
    /// goalState is 0 again.
    /// </summary>
    public void SetGoalState(int state)
	{
		if (goalState == 0)
		{
			this.goalState = state;
		}
	}

    /// <summary>
    /// Mega bingo keeps its own zone index and uses its own levelInfo table in GetLevelInfo.
    /// </summary>
    int GetLevelIndex()
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            return GameVars.bingo.saveState.zoneIndex_megaBingo;
        }
        else
        {
            return GameVars.bingo.saveState.zoneIndex;
        }
    }

    LevelInfo GetLevelInfo()
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            return GlobalDatabase.GetAsset().levelInfo_MegaBingo[GameVars.bingo.saveState.zoneIndex_megaBingo];
        }
        else
        {
            return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex];
        }
    }

    /// <summary>
    /// Turns the round's results into persistent progress. Stickers come first, then the card
    /// winnings (added to gems), then the LevelCompleteStats fields, payout percentages, save-state
    /// and currency updates, level-up detection, treasure, stats, tasks, the high score, news
    /// items, the autoplay record, and finally a local save.
    /// </summary>
    void SetLevelCompleted()
    {
        GameVars.bingo.autoPlayer_levelTimePlayed += Time.time - levelStartedTime;

        GameVars_Bingo sg = GameVars.bingo;
        LevelCompleteStats.Reset();
        LevelCompleteStats.success = true;
        LevelCompleteStats.shouldAutoReplay = false;
        LevelCompleteStats.shouldShowAd = true;
        
        // Captured before xp is added further down, so comparing with newLevel detects a level-up.
        int levelPointsFrom = GameVars.bingo.GetXPLevel();
        int amtStickersCollected = 0;
        int amtStickerScore = 0;

        // Adds each of the nine slots into saved stickersCollected. The sticker score is count ×
        // that sticker's database value in the current group. For example, 2 stickers worth 10
        // each plus 1 worth 30 scores 50.
        for (int i = 0; i < collectedStickers.Count; ++i)
        {
            sg.saveState.stickersCollected[i] += collectedStickers[i];
            amtStickersCollected += collectedStickers[i];
            StickersDatabaseItem sdbi = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), i);
            amtStickerScore += collectedStickers[i] * sdbi.value;
        }

        LevelInfo levelInfo = GetLevelInfo();

        int amtWon = 0;

        // Each card pays one tier based on its bingo count, and counts of 4 or more pay tier 4.
        // For example, cards with 1, 0 and 5 bingos pay tier 1 + nothing + tier 4. The total is
        // added to levelGems.
        foreach (BingoCard bc in bingoCards)
        {
            int numBingos = bc.GetNumBingos();
            if (GameVars.bingo.isPlayingMegaBingo)
            {
                if (numBingos == 1)
                {
                    amtWon += GameVars.bingo.GetWinAmount_MegaBingo(GetLevelIndex(), 1);
                }
                if (numBingos == 2)
                {
                    amtWon += GameVars.bingo.GetWinAmount_MegaBingo(GetLevelIndex(), 2);
                }
                if (numBingos == 3)
                {
                    amtWon += GameVars.bingo.GetWinAmount_MegaBingo(GetLevelIndex(), 3);
                }
                if (numBingos >= 4)
                {
                    amtWon += GameVars.bingo.GetWinAmount_MegaBingo(GetLevelIndex(), 4);
                }
            }
            else
            {
                if (numBingos == 1)
                {
                    amtWon += GameVars.bingo.GetWinAmount(1);
                }
                if (numBingos == 2)
                {
                    amtWon += GameVars.bingo.GetWinAmount(2);
                }
                if (numBingos == 3)
                {
                    amtWon += GameVars.bingo.GetWinAmount(3);
                }
                if (numBingos >= 4)
                {
                    amtWon += GameVars.bingo.GetWinAmount(4);
                }
            }
        }

        levelGems += amtWon;

        LevelCompleteStats.levelXP = levelXP;
        LevelCompleteStats.levelCash = levelCash;
        LevelCompleteStats.levelGems = levelGems;
        LevelCompleteStats.levelPuzzlePieces = levelPuzzlePieces;
        LevelCompleteStats.levelHorseshoes = levelHorseshoes;
        LevelCompleteStats.levelMegaTokens = levelMegaTokens;

        LevelCompleteStats.levelCollectedStickers = amtStickersCollected;
        LevelCompleteStats.levelCollectedStickersScore = amtStickerScore;

        Debug.Log("Mega Tokens Collected: " + levelMegaTokens);

        // Percent returned on the round's spend, defaulting to 100 when nothing was spent. For
        // example, 40 gems spent and 100 gems won gives 250, which is above the 200 gem threshold
        // for a news item. Coins need more than 250.
        float gemPercent = 100.0f;
        float coinPercent = 100.0f;

        if (GameVars.bingo.amtSpentForLevel_Gems != 0)
        {
            gemPercent = (100.0f / GameVars.bingo.amtSpentForLevel_Gems) * levelGems;
        }
        if (GameVars.bingo.amtSpentForLevel_Powerups != 0)
        {
            coinPercent = (100.0f / GameVars.bingo.amtSpentForLevel_Powerups) * levelCash;
        }

        if (gemPercent > 200)
        {
            string msg = "won " + LevelCompleteStats.levelGems + " gems in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }
        if (coinPercent > 250)
        {
            string msg = "won " + LevelCompleteStats.levelCash + " coins in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }

        // Puzzle pieces add to the current zone's pieces-to-reveal only outside mega bingo.
        // Horseshoes and mega tokens are saved in both modes.
        if (GameVars.bingo.isPlayingMegaBingo == false)
        {
            GameVars.bingo.saveState.levelNewPiecesToReveal[GameVars.bingo.saveState.zoneIndex] += levelPuzzlePieces;
        }
        GameVars.bingo.saveState.numHorseshoesCollected += levelHorseshoes;
        GameVars.bingo.saveState.numMegaTokensCollected += levelMegaTokens;

        GameVars.AddCash(levelCash);
        GameVars.bingo.saveState.xp += levelXP;
        GameVars.bingo.AddGems(levelGems);



        TNAnalytics.GainCurrency(TNAnaltyicsCurrency.Coins, "level_over", levelCash);
        TNAnalytics.GainCurrency(TNAnaltyicsCurrency.Gems, "level_over", levelGems);

        TNAnalytics.LogEvents("gem_payout_percent", new TNAnalyticsParam("percent", Mathf.RoundToInt(gemPercent).ToString()), new TNAnalyticsParam("level", GetLevelIndex().ToString()), new TNAnalyticsParam("xplevel", GameVars.bingo.GetXPLevel().ToString()));
        TNAnalytics.LogEvents("coin_payout_percent", new TNAnalyticsParam("percent", Mathf.RoundToInt(coinPercent).ToString()), new TNAnalyticsParam("level", GetLevelIndex().ToString()), new TNAnalyticsParam("xplevel", GameVars.bingo.GetXPLevel().ToString()));

        int newLevel = GameVars.bingo.GetXPLevel();
        if (newLevel > levelPointsFrom)
        {
            LevelCompleteStats.xpLevelAwarded = true;
            sg.AddXpLevelUpTime();

            // Logged as newLevel + 1, and the news message below uses the same offset.
            TNAnalytics.LogEvent("level_up", "level", (newLevel + 1).ToString());

            string msg = "leveled up to level " + (sg.GetXPLevel()+1).ToString();
            GameVars.bingo.SendNewsFeedItem(msg);
        }

        if (numBonusesCollected >= 5)
        {
            Debug.Log("Treasure collected");
            LevelCompleteStats.treasureCollectedInLevel = true;
            sg.saveState.treasure.numUnopenedChests += 1;
            sg.AddStat(GlobalStat.Treasures, 1);
        }

        LevelCompleteStats.levelTime = levelTimer;

        sg.AddStat(GlobalStat.Rounds, 1);
        sg.AddStat(GlobalStat.Cards, bingoCards.Count);
        sg.AddStat(GlobalStat.Daubs, levelDaubs);
        sg.AddStat(GlobalStat.Stickers, amtStickersCollected);
        sg.AddStat(GlobalStat.PuzzlePieces, levelPuzzlePieces);
        sg.AddStat(GlobalStat.Horseshoes, levelHorseshoes);
        sg.AddStat(GlobalStat.MegaTokens, levelMegaTokens);

        int numPowerupsUsed = GameVars.bingo.levelPowerups.Count;
        Debug.Log(" numPowerupsUsed " + numPowerupsUsed);
        taskController.AddValue(Pop_TaskDef.Type.UseXPowerups, numPowerupsUsed);
        taskController.AddValue(Pop_TaskDef.Type.PlayXRounds, 1);
        taskController.AddValue(Pop_TaskDef.Type.GetXDaubs, levelDaubs);
        taskController.AddValue(Pop_TaskDef.Type.GetXStickers, amtStickersCollected);
        taskController.AddValue(Pop_TaskDef.Type.GetXPuzzlePieces, levelPuzzlePieces);
        // Each card counts toward exactly one tier, and 4 or more bingos count as quadruple, in
        // tasks, stats and LevelCompleteStats alike.
        foreach (BingoCard bc in bingoCards)
        {
            int numBingos = bc.GetNumBingos();
            if (numBingos == 1)
            {
                taskController.AddValue(Pop_TaskDef.Type.GetXSingleBingos, 1);
            }
            if (numBingos == 2)
            {
                taskController.AddValue(Pop_TaskDef.Type.GetXDoubleBingos, 1);
            }
            if (numBingos == 3)
            {
                taskController.AddValue(Pop_TaskDef.Type.GetXTripleBingos, 1);
            }
            if (numBingos >= 4)
            {
                taskController.AddValue(Pop_TaskDef.Type.GetXQuadrupleBingos, 1);
            }

            if (numBingos == 1)
            {
                sg.AddStat(GlobalStat.SingleBingos, 1);
            }
            if (numBingos == 2)
            {
                sg.AddStat(GlobalStat.DoubleBingos, 1);
            }
            if (numBingos == 3)
            {
                sg.AddStat(GlobalStat.TripleBingos, 1);
            }
            if (numBingos >= 4)
            {
                sg.AddStat(GlobalStat.QuadrupleBingos, 1);
            }

            if (numBingos == 1)
            {
                LevelCompleteStats.levelSingleBingos += 1;
            }
            if (numBingos == 2)
            {
                LevelCompleteStats.levelDoubleBingos += 1;
            }
            if (numBingos == 3)
            {
                LevelCompleteStats.levelTripleBingos += 1;
            }
            if (numBingos >= 4)
            {
                LevelCompleteStats.levelQuadrupleBingos += 1;
            }
        }

        // Counts cards that had at least one bingo, not the number of bingos. A high score is
        // posted only when that count is non-zero.
        int totalBingos = LevelCompleteStats.levelSingleBingos + LevelCompleteStats.levelDoubleBingos + LevelCompleteStats.levelTripleBingos + LevelCompleteStats.levelQuadrupleBingos;
        if (totalBingos > 0)
        {
            int numDailyBingos = taskController.GetDailyBingos();
            int utcDay = GameVars.bingo.GetUTCDayIndex();
            Pop_BingoHighScoreTable.PostScore(numDailyBingos, utcDay);
        }



        // Thresholds are per-round card counts in each tier. For example, 2 or more cards with 4+
        // bingos send the Super Bingos news item.
        int numSingleBingosForNews = 8;
        int numDoubleBingosForNews = 6;
        int numTripleBingosForNews = 4;
        int numSuperBingosForNews = 2;
        if (LevelCompleteStats.levelSingleBingos >= numSingleBingosForNews)
        {
            string msg = "got " + LevelCompleteStats.levelSingleBingos + " Single Bingos in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }
        if (LevelCompleteStats.levelDoubleBingos >= numDoubleBingosForNews)
        {
            string msg = "got " + LevelCompleteStats.levelDoubleBingos + " Double Bingos in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }
        if (LevelCompleteStats.levelTripleBingos >= numTripleBingosForNews)
        {
            string msg = "got " + LevelCompleteStats.levelTripleBingos + " Triple Bingos in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }
        if (LevelCompleteStats.levelQuadrupleBingos >= numSuperBingosForNews)
        {
            string msg = "got " + LevelCompleteStats.levelQuadrupleBingos + " Super Bingos in " + this.GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(msg);
        }

        if (useAutoPlay)
        {
            AutoPlayResultsItem apri = new AutoPlayResultsItem();
            apri.bingos1 = LevelCompleteStats.levelSingleBingos;
            apri.bingos2 = LevelCompleteStats.levelDoubleBingos;
            apri.bingos3 = LevelCompleteStats.levelTripleBingos;
            apri.bingos4 = LevelCompleteStats.levelQuadrupleBingos;
            apri.gems = LevelCompleteStats.levelGems;
            apri.coins = LevelCompleteStats.levelCash;
            apri.xp = LevelCompleteStats.levelXP;
            apri.stickers = LevelCompleteStats.levelCollectedStickersScore;
            // The autoplay time is an estimate, not a measured value: starting balls ×
            // TimeForNextBall.
            apri.time.time = numBallsStartedWith * GlobalDatabase.GetAsset().bingoGlobalDatabase.TimeForNextBall;

            autoPlayResults.LevelComplete(apri);

        }

        // Only rounds entered through the UI are saved. goalState 1 runs before hasComeFromUI is
        // set, so a quick-start round is not written here.
        if (GameVars.hasComeFromUI)
        {
            SaveData.LocalSaveAll();
        }
        
    }

    public void PlayNumberCalledSFX(int index)
    {
        StartCoroutine(PlayNumberCalledSFXCR(index));
    }
    /// <summary>
    /// Plays the letter clip, waits for that clip's length, then plays the number clip, so the two
    /// parts of the call do not overlap.
    /// </summary>
    IEnumerator PlayNumberCalledSFXCR(int index)
    {
        AudioPlayer player = audioGroup.GetAudioPlayer("BallAppear_BingoLetter");
        player.ClearAudioClips();
        player.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetBingoLetter(index));
        audioGroup.Play("BallAppear_BingoLetter");
        yield return new WaitForSeconds(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetBingoLetterLength(index));
        player = audioGroup.GetAudioPlayer("BallAppear_Number");
        player.ClearAudioClips();
        player.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetNumberAudio(index));
        audioGroup.Play("BallAppear_Number");
    }

    int helpState;
    float helpTimer;
    
	void InitLevelStats()
	{
		levelGems = 0;
		levelXP = 0;
		levelCash = 0;
		levelPuzzlePieces = 0;
		levelDaubs = 0;
        levelHorseshoes = 0;
        levelMegaTokens = 0;
	}

	void CollectSticker(int index)
	{
		collectedStickers[index] += 1;
	}

	/// <summary>
	/// Creates nine zeroed slots. SetLevelCompleted reads one sticker database item per slot and
	/// adds each slot into saved stickersCollected, so both must have at least nine entries.
	/// </summary>
	void InitCollectedStickers()
	{
		int numStickers = 9;
		collectedStickers = new List<int>();
		for (int i = 0; i < numStickers; i++)
		{
			collectedStickers.Add(0);
		}
	}
}
