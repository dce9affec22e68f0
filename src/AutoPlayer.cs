/*
 * Runs the game without a player. When a screen reports that it has loaded, Update picks a
 * coroutine by the screen's type, and that coroutine waits, presses the screen's buttons and
 * usually pops back. The static screenBase and state fields carry this hand-off from
 * ScreenHasLoaded to Update, so each screen load starts its routine once. Start records the time
 * that Stop and ShowStats measure from, and ShowStats prints global stats and XP level-up times
 * scaled by the autoplay time scale. On the level select and pre-level screens, counters make
 * every third visit try side screens such as stickers, treasure, mine or the picture revealer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoPlayer : AutoPlayerBase
{
    /// <summary>
    /// Last screen reported by ScreenHasLoaded; Update does nothing while it is null.
    /// </summary>
    private static UI_Screen_Base screenBase;
    /// <summary>
    /// 1 means screenBase is new and its routine has not started yet; Update sets it back to 0 when
    /// it starts one.
    /// </summary>
    private static int state;

    /// <summary>
    /// Level select visits since side tasks were last tried, compared with subTaskMax.
    /// </summary>
    public int subTaskCount;
    /// <summary>
    /// Same kind of counter for the pre-level screen, compared with subTaskMax1.
    /// </summary>
    public int subTaskCount1;

    public int subTaskMax;
    public int subTaskMax1;

    /// <summary>
    /// Set by Start. Until Start runs it holds DateTime's default value, so Stop and ShowStats
    /// would measure from that.
    /// </summary>
    private static DateTime startTime;

    public AutoPlayer()
    {
    }

    private void Awake()
    {
        // Keeps a single instance: a later copy destroys its own GameObject, and the first one
        // survives scene loads.
        if (FindObjectsOfType<AutoPlayer>().Length > 1)
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
        else
        {
            // Static fields outlive instances, so the first instance clears any screen left over
            // from before.
            AutoPlayer.screenBase = null;
            AutoPlayer.state = 0;
            UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
            // Awake runs after serialized values are loaded, so these limits of 3 replace any
            // value set in the inspector.
            this.subTaskCount = 0;
            this.subTaskMax = 3;
            this.subTaskCount1 = 0;
            this.subTaskMax1 = 3;
        }
    }

    public static string ShowStats()
    {
        // The i-th enum name is printed beside statsLevels[i], so statsLevels needs at least as
        // many entries as GlobalStat has names.
        string[] names = Enum.GetNames(typeof(GlobalStat));
        string str = string.Empty;
        Debug.Log("GLOBAL STATS");
        for (int i = 0; i < names.Length; i++)
        {
            str = string.Concat(new object[] { str, names[i], "\t", GameVars.bingo.saveState.statsLevels[i] });
            str = string.Concat(str, "\n");
        }

        DateTime now = GameVars.bingo.GetDateTimeNow();
        TimeSpan timeSpan = now - AutoPlayer.startTime;
        // The loop adds the unscaled span once for each pass while j is below the time scale minus
        // one. A scale of 3 makes two passes and reports 3 times the real span; a scale of 2.5
        // also makes two passes, so it rounds up to 3 times.
        TimeSpan unscaledSpan = timeSpan;
        for (int j = 0; j < GameVars.GetTimeScale_Autoplay() - 1f; j++)
        {
            timeSpan = timeSpan.Add(unscaledSpan);
        }

        str = string.Concat(str, "Time Active\t", timeSpan.ToString());
        str = string.Concat(str, "\n");
        str = string.Concat(str, "Level Time Played\t", TNUtils.FloatToTimeString(GameVars.bingo.autoPlayer_levelTimePlayed, TNUtils.TimeStringFormat.HoursMinutesSeconds));
        str = string.Concat(str, "\n");

        // An empty array is replaced by one zero entry per XP level, and the loop below skips zero
        // entries.
        if (GameVars.bingo.autoPlayer_xpLevelUpTimes.IsNullOrEmpty())
        {
            GameVars.bingo.autoPlayer_xpLevelUpTimes = new long[GlobalDatabase.GetAsset().xpDatabase.xpLevels.Count]; //Setting to correct length if it's empty
        }

        for (int j = 0; j < GameVars.bingo.autoPlayer_xpLevelUpTimes.Length; j++)
        {
            long timeBinary = GameVars.bingo.autoPlayer_xpLevelUpTimes[j];

            // Zero means no level-up time was recorded for that level. Other entries hold DateTime
            // binary values, which are turned back into times and scaled the same way as the
            // active time.
            if (timeBinary != 0)
            {
                DateTime xpLevelUpTime = DateTime.FromBinary(timeBinary);
                TimeSpan xpSpan = xpLevelUpTime - AutoPlayer.startTime;
                TimeSpan unscaledXpSpan = xpSpan;
                for (int k = 0; k < GameVars.GetTimeScale_Autoplay() - 1f; k++)
                {
                    xpSpan = xpSpan.Add(unscaledXpSpan);
                }

                str = string.Concat(new string[] { str, "XP Level up ", j.ToString(), "\t", xpSpan.ToString() });
                str = string.Concat(str, "\n");
            }
        }

        Debug.Log(str);
        return str;
    }

    public static void ScreenHasLoaded(UI_Screen_Base _screenBase)
    {
        // While autoplay is inactive the screen is not even stored, so turning autoplay on does
        // nothing until the next screen loads.
        if (!AutoPlayerBase.isActive)
        {
            return;
        }
        AutoPlayer.screenBase = _screenBase;
        AutoPlayer.state = 1;
    }

    public static void Start()
    {
        AutoPlayer.startTime = GameVars.bingo.GetDateTimeNow();
        Debug.Log(string.Concat("Autoplayer started at ", AutoPlayer.startTime.ToString()));
    }

    public static void StopActivity()
    {
        // The method is static, so it looks up the live instance; if there is none, nothing is
        // stopped.
        AutoPlayer autoPlayer = FindObjectOfType<AutoPlayer>();
        if (autoPlayer != null)
        {
            autoPlayer.StopAllCoroutines();
        }
    }

    public static void Stop()
    {
        // Screen routines are stopped first. The logged run time is real elapsed time, with no
        // time-scale multiplication.
        AutoPlayer.StopActivity();

        DateTime now = GameVars.bingo.GetDateTimeNow();
        TimeSpan ranFor = now - AutoPlayer.startTime;
        Debug.Log("Autoplayer Stopped");
        Debug.Log(string.Concat("Autoplayer ran for ", ranFor.ToString()));
    }

    private void Update()
    {
        if (AutoPlayer.screenBase == null)
        {
            return;
        }
        if (AutoPlayer.state == 1)
        {
            // The previous screen's routine is stopped before a new one starts, so two routines
            // never press buttons at the same time.
            base.StopAllCoroutines();
            // Each matching branch clears state, so the routine starts once per screen load. If
            // the screen matches none of these types, state stays 1 and the stop above repeats
            // every frame.
            if (AutoPlayer.screenBase is Pop_LevelSelect)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateLevelSelectCR());
            }
            if (AutoPlayer.screenBase is Pop_PreLevel)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdatePreLevelCR());
            }
            if (AutoPlayer.screenBase is UI_Powerups)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdatePowerupsCR());
            }
            if (AutoPlayer.screenBase is UI_LevelOver)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateLevelOverCR());
            }
            if (AutoPlayer.screenBase is UI_Stickers)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateStickersCR());
            }
            if (AutoPlayer.screenBase is UI_Treasure)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateTreasureCR());
            }
            if (AutoPlayer.screenBase is Pop_DailyTasks)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateTasksCR());
            }
            if (AutoPlayer.screenBase is Pop_TheMine)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdateMineCR());
            }
            if (AutoPlayer.screenBase is UI_PictureRevealer)
            {
                AutoPlayer.state = 0;
                base.StartCoroutine(this.UpdatePictureRevealerCR());
            }
        }
    }

    private IEnumerator UpdatePictureRevealerCR()
    {
        UI_PictureRevealer pictureRevealer = FindObjectOfType<UI_PictureRevealer>();
        yield return new WaitForSeconds(this.GetWaitTime());
        pictureRevealer.UseTokensClicked(null);
        yield return new WaitForSeconds(0.2f);
        // Checks every 0.2 seconds until the revealer stops awarding tiles, then waits one second
        // before popping the screen.
        do
        {
            yield return new WaitForSeconds(0.2f);
        }
        while (pictureRevealer.isAwardingTiles);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<UI_Generic_Screen_BackButton>().PopScreenPressed(null);
    }

    private IEnumerator UpdateMineCR()
    {
        Pop_TheMine popTheMine = FindObjectOfType<Pop_TheMine>();
        yield return new WaitForSeconds(this.GetWaitTime());
        popTheMine.CollectPressed(null);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<UI_Generic_Screen_BackButton>().PopScreenPressed(null);
    }

    private IEnumerator UpdateTasksCR()
    {
        Pop_DailyTasks popDailyTask = FindObjectOfType<Pop_DailyTasks>();
        yield return new WaitForSeconds(this.GetWaitTime());
        popDailyTask.ClaimPressed(null);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<UI_Generic_Screen_BackButton>().PopScreenPressed(null);
    }

    private IEnumerator UpdateTreasureCR()
    {
        UI_Treasure treasure = FindObjectOfType<UI_Treasure>();
        yield return new WaitForSeconds(this.GetWaitTime());
        // Waits up to ten 0.2-second steps, about two seconds, for the overlay. Once the overlay
        // is active, setting i past the bound ends the loop after the current wait.
        for (int i = 0; i < 10; i++)
        {
            if (treasure.overlayIsActive)
            {
                i = 99999;
            }
            yield return new WaitForSeconds(0.2f);
        }
        // The chest is opened whether or not the overlay appeared; then the routine checks every
        // 0.1 seconds until animIsComplete is true.
        treasure.OpenChestPressed(null);
        yield return new WaitForSeconds(1f);
        do
        {
            yield return new WaitForSeconds(0.1f);
        }
        while (!treasure.animIsComplete);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<UI_Generic_Screen_BackButton>().PopScreenPressed(null);
    }

    private IEnumerator UpdateStickersCR()
    {
        UI_Stickers stickers = FindObjectOfType<UI_Stickers>();
        yield return new WaitForSeconds(this.GetWaitTime());
        stickers.AddScoresPressed(null);
        yield return new WaitForSeconds(1f);
        FindObjectOfType<UI_Generic_Screen_BackButton>().PopScreenPressed(null);
    }

    private IEnumerator UpdateLevelOverCR()
    {
        UI_LevelOver levelOver = FindObjectOfType<UI_LevelOver>();
        yield return new WaitForSeconds(this.GetWaitTime());
        // Unlike the other routines, this one presses Next and does not pop the screen.
        levelOver.NextPressed();
    }

    private IEnumerator UpdatePowerupsCR()
    {
        UI_Powerups powerups = FindObjectOfType<UI_Powerups>();
        yield return new WaitForSeconds(this.GetWaitTime());
        int costPremium = GlobalDatabase.GetAsset().powerupDatabase.costPremium;
        int costStandard = GlobalDatabase.GetAsset().powerupDatabase.costStandard;
        // When cash covers the premium cost, it makes one premium draw. Otherwise it makes up to
        // three standard draws, each only if cash still covers the standard cost, and
        // ChooseBestDraw runs even if no draw was made.
        if (GameVars.GetCash() >= costPremium)
        {
            powerups.Draw2Pressed(null);
            Debug.Log("AUTOPLAYER draw premium");
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            for (int draw = 0; draw < 3; draw++)
            {
                if (GameVars.GetCash() >= costStandard)
                {
                    Debug.Log("AUTOPLAYER draw standard " + draw);
                    powerups.Draw1Pressed(null);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            powerups.ChooseBestDraw();
            yield return new WaitForSeconds(0.5f);
        }
        powerups.PlayPressed(null);
    }

    private IEnumerator UpdatePreLevelCR()
    {
        Pop_PreLevel popPreLevel = FindObjectOfType<Pop_PreLevel>();
        yield return new WaitForSeconds(this.GetWaitTime());
        // With the Awake values, every third visit tries the picture revealer. If there are no
        // pieces to reveal, no coroutine is stopped and this routine goes on to the bet and play
        // steps.
        if (AutoPlayerBase.doSubTasks)
        {
            this.subTaskCount1++;
            if (this.subTaskCount1 >= this.subTaskMax1)
            {
                this.DoPictureRevealer(popPreLevel);
                this.subTaskCount1 = 0;
                yield return null; // a sub-task screen pressed above stopped this coroutine: it ends here
            }
        }
        // Four presses each of bet more and cards more; how far these go is up to Pop_PreLevel.
        popPreLevel.BetMorePressed(null);
        popPreLevel.BetMorePressed(null);
        popPreLevel.BetMorePressed(null);
        popPreLevel.BetMorePressed(null);
        popPreLevel.CardsMorePressed(null);
        popPreLevel.CardsMorePressed(null);
        popPreLevel.CardsMorePressed(null);
        popPreLevel.CardsMorePressed(null);
        bool canPlay = false;
        do
        {
            // While play is not allowed, it buys the largest gem pack, counts it in GemPacksBought
            // and checks again every 0.1 seconds until CanPressPlay is true.
            if (!popPreLevel.CanPressPlay())
            {
                canPlay = false;
                GameVars.bingo.BuyGems(this.GetHigestGemReward());
                Debug.Log("bought gems " + this.GetHigestGemReward());
                GameVars.bingo.AddStat(GlobalStat.GemPacksBought, 1);
            }
            else
            {
                canPlay = true;
            }
            yield return new WaitForSeconds(0.1f);
        }
        while (!canPlay);
        popPreLevel.PlayPressed(null);
    }

    private int GetHigestGemReward()
    {
        // Returns the largest Gems value in iapData, starting from 0. Packs of 100, 550 and 550
        // give 550; an empty list gives 0.
        int highestGems = 0;
        foreach (JsonImport_IAP gemPack in GlobalDatabase.GetAsset().iapData)
        {
            if (gemPack.Gems <= highestGems)
            {
                continue;
            }
            highestGems = gemPack.Gems;
        }
        return highestGems;
    }

    private int GetHigestCoinReward()
    {
        int highestCoins = 0;
        foreach (JsonImport_IAP pack in GlobalDatabase.GetAsset().iapData)
        {
            if (pack.Coins <= highestCoins)
            {
                continue;
            }
            highestCoins = pack.Coins;
        }
        return highestCoins;
    }

    private void DoPictureRevealer(Pop_PreLevel screen)
    {
        // Pieces waiting to be revealed in the current zone. If there are none, it returns without
        // stopping anything, so the caller carries on.
        int newPieces = GameVars.bingo.saveState.levelNewPiecesToReveal[GameVars.bingo.saveState.zoneIndex];
        if (newPieces == 0)
        {
            return;
        }
        // StopAllCoroutines also ends the calling coroutine at its next yield, so this button
        // press is the last thing the pre-level routine does.
        base.StopAllCoroutines();
        screen.PicturePressed(null);
    }

    private void DoStickers(Pop_LevelSelect screen)
    {
        // The button is found by its exact scene name, and the Pop_UIItemAvailable in its children
        // decides whether to open the side screen. The treasure, tasks and mine methods work the
        // same way.
        if (!GameObject.Find("UI_Button_Stickers").GetComponentInChildren<Pop_UIItemAvailable>().IsAvailable())
        {
            return;
        }
        base.StopAllCoroutines();
        screen.StickersPressed();
    }

    private void DoTreasure(Pop_LevelSelect screen)
    {
        if (!GameObject.Find("UI_Button_Treasure").GetComponentInChildren<Pop_UIItemAvailable>().IsAvailable())
        {
            return;
        }
        base.StopAllCoroutines();
        screen.TreasurePressed();
    }

    private void DoTasks(Pop_LevelSelect screen)
    {
        if (!GameObject.Find("UI_Button_Tasks").GetComponentInChildren<Pop_UIItemAvailable>().IsAvailable())
        {
            return;
        }
        base.StopAllCoroutines();
        screen.TasksPressed();
    }

    private void DoMine(Pop_LevelSelect screen)
    {
        if (!GameObject.Find("UI_Button_Mine").GetComponentInChildren<Pop_UIItemAvailable>().IsAvailable())
        {
            return;
        }
        base.StopAllCoroutines();
        screen.MinePressed();
    }

    /// <summary>
    /// Fixed one-second delay that every screen routine waits before it acts.
    /// </summary>
    private float GetWaitTime()
    {
        return 1f;
    }

    private IEnumerator UpdateLevelSelectCR()
    {
        Pop_LevelSelect popLevelSelect = FindObjectOfType<Pop_LevelSelect>();
        yield return new WaitForSeconds(this.GetWaitTime());
        if (AutoPlayerBase.doSubTasks)
        {
            // Every subTaskMax-th visit tries stickers, then treasure, then mine. An unavailable
            // one returns at once and the next is tried after a one-frame yield; the first one
            // that opens stops this coroutine.
            this.subTaskCount++;
            if (this.subTaskCount >= this.subTaskMax)
            {
                this.subTaskCount = 0;
                this.DoStickers(popLevelSelect);
                yield return null; // a sub-task screen pressed above stopped this coroutine: it ends here
                this.DoTreasure(popLevelSelect);
                yield return null;
                this.DoMine(popLevelSelect);
                yield return null;
            }
        }
        // If no side screen opened, it presses the highest available level in levelGroup.
        int highestAvailableIndex = popLevelSelect.GetGighestAvailableIndex();
        popLevelSelect.LevelPressed(popLevelSelect.levelGroup.GetItem(highestAvailableIndex).gameObject);
    }
}
