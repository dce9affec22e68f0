/*
 * Holds one player's bingo progress. The persisted part sits in a SaveState_GameVars object, and
 * session-only fields sit beside it. Methods here derive bet costs, wins, gem-mine accrual, XP
 * levels, weekly sticker groups, bonus percentages and shop selections from that state and from
 * database assets. Every time-based rule reads the clock through GetDateTimeNow or
 * GetUTCDateTimeNow, so the static debug offsets shift them all together. Many methods reach the
 * instance through GameVars.bingo rather than this. InitForGame resets to new-game defaults;
 * SaveLocal, LoadLocal, CloudSave and LoadCloud move saveState as JSON, and a successful cloud
 * load is written straight back to the local save.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Auth;
using Firebase.RemoteConfig;

#region SaveState
[System.Serializable]
public class GameVars_Bingo
{
    #region CONST

    /// <summary>
    /// SaveData builds the save file name from chunkName and a version number. Saving passes
    /// saveFileVersion and loading passes loadFileVersion, so the two can be changed separately.
    /// </summary>
    private const string chunkName = "GameVars";
    private const int saveFileVersion = 1;
    private const int loadFileVersion = 1;

    #endregion
    #region MEMBER_VARS

    #region DEBUG_INFO

    /// <summary>
    /// These offsets are added to every clock read by GetDateTimeNow and GetUTCDateTimeNow. Being
    /// static, they are shared by every instance and are not part of saveState.
    /// </summary>
    public static int dateTimeDayOffset = 0;
    public static int dateTimeHourOffset = 0;
    public static int dateTimeMinuteOffset = 0;
    public static int dateTimeSecondOffset = 0;

    #endregion
    #region savestate

    /// <summary>
    /// InitForGame gives a new game this many gems.
    /// </summary>
    public const int initialGems = 100;

    public bool showHints;

    /// <summary>
    /// 0 is the starter bet. GetPerCardCost adds (betLevel + 1) bet increments to a base of MaxBets
    /// minus five increments, and IsSuperBingoAvailable unlocks at 3 or more.
    /// </summary>
    public int betLevel;

    public List<int> levelPowerups;

    public int callerIndex;

    public int amtSpentForLevel_Powerups;
    public int amtSpentForLevel_Gems;

    public float lastLevelSelectScrollPosition;

    public int numPuzzlePiecesToBeAddedToEachCard;

    public bool isPlayingMegaBingo;
    public bool isUsingLuckyCard;

    public int lastUsedCardsRandomSeeds;
    public int currentNewsfeedItemTest;
    public int currentNewsfeedItem;
    /// <summary>
    /// AddNewsFeedItem skips any item whose key is already queued. InitForGame replaces this list
    /// and resets currentNewsfeedItem to 0.
    /// </summary>
    public List<NewsFeedItem> feedQueue = new List<NewsFeedItem>();

    public bool shouldShowPopupSpecialOffer;

    public enum PowerupScarcity
    {
        Normal,
        Unusual,
        Rare
    }
    public enum PowerupType
    {
        ExtraGems,
        ExtraCoins,
        ExtraXP,
        BonusDaub1,
        BonusDaub2,
        InstantBingo
    }

    public const int numLevels = 100;
    private const int numDifficultyLevels = 4;
    public const int numEffects = 5;

    public const int maxShopItems = 1000;
    public const int numPuzzlePiecesPerImage = 30;
    public const int maxPuzzlePieceImages = 3;
    public const int numStickerTypes = 30;
    public const int maxCurrentTasks = 100;
    public const int maxStats = 1000;

    /// <summary>
    /// SaveLocal and CloudSave serialize only this object, so fields declared directly on this
    /// class (betLevel, callerIndex, feedQueue and so on) are not in those saves.
    /// </summary>
    public SaveState_GameVars saveState = new SaveState_GameVars();
    public SkinTheme currentSkinTheme = SkinTheme.Spring;

    public float autoPlayer_levelTimePlayed;
    /// <summary>
    /// Sized by maxStats and indexed by XP level minus one. Each entry holds a DateTime in ToBinary
    /// form written by AddXpLevelUpTime; 0 means no time has been recorded.
    /// </summary>
    public long[] autoPlayer_xpLevelUpTimes = new long[maxStats];

    #endregion

    #endregion
    #region NEWSFEED

    /// <summary>
    /// Deduplicates by key with a linear scan, so a second item with an existing key is dropped
    /// even if its other fields differ. When the list is null it is recreated and
    /// currentNewsfeedItem is reset, so the queue and its index start together.
    /// </summary>
    public void AddNewsFeedItem(NewsFeedItem n)
    {
        if (feedQueue == null)
        {
            feedQueue = new List<NewsFeedItem>();
            currentNewsfeedItem = 0;
        }

        foreach (NewsFeedItem item in feedQueue)
        {
            if (item.key == n.key)
            {
                return;
            }
        }

        // Stores the result of n.Clone() instead of n itself.
        feedQueue.Add(n.Clone());
    }

    /// <summary>
    /// Activating always sets level 1, overwriting any higher level. Deactivating sets 0 but leaves
    /// patsyFlag alone, so IsVIPActive can still return true afterwards.
    /// </summary>
    public void SetVIPActive(bool active)
    {
        if (active)
        {
            saveState.vipMemberLevel = 1; // default to 1
        }
        else
        {
            saveState.vipMemberLevel = 0;
        }
    }

    /// <summary>
    /// patsyFlag takes precedence. Otherwise any vipMemberLevel above zero counts as VIP, and
    /// GetDrawPowerupType switches to VIP column weights on this result.
    /// </summary>
    public bool IsVIPActive()
    {
        if (saveState.patsyFlag)
        {
            return true;
        }

        return saveState.vipMemberLevel > 0;
    }

    #endregion
    #region FIREBASE_FCM

    /// <summary>
    /// Does nothing when not logged in. The user name and a space are prefixed before sanitizing,
    /// so the name passes through GameVars.SanitizeString too.
    /// </summary>
    public void SendNewsFeedItem(string text)
    {
        if (!FirebaseHelper.IsLoggedIn())
        {
            return;
        }

        // create item
        string feedText = FirebaseHelper.GetUserName(false) + " " + text;
        feedText = GameVars.SanitizeString(feedText);
        Debug.Log("Newsfeed " + feedText);

        // send it to the server
        FirebaseHelper.SendNewsFeedItem(feedText);
    }

    public void SendUserIDHelper()
    {
        if (!FirebaseHelper.IsLoggedIn())
        {
            return;
        }

        FirebaseHelper.SendUserIDHelper();
    }

    public void InitMessaging()
    {
        // Each call adds another subscription to these static events.
        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
    {
        // The token is stored before SendUserIDHelper runs, and that helper returns early when not
        // logged in, so the token is kept even if nothing is sent.
        GameVars.messageToken = token.Token;
        SendUserIDHelper();
    }

    /// <summary>
    /// A missing key makes TryGetValue set its out value to null. int.TryParse of null fails and
    /// leaves 0, so a message without bonus_gems yields 0 gems, while "25" yields 25. The
    /// notification is only queued here; other code drains GameVars.cloudMessageQueue.
    /// </summary>
    void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
    {
        CloudNotification cn = new CloudNotification();
        string gems, coins;
        e.Message.Data.TryGetValue("message", out cn.message);
        e.Message.Data.TryGetValue("bonus_gems", out gems);
        e.Message.Data.TryGetValue("bonus_coins", out coins);
        int.TryParse(gems, out cn.bonus_gems);
        int.TryParse(coins, out cn.bonus_coins);
        GameVars.cloudMessageQueue.Add(cn);
    }

    #endregion

    #region BINGO_NUMBER_DAILY_BONUS

    /// <summary>
    /// True only when today's UTC day index is later than the stored day. The value 0 that
    /// InitForGame stores makes it available on the first check; after storing today's index it
    /// stays false until the UTC day rolls over.
    /// </summary>
    public bool IsDailyBingoNumberAvailable()
    {
        int day = GameVars.bingo.GetUTCDayIndex();
        if (day > GameVars.bingo.saveState.dailyBingoNumberLastDay)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region LEVEL_INFO
    
    /// <summary>
    /// Mega bingo and standard bingo keep separate zone indices, and isPlayingMegaBingo picks which
    /// one applies.
    /// </summary>
    public int GetLevelIndex()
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

    /// <summary>
    /// Indexes the database array for the active mode directly, so the zone index must be within
    /// that array.
    /// </summary>
    public LevelInfo GetLevelInfo()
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
    /// The modulo wraps the index over the available textures: with 5 textures, index 7 returns
    /// texture 2.
    /// </summary>
    public Texture GetPatternTexture(int index)
    {
        BingoGlobalDatabase db = GlobalDatabase.GetAsset().bingoGlobalDatabase;
        return db.patternTextures[index % db.patternTextures.Length];
    }

    /// <summary>
    /// Wraps the index the same way as GetPatternTexture, over the gradient sprite array.
    /// </summary>
    public Sprite GetGradientSprite(int index)
    {
        BingoGlobalDatabase db = GlobalDatabase.GetAsset().bingoGlobalDatabase;
        return db.gradientSprites[index % db.gradientSprites.Length];
    }

    /// <summary>
    /// Remote config returns a long, which is narrowed to int here.
    /// </summary>
    public int GetMoreBallsNumber_Video(bool isMegaBingo)
    {
        if (isMegaBingo)
        {
            return (int)FirebaseHelper.GetRemoteConfigValue("extra_balls_video_megabingo").LongValue;
        }
        else
        {
            ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_video");
            return (int)val.LongValue;
        }
    }

    /// <summary>
    /// Types 0, 1 and 2 each map to one remote-config key per mode, and any other type returns 0.
    /// The key strings must match the remote config entries exactly as written.
    /// </summary>
    public int GetMoreBallsNumber_Purchase(int type, bool isMegaBingo)
    {
        if (!isMegaBingo)
        {
            if (type == 0)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchase_1");
                return (int)val.LongValue;
            }
            else if (type == 1)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchase_2");
                return (int)val.LongValue;
            }
            else if (type == 2)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchase_3");
                return (int)val.LongValue;
            }
        }
        else
        {
            if (type == 0)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchas_megabingo_1");
                return (int)val.LongValue;
            }
            else if (type == 1)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchas_megabingo_2");
                return (int)val.LongValue;
            }
            else if (type == 2)
            {
                ConfigValue val = FirebaseHelper.GetRemoteConfigValue("extra_balls_purchas_megabingo_3");
                return (int)val.LongValue;
            }
        }

        return 0;
    }

    #endregion
    #region BETS
    /// <summary>
    /// Mega bingo always allows the fourth bingo per card. Otherwise it depends only on betLevel.
    /// </summary>
    public bool IsSuperBingoAvailable()
    {
        if (isPlayingMegaBingo)
        {
            return true;
        }

        bool available = betLevel >= 3; // 0 is starter bet, so 3 is actually the 4th.
        return available;
    }

    /// <summary>
    /// Returns 3, or 4 when super bingo is available. GetWinAmount has a score for up to four
    /// lines.
    /// </summary>
    public int GetMaxBingosForCard()
    {
        int maxPerCard = 3;
        if (IsSuperBingoAvailable())
        {
            maxPerCard = 4;
        }
        return maxPerCard;
    }

    /// <summary>
    /// Always reads the standard zone's LevelInfo, not the mega one. numLines 1 to 4 selects
    /// BingoScore1 to BingoScore4 and anything else yields 0. Example: BingoScore2 = 10 with a
    /// per-card cost of 30 gives 300.
    /// </summary>
    public int GetWinAmount(int numLines)
    {
        int perCardCost = GetPerCardCost();

        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex];

        int win = 0;
        if (numLines == 1)
            win = levelInfo.BingoScore1 * perCardCost;
        if (numLines == 2)
            win = levelInfo.BingoScore2 * perCardCost;
        if (numLines == 3)
            win = levelInfo.BingoScore3 * perCardCost;
        if (numLines == 4)
            win = levelInfo.BingoScore4 * perCardCost;

        return win;
    }

    /// <summary>
    /// Uses the mega level passed in, with MaxBets as the per-card cost. Example: MaxBets 50 and
    /// BingoScore3 = 20 give 1000; numLines outside 1 to 4 gives 0.
    /// </summary>
    public int GetWinAmount_MegaBingo(int levelIndex, int numLines)
    {
        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];
        int perCardCost = levelInfo.MaxBets; // megabingo is always max bets && cards. 

        int win = 0;
        if (numLines == 1)
            win = levelInfo.BingoScore1 * perCardCost;
        if (numLines == 2)
            win = levelInfo.BingoScore2 * perCardCost;
        if (numLines == 3)
            win = levelInfo.BingoScore3 * perCardCost;
        if (numLines == 4)
            win = levelInfo.BingoScore4 * perCardCost;

        return win;
    }

    /// <summary>
    /// Example: MaxBets 100 and BetIncrement 10 give a base of 50. betLevel 0 costs 60 per card,
    /// and betLevel 4 reaches exactly MaxBets, 100; higher betLevel values go past MaxBets.
    /// </summary>
    public int GetPerCardCost()
    {
        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex];

        int perCardCost = levelInfo.MaxBets - 5 * levelInfo.BetIncrement; // starts 5 less than max.
        perCardCost += (GameVars.bingo.betLevel + 1) * levelInfo.BetIncrement; // go up 1 per level
        return perCardCost;
    }

    public int GetPlayCost()
    {
        int perCardCost = GetPerCardCost();

        // numCardsIndex is zero-based, so index 2 means three cards: a per-card cost of 60 then
        // gives a play cost of 180.
        perCardCost *= (GameVars.bingo.saveState.numCardsIndex + 1);

        return perCardCost;
    }

    /// <summary>
    /// Unlike GetPlayCost, the bet level plays no part; only the mega level's MaxBets and the card
    /// count matter.
    /// </summary>
    public int GetPlayCost_MegaBingo(int levelIndex)
    {
        LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];

        int perCardCost = levelInfo.MaxBets; // megabingo is always max bets
        perCardCost *= (GameVars.bingo.saveState.numCardsIndex + 1);

        return perCardCost;
    }

    #endregion

    #region PICTURES

    /// <summary>
    /// If the requested entry is null, InitLevelNumPuzzlePieces replaces every entry with
    /// LevelAndValue.Zero, including entries that were already set.
    /// </summary>
    public LevelAndValue GetNumPuzzlePiecesLevelAndValue(int zoneIndex)
    {
        if (saveState.levelNumPuzzlePieces[zoneIndex] == null)
        {
            InitLevelNumPuzzlePieces();
        }

        return saveState.levelNumPuzzlePieces[zoneIndex];
    }

    /// <summary>
    /// Pictures come in groups of five per image, and the image's level is how many of its pictures
    /// are unlocked. Example: index 12 is image 2, picture 2; it is unlocked at level 3 and locked
    /// at level 2. Level 0 locks all five.
    /// </summary>
    public bool IsPictureLocked(int index)
    {
        int imageIndex = index / 5;

        LevelAndValue lav = GetNumPuzzlePiecesLevelAndValue(imageIndex);

        int level = lav.level;
        int picIndex = index % 5;

        if (level == 0)
            return true;
        else if (level > picIndex)
            return false;

        return true;
    }

    /// <summary>
    /// Walks every image and each of its five pictures, returning on the first unlocked one. Each
    /// check goes through GetNumPuzzlePiecesLevelAndValue, which may trigger lazy initialisation.
    /// </summary>
    public bool AreAnyPicturesUnlocked()
    {
        for (int i = 0; i < saveState.levelNumPuzzlePieces.Length; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                int index = (i * 5) + j;
                if (!IsPictureLocked(index))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Resets every image to LevelAndValue.Zero; the array itself and its length are kept.
    /// </summary>
    public void InitLevelNumPuzzlePieces()
    {
        for (int i = 0; i < saveState.levelNumPuzzlePieces.Length; i++)
        {
            saveState.levelNumPuzzlePieces[i] = LevelAndValue.Zero();
        }
    }
    #endregion

    #region STICKER_INFO

    /// <summary>
    /// Lazily creates the value on first access, so callers never receive null.
    /// </summary>
    public LevelAndValue GetCreaturesLevelAndValue()
    {
        if (saveState.creatures_levelAndValue == null)
        {
            saveState.creatures_levelAndValue = LevelAndValue.Zero();
        }

        return saveState.creatures_levelAndValue;
    }

    #endregion

    #region STICKERS_EVENT_INFO

    /// <summary>
    /// Counts whole weeks since DateTime's default minimum value, using the offset local clock, and
    /// cycles through the sticker groups by week. Example: 739000 days is week 105571, and with 4
    /// groups that gives group 3. The stickers database must report at least one group.
    /// </summary>
    public int GetStickerGroupIndex()
    {
        DateTime startTime = GetDateTimeNow();
        TimeSpan span = startTime - new DateTime();
        int numWeeks = span.Days / 7;

        int numGroups = GlobalDatabase.GetAsset().stickersDatabase.GetNumGroups();
        int index = numWeeks % numGroups;

        return index;
    }

    /// <summary>
    /// Steps back one day at a time, for up to ten steps, until the whole-day count since
    /// DateTime's minimum is a multiple of 7. That day starts the current week as
    /// GetStickerGroupIndex counts weeks, and setting i to 999 ends the loop. Example: a day count
    /// of 739002 leaves remainder 5, so the loop steps back five days.
    /// </summary>
    public TimeSpan GetTimeUntilStickersEventFinishes()
    {
        int myGroup = GetStickerGroupIndex();
        int eventEnd = myGroup + 1; // round them up to the end of the week we are in
        DateTime startTime = new DateTime();

        DateTime time = GetDateTimeNow();
        for (int i = 0; i < 10; i++)
        {
            TimeSpan span = time - startTime;
            int numWeeks = span.Days;
            if (numWeeks % 7 == 0)
            {
                i = 999;
            }
            else
            {
                time = time.AddDays(-1);
            }

        }

        // The week start is truncated to midnight, the end is seven days later, and the result is
        // the span from now to that end.
        DateTime finishesInThisWeek = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
        DateTime weekFinishTime = finishesInThisWeek.AddDays(7);

        TimeSpan remainingTime = weekFinishTime - GetDateTimeNow();

        return remainingTime;
    }

    #endregion

    #region STATS_AND_XP

    /// <summary>
    /// Indexes the daily task array by the enum's integer value, so every GlobalStat used must fit
    /// in that array.
    /// </summary>
    public int GetDailyStat(GlobalStat stat)
    {
        return saveState.dailyTaskLevels[(int)stat];
    }

    public int GetStat(GlobalStat stat)
    {
        return saveState.statsLevels[(int)stat];
    }

    /// <summary>
    /// Adds amt to the running total with no bounds, so a negative amt lowers it. SpendGems,
    /// AddGems and BuyGems all record through this.
    /// </summary>
    public void AddStat(GlobalStat stat, int amt)
    {
        saveState.statsLevels[(int)stat] = saveState.statsLevels[(int)stat] + amt;
    }


    /// <summary>
    /// Expects an XP level of at least 1, since level n is stored at index n - 1. GetXPLevel also
    /// raises highestXpLevelReached as a side effect.
    /// </summary>
    public void AddXpLevelUpTime()
    {
        int xpLevel = GetXPLevel();
        autoPlayer_xpLevelUpTimes[xpLevel-1] = GameVars.bingo.GetDateTimeNow().ToBinary(); 
    }
    #endregion

    #region GIFTS
    public void SetGiftSentTimeNow()
    {
        saveState.lastGiftSentTime = (SerializableDateTime)GetDateTimeNow();
    }

    /// <summary>
    /// A year before the threshold checked here marks an unset time. It is replaced with
    /// DateTime.Now, which does not include the debug offsets that SetGiftSentTimeNow applies.
    /// </summary>
    public DateTime GetLastGiftSentTime()
    {
        DateTime t = saveState.lastGiftSentTime.Get();
        if (t.Year < 2017)
        {
            saveState.lastGiftSentTime = (SerializableDateTime)DateTime.Now; // first time for the day
        }

        return (DateTime)saveState.lastGiftSentTime;
    }
    #endregion

    #region GEMS_MINE
    public int GemMine_GetNumDailyGemsColleted()
    {
        return saveState.numDailyGemsCollected;
    }

    public void GemMine_AddNumDailyGemsColleted(int amt)
    {
        saveState.numDailyGemsCollected += amt;
    }

    /// <summary>
    /// An unset start time (year before the threshold) becomes midnight of today's local date and
    /// resets the daily collected count. The other gem-mine methods call this repeatedly, so the
    /// reset happens on whichever call comes first.
    /// </summary>
    public DateTime GemMine_GetDailyStartTime()
    {
        DateTime t = saveState.gemMineDailyStartTime.Get();

        if (t.Year < 2017)
        {
            DateTime now = DateTime.Now;
            saveState.gemMineDailyStartTime = (SerializableDateTime)new DateTime(now.Year, now.Month, now.Day);
            saveState.numDailyGemsCollected = 0;
        }

        return (DateTime)saveState.gemMineDailyStartTime;
    }

    /// <summary>
    /// This resets the start time to midnight TODAY so the full amt of new gems are avail
    /// </summary>
    public void GemMine_SetBaseToToday()
    {
        // Uses the offset clock, truncated to midnight, so a full day's gems become available from
        // the start of today. InitForGame calls this after zeroing the collected count.
        DateTime now = GetDateTimeNow();
        saveState.gemMineDailyStartTime = (SerializableDateTime)new DateTime(now.Year, now.Month, now.Day);
        saveState.numDailyGemsCollected = 0;
    }

    /// <summary>
    /// Spreads a day's seconds evenly over the day's gems: 86400 seconds over 24 gems gives 3600
    /// seconds per gem.
    /// </summary>
    public float GemMine_GetSecondsPerGem()
    {
        float numGemsPerDay = GemMine_GetNumGemsPerDay();
        float secondsPerDay = 60 * 60 * 24;
        return secondsPerDay / numGemsPerDay;
    }

    /// <summary>
    /// The database base amount plus any bonusDailyGems saved for this player.
    /// </summary>
    public float GemMine_GetNumGemsPerDay()
    {
        float numGemsPerDay = GemMine_GetBaseDailyGems() + saveState.bonusDailyGems;
        return numGemsPerDay;
    }

    /// <summary>
    /// The reciprocal of GemMine_GetSecondsPerGem: 24 gems per day is about 0.000278 gems per
    /// second.
    /// </summary>
    public float GemMine_GetNumGemsPerSecond()
    {
        float numGemsPerDay = GemMine_GetNumGemsPerDay();
        float numGemsPerHour = numGemsPerDay / 24f;
        float numGemsPerMin = numGemsPerHour / 60f;
        float numGemsPerSec = numGemsPerMin / 60f;
        return numGemsPerSec;
    }

    /// <summary>
    /// True once more than 24 hours have passed since the stored daily start, measured on the
    /// offset clock.
    /// </summary>
    public bool GemMine_IsOverADay()
    {
        DateTime now = GetDateTimeNow();

        if (now > GemMine_GetDailyStartTime().AddHours(24.0f))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Splits the day into gem slots and returns the end of the last slot whose start is strictly
    /// before now. Example: start at midnight, 24 gems and now at 02:30 give 03:00. Now is clamped
    /// to the day's end, so after a full day the result is the start plus 24 hours. When now equals
    /// the start exactly, the start itself is returned.
    /// </summary>
    public DateTime GemMine_GetNextGemTime()
    {
        DateTime now = GetDateTimeNow();

        // check if we are a day away
        if (now > GemMine_GetDailyStartTime().AddHours(24.0f))
        {
            now = GemMine_GetDailyStartTime().AddHours(24.0f);
        }

        float secondsPerGems = GemMine_GetSecondsPerGem();
        DateTime start = GemMine_GetDailyStartTime();

        DateTime nextTime = GemMine_GetDailyStartTime();
        // Gems per day are truncated to int, so a fractional bonus does not add a slot.
        int numPoss = (int)GemMine_GetNumGemsPerDay();
        for (int i = 0; i < numPoss; i++)
        {
            if (now > start)
            {
                nextTime = start.AddSeconds(secondsPerGems);
            }
            start = start.AddSeconds(secondsPerGems);
        }

        return nextTime;
    }

    /// <summary>
    /// Counts slot starts strictly before now, clamped to the day's end. Example: 24 gems and now
    /// at 02:30 give 3, for the slots starting at 00:00, 01:00 and 02:00. A second after midnight
    /// already counts 1, and after the day ends all slots count.
    /// </summary>
    public int GemMine_GetNumGemsSinceDayStarted()
    {
        DateTime now = GetDateTimeNow();
        // check if we are a day away
        if (now > GemMine_GetDailyStartTime().AddHours(24.0f))
        {
            now = GemMine_GetDailyStartTime().AddHours(24.0f);
        }

        int num = 0;
        float secondsPerGems = GemMine_GetSecondsPerGem();
        DateTime start = GemMine_GetDailyStartTime();
        DateTime nextTime = GemMine_GetDailyStartTime();
        int numPoss = (int)GemMine_GetNumGemsPerDay();
        for (int i = 0; i < numPoss; i++)
        {
            if (now > start)
            {
                num++;
            }
            start = start.AddSeconds(secondsPerGems);
        }
        return num;
    }
    
    public int GemMine_GetBaseDailyGems()
    {
        return GlobalDatabase.GetAsset().bingoGlobalDatabase.BaseDailyGems;
    }

    #endregion

    #region STICKERS

    /// <summary>
    /// Only the first nine sticker counters are checked, matching the nine sticker items read per
    /// group.
    /// </summary>
    public bool HaveAnyStickersBeenCollected()
    {
        for (int i = 0; i < 9; i++)
        {
            if (saveState.stickersCollected[i] > 0)
                return true;
        }

        return false;
    }

    public int GetNumStickersToAddValue()
    {
        int stickersToAdd = 0;
        for (int i = 0; i < 9; i++)
        {
            stickersToAdd += saveState.stickersCollected[i];
        }

        return stickersToAdd;
    }

    /// <summary>
    /// Each of the nine counts is weighted by that item's value in the current week's sticker
    /// group. Example: 3 stickers of a value-5 item add 15. The group index is recomputed on every
    /// iteration.
    /// </summary>
    public int GetNumStickersToAddScore()
    {
        SerializableIntArray collectedStickers = saveState.stickersCollected;
        int scoreToAdd = 0;
        for (int i = 0; i < 9; i++)
        {
            scoreToAdd += GlobalDatabase.GetAsset().stickersDatabase.GetItem(GetStickerGroupIndex(), i).value * collectedStickers[i];
        }

        return scoreToAdd;
    }

    /// <summary>
    /// After the first level-up, repeated calls with zero added value let leftover value cascade
    /// into further level-ups. Each reward rg.items[level - 1] is inserted at the front, so the
    /// newest comes first: reaching level 2 and then 3 yields [items[2], items[1]]. With no
    /// level-up, the list is empty.
    /// </summary>
    public List<RewardItem> AdvanceStickerRewardItems(int scoreToAdd, RewardGroup rg)
    {
        List<RewardItem> previousRewards = new List<RewardItem>();

        bool leveledUp = GameVars.bingo.Stickers_levelAndValue.AddValueWithRewardGroup(scoreToAdd, rg, false);
        if (leveledUp)
        {
            previousRewards.Insert(0, rg.items[GameVars.bingo.Stickers_levelAndValue.level - 1]);

            bool didLevelUp = false;
            do
            {
                didLevelUp = GameVars.bingo.Stickers_levelAndValue.AddValueWithRewardGroup(0, rg, false);
                if (didLevelUp)
                {
                    previousRewards.Insert(0, rg.items[GameVars.bingo.Stickers_levelAndValue.level - 1]);
                }
            }
            while (didLevelUp) ;
        }

        return previousRewards;
    }
    /// <summary>
    /// Clears only the nine counters that the sticker totals above read.
    /// </summary>
    public void ResetCollectedStickers()
    {
        for (int i = 0; i < 9; i++)
        {
            saveState.stickersCollected[i] = 0;
        }
    }

    #endregion

    #region SHOP

    /// <summary>
    /// These accessors index the saved arrays directly with no bounds or category checks.
    /// </summary>
    public bool GetOwnedShopItem(int index)
    {
        return saveState.ownedShopItems[index];
    }

    public bool GetSelectedShopItem(int index)
    {
        return saveState.selectedShopItems[index];
    }

    public void SetOwnedShopItem(int index, bool owned)
    {
        saveState.ownedShopItems[index] = owned;
    }

    public void SetSelectedShopItem(int index, bool selected)
    {
        saveState.selectedShopItems[index] = selected;
    }

    /// <summary>
    /// Selects the given item and deselects every other item in its category, whether owned or not.
    /// For the Dauber category it also switches off usingMyDauber, so the shop dauber takes effect.
    /// </summary>
    public void SetOnlySelectedShopItemInCategory(int index)
    {
        Pop_BuyableDef def = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(index);
        List<Pop_BuyableDef> sameTypes = GlobalDatabase.GetAsset().buyablesDatabase.GetAll(def.category);

        for (int i = 0; i < sameTypes.Count; i++)
        {
            SetSelectedShopItem(sameTypes[i].index, sameTypes[i].index == def.index);
        }

        if (def.category == Pop_BuyableDef.Category.Dauber)
        {
            GameVars.bingo.saveState.usingMyDauber = false;
        }
    }
    #endregion

    #region IAP

    /// <summary>
    /// Defaults to the last row's percent with hasNextLevel false. nextBonusPercent and
    /// nextBonusXpLevel are only written when a row matches and a later row exists. The table must
    /// contain at least one row.
    /// </summary>
    public void GetBonusInfo(
        ref float bonusPercent,
        ref bool hasNextLevel,
        ref float nextBonusPercent,
        ref int nextBonusXpLevel
        )
    {
        int xpLevel = GameVars.bingo.GetXPLevel();

        int infoSize = GlobalDatabase.GetAsset().xpIapBonusInfo.Count;

        // set defaults
        JsonImport_XpIapBonuses lastInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[infoSize - 1];
        bonusPercent = lastInfo.IapBonusPercent;
        hasNextLevel = false;

        for (int i = 0; i < infoSize; i++)
        {
            hasNextLevel = true;
            // The ahead row is the next row, or the same row on the last pass, where hasNextLevel
            // becomes false.
            int indexPlusOne = i + 1;// must be at least 1 or it'll crash for level  < 8 
            if (indexPlusOne >= GlobalDatabase.GetAsset().xpIapBonusInfo.Count)
            {
                hasNextLevel = false;
                indexPlusOne = i;
            }
            JsonImport_XpIapBonuses thisInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[i];
             JsonImport_XpIapBonuses aheadInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[indexPlusOne];

            // A row applies while the XP level is below the next row's MaxLevel minus one.
            // Example: rows with MaxLevel 8 (5%), 20 (10%) and 50 (20%) at XP level 5 give 5%,
            // next 10% at level 20. At level 19 they give 10%, next 20% at 50.
            if (xpLevel < aheadInfo.MaxLevel - 1) // zero based
            {
                bonusPercent = thisInfo.IapBonusPercent;
                if (hasNextLevel)
                {
                    nextBonusPercent = aheadInfo.IapBonusPercent;
                    nextBonusXpLevel = aheadInfo.MaxLevel;
                }
                i = 9999999;
                break;
            }
        }
    }
    #endregion
    #region LUCKY_CARD
    /// <summary>
    /// A seed of 0 means no lucky card; InitForGame stores 0.
    /// </summary>
    public bool HasLuckyCardBeenSet()
    {
        if (saveState.savedLuckyCardSeed == 0)
        {
            return false;
        }
        return true;
    }

    #endregion

    #region GEMS

    /// <summary>
    /// Applies the XP-based IAP bonus percent and rounds to the nearest int. Example: 33 with a 15%
    /// bonus is 37.95, which becomes 38.
    /// </summary>
    public int GetGemOrCashBonusAmount(int origAmt)
    {
        bool hasNextLevel = false;
        float bonusPercent = 0;
        float nextBonusPercent = 0;
        int nextBonusXpLevel = 0;
        GameVars.bingo.GetBonusInfo(ref bonusPercent, ref hasNextLevel, ref nextBonusPercent, ref nextBonusXpLevel);

        int newAmt = Mathf.RoundToInt(origAmt + origAmt * (bonusPercent * 0.01f));
        return newAmt;
    }

    public void ClearGems()
    {
        saveState.gems = 0;
    }

    /// <summary>
    /// The three gem changers differ only in the stat they record: spent, won or bought. None
    /// checks the balance.
    /// </summary>
    public void SpendGems(int amt)
    {
        saveState.gems = saveState.gems - amt;

        AddStat(GlobalStat.GemsSpent, amt);
    }

    public void AddGems(int amt)
    {
        saveState.gems = saveState.gems + amt;

        AddStat(GlobalStat.GemsWon, amt);
    }

    public void BuyGems(int amt)
    {
        saveState.gems = saveState.gems + amt;

        AddStat(GlobalStat.GemsBought, amt);
    }
    public int GetGems()
    {
        return saveState.gems;
    }
    #endregion

    #region POWERUPS

    /// <summary>
    /// Each of these properties lazily creates an empty LevelAndValue, so callers never see null
    /// even on an older save that lacks the field.
    /// </summary>
    public LevelAndValue Stickers_levelAndValue
    {
        get
        {
            if (saveState.stickers_levelAndValue == null)
            {
                saveState.stickers_levelAndValue = new LevelAndValue();
            }
            return saveState.stickers_levelAndValue;
        }
    }

    /// <summary>
    /// Lazily created the same way as Stickers_levelAndValue.
    /// </summary>
    public LevelAndValue SlotMachine_levelAndValue
    {
        get
        {
            if (saveState.slotMachine_levelAndValue == null)
            {
                saveState.slotMachine_levelAndValue = new LevelAndValue();
            }
            return saveState.slotMachine_levelAndValue;
        }
    }

    /// <summary>
    /// Lazily created the same way as Stickers_levelAndValue.
    /// </summary>
    public LevelAndValue MegaBingo_levelAndValue
    {
        get
        {
            if (saveState.megaBingo_levelAndValue == null)
            {
                saveState.megaBingo_levelAndValue = new LevelAndValue();
            }
            return saveState.megaBingo_levelAndValue;
        }
    }


    /// <summary>
    /// Lazily created the same way as Stickers_levelAndValue.
    /// </summary>
    public LevelAndValue Treasure_levelAndValue
    {
        get
        {
            if (saveState.treasure_levelAndValue == null)
            {
                saveState.treasure_levelAndValue = new LevelAndValue();
            }
            return saveState.treasure_levelAndValue;
        }
    }

    /// <summary>
    /// Lazily created the same way as Stickers_levelAndValue.
    /// </summary>
    public LevelAndValue Stars_levelAndValue
    {
        get
        {
            if (saveState.stars_levelAndValue == null)
            {
                saveState.stars_levelAndValue = new LevelAndValue();
            }
            return saveState.stars_levelAndValue;
        }
    }


    #endregion

    #region XP
    /// <summary>
    /// Temporarily swaps in fromXp and calls GetXPLevel, then restores both xp and
    /// highestXpLevelReached. Without the restore, the side effect of GetXPLevel could raise the
    /// saved highest level from a hypothetical XP value.
    /// </summary>
    public int GetXPLevel(int fromXp)
    {
        int currentXp = saveState.xp;
        int currentHighestXpLevel = saveState.highestXpLevelReached;
        saveState.xp = fromXp;
        int xpLevel = GetXPLevel();
        saveState.xp = currentXp;
        saveState.highestXpLevelReached = currentHighestXpLevel;
        return xpLevel;
    }

    /// <summary>
    /// Scans every row and keeps the XpLevel of the last row, in list order, whose Xp threshold is
    /// at or below the current xp. Example: rows (0, 1), (100, 2) and (250, 3) with 180 xp give
    /// level 2; below every threshold gives 0. The returned level can be lower than
    /// highestXpLevelReached, which only ever rises.
    /// </summary>
    public int GetXPLevel()
    {
        int currentLevel = 0;
        GlobalDatabase gdb = GlobalDatabase.GetAsset();
        for (int i = 0; i < gdb.xpIapLevelUpInfo.Count; i++)
        {
            JsonImport_XpIapLevels info = gdb.xpIapLevelUpInfo[i];

            if (saveState.xp >= info.Xp)
            {
                currentLevel = info.XpLevel;
            }
        }

        if (currentLevel > saveState.highestXpLevelReached) // you can never go back "down a level" 
        {
            saveState.highestXpLevelReached = currentLevel;
        }

        return currentLevel;
    }

    /// <summary>
    /// Returns the Xp of the row matching the level exactly. A level absent from the table falls
    /// back to the last row's Xp.
    /// </summary>
    public int GetXpForXpLevel(int xpLevel)
    {
        
        GlobalDatabase gdb = GlobalDatabase.GetAsset();
        for (int i = 0; i < gdb.xpIapLevelUpInfo.Count; i++)
        {
            JsonImport_XpIapLevels info = gdb.xpIapLevelUpInfo[i];

            if (xpLevel == info.XpLevel)
            {
                return info.Xp;
            }
            
        }

        return gdb.xpIapLevelUpInfo[ gdb.xpIapLevelUpInfo.Count-1].Xp;
    }

    public int GetNextXPLevel()
    {
        return GetXPLevel() + 1;
    }

    /// <summary>
    /// At the top level, GetXpForXpLevel(currentLevel + 1) falls back to the last row's Xp, so the
    /// end of the range is that row's threshold.
    /// </summary>
    public float GetNormalizedDistanceToNextXPLevel()
    {
        int currentLevel = GetXPLevel();

        float startXp = GetXpForXpLevel(currentLevel);
        float endXp = GetXpForXpLevel(currentLevel + 1);

        float norm = TNUtils.ScaleTo(0, 1f, startXp, endXp, saveState.xp);
        return norm;
    }

    #endregion
    #region POWERUPS


    /// <summary>
    /// Builds a weighted pool: every scarcity entry whose type equals valueIndex adds its
    /// powerupType as many times as that column's count, using the VIP counts while VIP is active.
    /// Example: counts 3 and 1 make a pool of four entries. The result is the pool element at a
    /// random index from TNRandom.
    /// </summary>
    public int GetDrawPowerupType(int valueIndex, int column)
    {
        List<int> p = new List<int>();

        PowerupDatabase powDB = GlobalDatabase.GetAsset().powerupDatabase;
        foreach (ScarcityData data in powDB.scarcityData)
        {
            if (data.type == valueIndex)
            {
                // valueIndex is the type of powerup ()...s
                int amt2 = data.columnValues[column];

                if(GameVars.bingo.IsVIPActive())
                {
                    amt2 = data.columnValues_VIP[column];
                }

                for (int i = 0; i < amt2; i++)
                {
                    p.Add((int)data.powerupType);
                }
            }
        }

            int rand = TNRandom.RandBetweenInt(0, p.Count - 1);
            int endVal = p[rand];
            return endVal;
 
    }

    

    /// <summary>
    /// Draws one powerup for each of columns 0, 1 and 2, passing levelIndex as the scarcity type
    /// that GetDrawPowerupType matches.
    /// </summary>
    public PowerupDraw GetPowerupDraw(int levelIndex)
    {
        PowerupDraw pd = new PowerupDraw();
        pd.powerupIndices.Add(GetDrawPowerupType(levelIndex, 0));
        pd.powerupIndices.Add(GetDrawPowerupType(levelIndex, 1));
        pd.powerupIndices.Add(GetDrawPowerupType(levelIndex, 2));
        return pd;
    }

    /// <summary>
    /// Reads this instance's fields, whereas GetLevelInfo reads them through GameVars.bingo.
    /// </summary>
    LevelInfo GetCurrentLevelInfo()
    {
        if (isPlayingMegaBingo)
        {
            return GlobalDatabase.GetAsset().levelInfo_MegaBingo[saveState.zoneIndex_megaBingo];
        }
        else
        {
            return GlobalDatabase.GetAsset().levelInfo[saveState.zoneIndex];
        }        
    }

    /// <summary>
    /// The two powerupDraw buttons costs
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public int GetPowerupDrawCost(int index)
    {
        // Index 0 uses the standard cost and any other index the premium cost. The product is
        // truncated toward zero by the int cast: a cost of 50 with multiplier 1.55 gives 77.
        LevelInfo levelInfo = GetCurrentLevelInfo();

        if (index == 0)
        {
            return (int) (GlobalDatabase.GetAsset().powerupDatabase.costStandard * levelInfo.PowerupCostMultiplier);
        }
        else
        {
            return (int)(GlobalDatabase.GetAsset().powerupDatabase.costPremium * levelInfo.PowerupCostMultiplier);
        }
    }
    #endregion

    #region INIT_LEVEL
    public void InitForLevel()
    {

    }
    #endregion

    #region INIT
    /// <summary>
    /// Arrays are recreated first, because the default shop items below write into the new ones.
    /// levelNumPuzzlePieces is not replaced, so its length is kept and only its entries are reset.
    /// </summary>
    public void InitForGame()
    {
        feedQueue = new List<NewsFeedItem>();
        currentNewsfeedItem = 0;


        saveState.treasure.InitForGame();

        saveState.currentSpecialOffer = new SingleSpecialOffer();
        saveState.hasGivenStartupSpecialOffer = false;

        saveState.eggRandomSeed = 0;
        saveState.numEggsCollected = 0;
        saveState.eggBoxIndices = new SerializableIntArray();
        saveState.eggsOpened = new SerializableBoolArray();

        saveState.ownedShopItems = new SerializableBoolArray();
        saveState.selectedShopItems = new SerializableBoolArray();

        saveState.levelNewPiecesToReveal = new SerializableIntArray();
        saveState.stickersCollected = new SerializableIntArray();
        saveState.dailyTaskLevels = new SerializableIntArray();
        saveState.weeklyTaskLevels = new SerializableIntArray();

        saveState.dailyTaskLevelsTotals = new SerializableIntArray();
        saveState.weeklyTaskLevelsTotals = new SerializableIntArray();
        saveState.statsLevels = new SerializableIntArray();

        for (int i = 0; i < saveState.levelNumPuzzlePieces.Length; i++)
        {
            saveState.levelNumPuzzlePieces[i] = LevelAndValue.Zero();
        }

        for (int i = 0; i < autoPlayer_xpLevelUpTimes.Length; i++)
        {
            autoPlayer_xpLevelUpTimes[i] = 0;
        }


        // set up defaults
        int fruitSalad = 0;
        // Shop items 0, 30 and 36 start owned and selected.
        saveState.ownedShopItems[fruitSalad] = true;
        saveState.selectedShopItems[fruitSalad] = true;
        int racing = 30;
        saveState.ownedShopItems[racing] = true;
        saveState.selectedShopItems[racing] = true;
        int sailing = 36;
        saveState.ownedShopItems[sailing] = true;
        saveState.selectedShopItems[sailing] = true;

        // Every level is locked and then level 0 is unlocked, so a new game always begins with
        // exactly the first level open.
        for (int i = 0; i < saveState.levelsLocked.Length; i++)
        {
            saveState.levelsLocked[i] = true;
        }
        saveState.levelsLocked[0] = false;

        saveState.totalScore = 0;
        saveState.hasShownIngameHelp = false;
        saveState.hasShownLevelSelectHelp = false;
        saveState.zoneIndex = 0;
        saveState.zoneIndex_megaBingo = 0;
        saveState.numCardsIndex = 0;
        saveState.gems = initialGems;
        saveState.xp = 0;

        saveState.megaBingo_levelAndValue = new LevelAndValue();
        saveState.slotMachine_levelAndValue = new LevelAndValue();
        saveState.stickers_levelAndValue = new LevelAndValue();
        saveState.stars_levelAndValue = new LevelAndValue();
        saveState.treasure_levelAndValue = new LevelAndValue();

        callerIndex = 0;
        saveState.bonusDailyGems = 0;

        // The starter bet, which GetPerCardCost prices at MaxBets minus four increments.
        betLevel = 0; // level select bet amt
        saveState.wheelOfFortuneBetLevel = 0; // wheel of fortune bet amt index = 0;
        saveState.slotMachineBetLevel = 0;

        saveState.highestXpLevelReached = 0;

        lastLevelSelectScrollPosition = 0;
        // With this flag false, the next GetFirstRunTime call replaces the firstRunTime set below
        // with the current time and rebuilds the daily and weekly task start times from it.
        saveState.firstRunTimeHasBeenSet = false;

        saveState.numNewPicturesInGallery = 0;

        saveState.numDailyGemsCollected = 0;
        // Runs after zeroing the collected count and restarts the gem-mine day at today's
        // midnight.
        GemMine_SetBaseToToday();

        saveState.firstRunTime.Set(GetDateTimeNow());
        autoPlayer_levelTimePlayed = 0;
        // -1 never equals a value from GetStickerGroupIndex, which lies between 0 and the group
        // count minus one.
        saveState.previousStickerGroupIndex = -1;


        // Both VIP sources are cleared, so IsVIPActive returns false after a reset.
        saveState.patsyFlag = false;
        saveState.vipMemberLevel = 0; 
        Debug.Log("resetting VIP from InitForGame");

        saveState.firstTime = true;
        saveState.cash = GameVars.initialCash;
        saveState.controlLayoutIndex = 0;
        saveState.controlTiltSensitivity = 0.5f;
        saveState.sfxVolume = 1.0f;
        saveState.musicVolume = 1.0f;
        saveState.voVolume = 1.0f;
        saveState.adCounter = 0;
        saveState.numRateAppStarts = 0;
        saveState.beenRated = false;
        // Call speed starts at index 1 rather than 0.
        saveState.currentCallSpeedIndex = 1;

        saveState.usingMyDauber = false; // this is the one you're using.
        saveState.usingMyDauberIndex = 0; // this saves it off
        saveState.dailyBingoNumberLastDay = 0;

        saveState.useFourCardsOnScreen = false;

        saveState.savedLuckyCardSeed = 0;
        saveState.numHorseshoesCollected = 0;

        saveState.numMegaTokensCollected = 0;

        saveState.seenNewFeaturePopups = new SerializableBoolArray();

        // init language
        const Localization_Language defaultLanguage = Localization_Language.English;
        // The system language chooses French, German, Russian or Spanish; any other language keeps
        // English.
        SystemLanguage lang = Application.systemLanguage;
        Debug.Log("current language "+ lang);
        saveState.currentLanguage = defaultLanguage;


        if (lang == SystemLanguage.French) saveState.currentLanguage = Localization_Language.French;
        if (lang == SystemLanguage.German) saveState.currentLanguage = Localization_Language.German;
        if (lang == SystemLanguage.Russian) saveState.currentLanguage = Localization_Language.Russian;
        if (lang == SystemLanguage.Spanish) saveState.currentLanguage = Localization_Language.Spanish;
    }

    #region WEEKLY_BONUSES

    // TASKS
    public void ResetDailyBonuses()
    {
        // Zeroes the daily counters and totals, then moves the start forward by one day from the
        // stored start, not to today. After a three-day gap, one call leaves the start two days
        // behind the current date.
        for (int i = 0; i < saveState.dailyTaskLevels.Length; i++)
        {
            saveState.dailyTaskLevels[i] = 0;
        }

        for (int i = 0; i < saveState.dailyTaskLevelsTotals.Length; i++)
        {
            saveState.dailyTaskLevelsTotals[i] = 0;
        }

        DateTime startTime = GetDailyTaskStartTime();
        startTime = startTime.AddDays(1.0f);
        saveState.dailyTaskStartTime = (SerializableDateTime)startTime;
    }

    /// <summary>
    /// Same as ResetDailyBonuses but for the weekly arrays, stepping the stored start forward seven
    /// days.
    /// </summary>
    public void ResetWeeklyBonuses()
    {
        for (int i = 0; i < saveState.weeklyTaskLevels.Length; i++)
        {
            saveState.weeklyTaskLevels[i] = 0;
        }

        for (int i = 0; i < saveState.weeklyTaskLevelsTotals.Length; i++)
        {
            saveState.weeklyTaskLevelsTotals[i] = 0;
        }

        DateTime startTime = GetWeeklyTaskStartTime();
        startTime = startTime.AddDays(7.0f);
        saveState.weeklyTaskStartTime = (SerializableDateTime)startTime;
    }

    /// <summary>
    /// Both elapsed-time methods go through the task start getters, which fill missing start times
    /// first.
    /// </summary>
    public TimeSpan GetTimeSinceWeeklyTask()
    {
        TimeSpan removed = GameVars.bingo.GetDateTimeNow() - GetWeeklyTaskStartTime();
        return removed;
    }

    public TimeSpan GetTimeSinceDailyTask()
    {
        TimeSpan removed = GameVars.bingo.GetDateTimeNow() - GetDailyTaskStartTime();
        return removed;
    }

    /// <summary>
    /// Negative once the day has passed and ResetDailyBonuses has not yet advanced the start.
    /// </summary>
    public  TimeSpan GetTimeUntilDailyTaskFinishes()
    {
        DateTime nextDayTime = GetDailyTaskStartTime();
        nextDayTime = nextDayTime.AddDays(1.0f);

        TimeSpan removed = nextDayTime - GetDateTimeNow();
        return removed;
    }

    /// <summary>
    /// Seven days after the stored weekly start, minus now; negative once that week has passed
    /// without a reset.
    /// </summary>
    public  TimeSpan GetTimeUntilWeeklyTaskFinishes()
    {
        DateTime nextDayTime = GetWeeklyTaskStartTime();
        nextDayTime = nextDayTime.AddDays(7.0f);

        TimeSpan removed = nextDayTime - GetDateTimeNow();
        return removed;
    }
    #endregion

    #region TIMES

    /// <summary>
    /// Offsets are added to local time in order, so a day offset of 2 with an hour offset of -3
    /// moves the clock 1 day and 21 hours ahead.
    /// </summary>
    public DateTime GetDateTimeNow()
    {
        DateTime time = DateTime.Now;

        time = time.AddDays(dateTimeDayOffset);
        time = time.AddHours(dateTimeHourOffset);
        time = time.AddMinutes(dateTimeMinuteOffset);
        time = time.AddSeconds(dateTimeSecondOffset);

        return time;
    }

    /// <summary>
    /// Applies the same offsets as GetDateTimeNow, to UTC.
    /// </summary>
    public DateTime GetUTCDateTimeNow()
    {
        DateTime time = DateTime.UtcNow;

        time = time.AddDays(dateTimeDayOffset);
        time = time.AddHours(dateTimeHourOffset);
        time = time.AddMinutes(dateTimeMinuteOffset);
        time = time.AddSeconds(dateTimeSecondOffset);

        return time;
    }

    /// <summary>
    /// GetFirstRunTime is called for its side effect of filling unset daily and weekly start times
    /// before they are read.
    /// </summary>
    public DateTime GetDailyTaskStartTime()
    {
        GetFirstRunTime();
        return (DateTime)saveState.dailyTaskStartTime;
    }

    public DateTime GetWeeklyTaskStartTime()
    {
        GetFirstRunTime();
        return (DateTime)saveState.weeklyTaskStartTime;
    }

    public TimeSpan GetTimeSinceFirstRun()
    {
        DateTime time = GetFirstRunTime();
        TimeSpan span = GameVars.bingo.GetDateTimeNow() - time;
        return span;
    }

    /// <summary>
    /// An unset flag or a year before the threshold resets the first run to now, with daily and
    /// weekly starts at midnight of that day. Either start is also repaired on its own, from the
    /// first run date, if it alone is unset.
    /// </summary>
    public DateTime GetFirstRunTime()
    {
        if (!saveState.firstRunTimeHasBeenSet || saveState.firstRunTime.Get().Year < 2015)
        {
            saveState.firstRunTime = (SerializableDateTime)GameVars.bingo.GetDateTimeNow();
            saveState.firstRunTimeHasBeenSet = true;
            saveState.dailyTaskStartTime = (SerializableDateTime)new DateTime(saveState.firstRunTime.Get().Year, saveState.firstRunTime.Get().Month, saveState.firstRunTime.Get().Day);
            saveState.weeklyTaskStartTime = (SerializableDateTime)new DateTime(saveState.firstRunTime.Get().Year, saveState.firstRunTime.Get().Month, saveState.firstRunTime.Get().Day);
        }

        if (saveState.dailyTaskStartTime.Get().Year < 2015)
        {
            saveState.dailyTaskStartTime = (SerializableDateTime)new DateTime(saveState.firstRunTime.Get().Year, saveState.firstRunTime.Get().Month, saveState.firstRunTime.Get().Day);
        }

        if (saveState.weeklyTaskStartTime.Get().Year < 2015)
        {
            saveState.weeklyTaskStartTime = (SerializableDateTime)new DateTime(saveState.firstRunTime.Get().Year, saveState.firstRunTime.Get().Month, saveState.firstRunTime.Get().Day);
        }

        return saveState.firstRunTime.Get();
    }

    /// <summary>
    /// Counts whole UTC days since DateTime's minimum UTC value, truncated by the cast. It includes
    /// the debug offsets, and IsDailyBingoNumberAvailable compares against it.
    /// </summary>
    public int GetUTCDayIndex()
    {
        DateTime UTCBase = new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Utc);
        DateTime now = GetUTCDateTimeNow();
        TimeSpan span = now - UTCBase;
        return (int)span.TotalDays;
    }
    #endregion

    #endregion
    #region LOAD_SAVE

    /// <summary>
    /// Creates the save folder if needed, then overwrites any existing file with the full saveState
    /// JSON.
    /// </summary>
    public void SaveLocal()
    {
        Debug.Log("Gamevars Bingo SaveLocal");
        string jsonString = saveState.ToJson();

        string saveFilePath = SaveData.GetSaveFilePathName();
        string saveFullFileName = SaveData.GetSaveFullName(chunkName, saveFileVersion);

        if (!System.IO.Directory.Exists(saveFilePath))
        {
            System.IO.Directory.CreateDirectory(saveFilePath);
            Debug.Log("CREATING FOLDER AT " + saveFilePath);
        }

        File.WriteAllText(saveFullFileName, jsonString);
    }

    /// <summary>
    /// Sends the same JSON that SaveLocal writes, through FirebaseHelper.
    /// </summary>
    public void CloudSave()
    {
        Debug.LogError("Gamevars Bingo CloudSave");
        string jsonString = saveState.ToJson();
        FirebaseHelper.SaveSaveGameJson(jsonString);
    }

    /// <summary>
    /// A missing or empty file returns without touching saveState, which keeps whatever it held
    /// before the call.
    /// </summary>
    public void LoadLocal()
    {
        string filePath = SaveData.GetSaveFilePathName();
        string fullFileName = SaveData.GetLoadFullName(chunkName, loadFileVersion);

        if (!File.Exists(fullFileName))
        {
            Debug.Log("Load file doesnt exist " + fullFileName);
            return;
        }

        string jsonString = File.ReadAllText(fullFileName);
        if (jsonString != string.Empty)
        {
            saveState.FromJson(jsonString);
        }
    }

    /// <summary>
    /// The overlay shown here is hidden by every path of both callbacks.
    /// </summary>
    public void LoadCloud()
    {
        LoadingSaveGameOverlay.Show(true);

        FirebaseHelper.LoadSaveGameJson(GetCloudLoadJsonResult, GetCloudLoadJsonFail);
    }

    void GetCloudLoadJsonFail(string json)
    {
        Debug.LogError("GetCloudLoadJsonFail ERROR ");
        LoadingSaveGameOverlay.Show(false);
    }

    /// <summary>
    /// Null or empty JSON is rejected and the current state is kept. On success the cloud state
    /// replaces saveState, the user ID is stored in it, and LocalSaveAll writes it locally before
    /// the overlay closes.
    /// </summary>
    void GetCloudLoadJsonResult(string json)
    {
        if (json == null)
        {
            Debug.LogError("GetCloudLoadJsonResult ERROR - json = null");
            LoadingSaveGameOverlay.Show(false);
            return;
        }

        if (json == string.Empty)
        {
            Debug.LogError("GetCloudLoadJsonResult ERROR - json = empty stringg");
            LoadingSaveGameOverlay.Show(false);
            return;
        }

        Debug.Log("GetCloudLoadJsonResult json OK");

        saveState.FromJson(json);

        FirebaseHelper.SetUserIDToSaveGameState();

        SaveData.LocalSaveAll();

        LoadingSaveGameOverlay.Show(false);
    }


    #endregion
}
#endregion
