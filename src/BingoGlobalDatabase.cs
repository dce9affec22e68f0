/*
 * Holds the serialized bingo tuning values, board sprites, sounds, ranks and feedback words, with
 * lookups over them. Rank lookups walk rankCashList from the last entry down and pair each
 * threshold with the rankList entry at the same index. RankHelp warns in the inspector when the
 * two arrays differ in length. The word getters pick a random entry and translate it through
 * LocalizationDatabase into the current language.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

[Serializable]
public class BingoGlobalDatabase
{
    [SerializeField, Group("GameplaySettings")]
    public int SpinAppearsAtXpLevel;

    [SerializeField, Group("GameplaySettings")]
    public int UndergroundFreeCoins;

    [SerializeField, Group("GameplaySettings")]
    public int UndergroundFreeGems;

    [SerializeField, Group("GameplaySettings")]
    public int BallsPerPowerup;

    [SerializeField, Group("GameplaySettings")]
    public int BallsPerGame;

    [SerializeField, Group("GameplaySettings")]
    public int LevelEndTimer;

    [SerializeField, Group("GameplaySettings")]
    public int RoundsBetweenAds;

    [SerializeField, Group("GameplaySettings")]
    public int NumStickersPerCard;

    [SerializeField, Group("GameplaySettings")]
    public int BaseDailyGems;

    [SerializeField, Group("GameplaySettings")]
    public int NumInitialCoins;

    [SerializeField, Group("GameplaySettings")]
    public int NumInitialXps;

    [SerializeField, Group("GameplaySettings")]
    public float TimeForNextBall;

    [SerializeField, Group("GameplaySettings")]
    public float PowerupCostMultiplierMegaBingo;

    [SerializeField, Group("WheelOfFortune")]
    public List<JsonImport_WheelOfFortuneValueItem> wheelOfFortuneValues;

    [SerializeField, Group("Board")]
    public Color[] rainbowColors;

    [SerializeField, Group("Board")]
    public Sprite ballBonusSprite;

    [SerializeField, Group("Board")]
    public Sprite[] ballTextSprites;

    [SerializeField, Group("Board")]
    public Sprite[] ballBackgroundSprites;

    [SerializeField, Group("Board")]
    public Sprite ballPlainBackgroundSprite;

    [SerializeField, Group("Board")]
    public Sprite ballBackgroundBonusSprite;

    [SerializeField, Group("Board")]
    public Sprite[] ballBackgroundPowerupSprites;

    [SerializeField, Group("Board")]
    public Sprite ballBackgroundDefaultSprite;

    [SerializeField, Group("Board")]
    public Sprite[] cardBackgroundSprites;

    /// <summary>
    /// The Collection attribute fixes this array at 10 entries in the inspector.
    /// </summary>
    [SerializeField, Group("Board"), Collection(10)]
    public Color[] numberBallBackTints;

    [SerializeField, Group("MegaBingo")]
    public Texture[] patternTextures;

    [SerializeField, Group("MegaBingo")]
    public Sprite[] gradientSprites;

    // SFX

    [SerializeField, Group("SFX")]
    public CallerSFX[] callersSFX;

    // Ranks

    [SerializeField, Help(nameof(RankHelp))]
    public string[] rankList;
    [SerializeField]
    public int[] rankCashList;

    // Reward UI

    [SerializeField]
    public Sprite[] rewardSpritesUI;

    // Words

    [SerializeField, Group("Words")]
    public string[] goodWords;

    [SerializeField, Group("Words")]
    public string[] badWords;

    /// <summary>
    /// The enum's integer value is the array index, so rewardSpritesUI must follow RewardType's
    /// order.
    /// </summary>
    public Sprite GetRewardUISprite(RewardType rt)
    {
        int index = (int)rt;
        return rewardSpritesUI[index];
    }

    public CallerSFX GetCallerSFX(int voiceIndex)
    {
        return callersSFX[voiceIndex];
    }

    /// <summary>
    /// Any index outside the array falls back to the first sprite instead of throwing.
    /// </summary>
    public Sprite GetBallTextSprite(int index)
    {
        if (index < 0 || index >= ballTextSprites.Length)
        {
            return ballTextSprites[0];
        }
        return ballTextSprites[index];
    }

    /// <summary>
    /// Referenced through the Help attribute on rankList. Returning null shows nothing, and a
    /// length mismatch shows the warning.
    /// </summary>
    HelpItem RankHelp()
    {
        if (rankList.Length == rankCashList.Length)
        {
            return null;
        }

        HelpItem item = new HelpItem(HelpType.Warning, "Rank List and Rank Cash List need to be the same size");

        return item;
    }

    /// <summary>
    /// Picks an index from 0 to Length - 1 through TNRandom and translates that word; an empty
    /// goodWords array leaves no valid index.
    /// </summary>
    public string GetGoodWord()
    {
        LocalizationDatabase localizationDatabase = LocalizationDatabase.GetAsset();

        string goodWord;
        goodWord = goodWords[TNRandom.RandBetweenInt(0, goodWords.Length - 1)];

        string translated = localizationDatabase.TranslateString(goodWord, GameVars.GetCurrentLanguage());
        return translated;
    }

    public string GetBadWord()
    {
        LocalizationDatabase localizationDatabase = LocalizationDatabase.GetAsset();

        string badWord;
        badWord = badWords[TNRandom.RandBetweenInt(0, badWords.Length - 1)];

        string translated = localizationDatabase.TranslateString(badWord, GameVars.GetCurrentLanguage());
        return translated;
    }

    /// <summary>
    /// Gets the current rank based on a number value
    /// </summary>
    /// <param name="amount">the amount in question</param>
    public IntAndString GetCurrentRank(int amount)
    {
        // The test is a strict greater-than. With thresholds {0, 100, 500}, 250 gives index 1
        // (100), 100 gives index 0, and 0 matches nothing and returns (0, "undefined").
        for (int i = rankList.Length - 1; i >= 0; i--)
        {
            if (amount > rankCashList[i])
            {
                return new IntAndString(rankCashList[i], rankList[i]);
            }
        }

        //else must be at 1st
        return new IntAndString(0, "undefined");
    }

    /// <summary>
    /// Gets the next rank above the current rank
    /// </summary>
    /// <param name="amount"> the amount in question</param>
    /// <returns>a value of -1 if at the highest rank, else the next rank</returns>
    public IntAndString GetNextRank(int amount)
    {
        // Same scan as GetCurrentRank, returning the entry one above the match. With thresholds
        // {0, 100, 500}, 250 returns 500 and 600 returns -1. An amount matching nothing returns
        // the first rank.
        for (int i = rankList.Length - 1; i >= 0; i--)
        {
            if (amount > rankCashList[i])
            {
                if(i == rankCashList.Length - 1)
                {
                    return new IntAndString(-1, "undefined");
                }

                return new IntAndString(rankCashList[i + 1], rankList[i + 1]);
            }
        }

        //else the 1st rank is next
        return new IntAndString(rankCashList[0], rankList[0]);
    }
}
