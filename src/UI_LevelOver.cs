/*
 * Runs the screen shown after a level ends. InitScreen may first fill the level stats with fixed
 * sample values, and for VIP players it adds the level's cash, XP and gems as a bonus and saves.
 * It then starts DoItCR, which waits for overlay popups to clear, grows the pot, and spawns one
 * stat card for each non-zero stat. When each card's staggered delay runs out, the card calls
 * PulsePot, so the pot pulses once per card. Once the last card's delay plus two seconds has
 * passed, the pot shrinks and the progression info grows in; either button then leads to
 * NextPressed, which may show an interstitial ad and returns to level select.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Just shown after level is completed, awards any prizes etc
/// </summary>

public class UI_LevelOver : UI_Screen_Base {
   [SerializeField] private UI_XpLevelUpOverlay    levelUpOverlay;
   [SerializeField] private UI_LevelOver_VIPExtras vipExtras;
   [SerializeField] private AudioPlayerGroup       audioGroup;
   [SerializeField] private ParticleSystem         potParticleSystem;
   [SerializeField] private GameObject             potGO;
   [SerializeField] private GameObject             progressionInfoGO;
   [SerializeField] private Button                 progressionInfoButton;
   [SerializeField] private TextMeshProUGUI        progressionInfoText;
   [SerializeField] private Pop_TaskController     taskController;

   [SerializeField] private Button buttonNext;

   [SerializeField] private UI_LevelOverStat statsBoxPrefab;

   [SerializeField] public HorizontalLayoutGroup layoutGroup;
   [SerializeField] private int                  gridItemWidth;

   /// <summary>
   /// The cards are reparented under this object and fan out from its local origin onto an ellipse
   /// with radii dealOutRadiusX and dealOutRadiusY.
   /// </summary>
   [SerializeField] public GameObject dealOutCentre;
   [SerializeField] public float      dealOutRadiusX;
   [SerializeField] public float      dealOutRadiusY;
   /// <summary>
   /// Each card's final z rotation is its angle on the arc times this value, so 0 keeps every card
   /// upright.
   /// </summary>
   [SerializeField] public float      rotAngMultiplier;
   /// <summary>
   /// UI_LevelOverStat.Arrange passes this and degreesPerCard1 to TNUtils.ScaleToPreLimit, together
   /// with the card count over the range 0 to 8, to get the angle between cards.
   /// </summary>
   [SerializeField] public float      degreesPerCard0;  //9 items
   [SerializeField] public float      degreesPerCard1;

   /// <summary>
   /// Rebuilt on every StartStatBoxes call; a card's position in this list sets both its place on
   /// the arc and its delay.
   /// </summary>
   List<UI_LevelOverStat> statsBoxes = null;

   int   state = 0;
   float timer;

   /// <summary>
   /// In non-final builds Update calls this again when R is pressed, so every step below can run
   /// more than once per visit.
   /// </summary>
   public override void InitScreen() {
      InitScreenBase();

      //if played from level manager, these aren't set yet
      //we need some fake values
      if (!GameVars.hasComeFromUI) {
         LevelCompleteStats.Reset();
         LevelCompleteStats.levelCash                  = 1234584;
         LevelCompleteStats.newLevelUnlocked           = true;
         LevelCompleteStats.levelPuzzlePieces          = 3;
         LevelCompleteStats.levelCollectedStickers     = 10;
         LevelCompleteStats.levelCollectedStickersScore= 12345;
         LevelCompleteStats.levelSingleBingos          = 3;
         LevelCompleteStats.levelDoubleBingos          = 2;
         LevelCompleteStats.levelTripleBingos          = 10;
         LevelCompleteStats.levelQuadrupleBingos       = 4;
         LevelCompleteStats.treasureCollectedInLevel   = true;
         LevelCompleteStats.levelGems                  = 23;
         LevelCompleteStats.levelXP                    = 100;
         LevelCompleteStats.levelHorseshoes            = 2;
         LevelCompleteStats.levelMegaTokens            = 5;

         // Together with the sample stats, this sets a known xp baseline for the level-up check
         // below.
         GameVars.bingo.saveState.xp = 100;
         GameVars.bingo.saveState.vipMemberLevel = 1;
      }

      // The VIP banner starts hidden, and only the VIP branch below makes it visible.
      vipExtras.InitFromController();

      UIHelper.AddButton(buttonNext, NextPressed, true);
      // Both buttons lead to the same exit. The progression info button stays disabled until
      // DoItCR has shown the progression info.
      UIHelper.AddButton(progressionInfoButton, NextPressed, true);

      progressionInfoButton.enabled = false;

      if (GameVars.bingo.IsVIPActive()) {
         GameVars_Bingo bingo = GameVars.bingo;
         // The level is read before any XP is added, so the comparison below catches a level
         // boundary crossed by this bonus alone.
         int oldLevel = GameVars.bingo.GetXPLevel();

         //extra stuff
         int xp    = LevelCompleteStats.levelXP;
         int cash  = LevelCompleteStats.levelCash;
         int gems  = LevelCompleteStats.levelGems;

         GameVars.AddCash(cash);
         bingo.saveState.xp += xp;
         GameVars.bingo.AddGems(gems);

         vipExtras.SetFromController(cash, xp, gems);

         // Saves the bonus right away, before the level-up bookkeeping.
         SaveData.LocalSaveAll();

         int newLevel = GameVars.bingo.GetXPLevel();
         if (newLevel > oldLevel) {
            LevelCompleteStats.xpLevelAwarded = true;
            bingo.AddXpLevelUpTime();

            // The logged value is newLevel + 1, so a GetXPLevel result of 4 is logged as "5".
            TNAnalytics.LogEvent("level_up", "level", (newLevel+1).ToString());
         }
      }

      // Runs after the VIP branch, so any xpLevelAwarded flag set there is already in place.
      levelUpOverlay.InitFromController();

      StartCoroutine(DoItCR());

      AutoPlayer.ScreenHasLoaded(this);

      //analytics
      TNAnalytics.LogScreen(name);
   }

   /// <summary>
   /// Drives the timed sequence of the screen. All waits use WaitForSeconds, so they follow scaled
   /// game time.
   /// </summary>
   IEnumerator DoItCR() {
      progressionInfoButton.enabled = false;
      // A zero-duration DOScale hides the progression info and the pot at once, so both can grow
      // in later.
      progressionInfoGO.transform.DOScale(0, 0);
      potGO.transform.DOScale(0, 0);
      yield return new WaitForSeconds(1f);

      //wait for any popups etc to go by
      bool carryOn = false;
      // Polls every 0.2 s until neither overlay type can be found. FindObjectOfType only returns
      // active objects, so an overlay that is present but inactive does not hold up the sequence.
      do {
         carryOn = true;
         //any pops on the screen???
         UI_XpLevelUpOverlay xpl = FindObjectOfType<UI_XpLevelUpOverlay>();
         Pop_RewardOverlay ro    = FindObjectOfType<Pop_RewardOverlay>();
         if (xpl != null || ro != null) {
            yield return new WaitForSeconds(0.2f);
         } else {
            carryOn = false;
         }
      } while (carryOn);

      float originalScale = 1f;
      //show pot
      potGO.transform.DOScale(originalScale, 0.3f).SetEase(Ease.InCubic);
      audioGroup.Play("PotAppear");
      // The pot grows for 0.3 s, and the wait of 0.6 s gives it time to settle before the cards
      // start.
      yield return new WaitForSeconds(0.6f);

      //start boxes
      float time = StartStatBoxes(0.5f);

      time += 2f;
      yield return new WaitForSeconds(time);

      //hide pot
      potGO.transform.DOScale(0, 0.4f).SetEase(Ease.InOutCubic);
      audioGroup.Play("PotAppear");
      yield return new WaitForSeconds(0.5f);


      //show progression info

      progressionInfoButton.enabled = true;
      progressionInfoGO.transform.DOScale(originalScale, 0.4f).SetEase(Ease.InCubic);
      audioGroup.Play("WellDoneAppear");
   }

   /// <summary>
   /// Leaves without counting the round when the build cannot show ads, when the player has removed
   /// ads, or when VIP is active.
   /// </summary>
   void TestShowAd() {
      if (!SKUHelper.CanShowAds()) {
         return;
      }
      if (GameVars.bingo.saveState.adsRemoved) {
         return;
      }
      if (GameVars.bingo.IsVIPActive()) {
         return;
      }
      //How many rounds between ad impressions
      int roundsBetweenAds = GlobalDatabase.GetAsset().bingoGlobalDatabase.RoundsBetweenAds;
      
      
      // The remote config value "ad_frequency", read as a long and cast to int, sets the interval
      // that is used.
      roundsBetweenAds = (int)FirebaseHelper.GetRemoteConfigValue("ad_frequency").LongValue;
      Debug.Log("Getting ad rounds from firebase Remote Config : " + roundsBetweenAds);


      // The counter goes up once per NextPressed. With an interval of 3, an ad shows on the 3rd,
      // 6th and 9th press, and the counter goes back to 0 each time. With an interval of 1 or
      // less, every press shows an ad.
      GameVars.bingo.saveState.adCounter++;
      if (GameVars.bingo.saveState.adCounter >= roundsBetweenAds) {
         Debug.Log("Showing ad");
         GameVars.bingo.saveState.adCounter = 0;
         AdmobSplashscreenHandler.Admob_Intersitial();
      }
   }

   void CheckTasks() {
   }

   /// <summary>
   /// Creates one card for each non-zero stat, in a fixed order. The first argument picks the
   /// card's sprite and sound pitch, and the third is the card's 1-based position. For example,
   /// with 0 gems, 3 single bingos and 500 cash, the single bingo card gets type 1 at position 1
   /// and the cash card gets type 5 at position 2.
   /// </summary>
   float StartStatBoxes(float perUnitTime) {
      Debug.Log("level cash " + LevelCompleteStats.levelCash);
      statsBoxes = new List<UI_LevelOverStat>();

      UI_LevelOverStat box;
      if (LevelCompleteStats.levelGems != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(0, LevelCompleteStats.levelGems, statsBoxes.Count);
      }

      if (LevelCompleteStats.levelSingleBingos != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(1, LevelCompleteStats.levelSingleBingos, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelDoubleBingos != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(2, LevelCompleteStats.levelDoubleBingos, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelTripleBingos != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(3, LevelCompleteStats.levelTripleBingos, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelQuadrupleBingos != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(4, LevelCompleteStats.levelQuadrupleBingos, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelCash != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(5, LevelCompleteStats.levelCash, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelXP != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(6, LevelCompleteStats.levelXP, statsBoxes.Count);
      }

      // Treasure is a flag, so it is shown as a count of 1.
      int numTreasures = 0;
      if (LevelCompleteStats.treasureCollectedInLevel) {
         numTreasures = 1;
      }
      if (numTreasures != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(7, numTreasures, statsBoxes.Count);
      }

      if (LevelCompleteStats.levelPuzzlePieces != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(8, LevelCompleteStats.levelPuzzlePieces, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelCollectedStickers != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(9, LevelCompleteStats.levelCollectedStickers, statsBoxes.Count);

         //overwrite image
         StickersDatabaseItem sdi = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), 0);
         box.SetImageSprite(sdi.levelOverSprite);
      }

      if (LevelCompleteStats.levelHorseshoes != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(10, LevelCompleteStats.levelHorseshoes, statsBoxes.Count);
      }
      if (LevelCompleteStats.levelMegaTokens != 0) {
         box = Instantiate(statsBoxPrefab);
         statsBoxes.Add(box);
         box.SetupfromController(11, LevelCompleteStats.levelMegaTokens, statsBoxes.Count);
      }

      //place at calc pos etc
      float total = 0;
      // Arrange needs the final count, so cards are placed only after all of them exist. Delays
      // grow with position, so the last value returned is the largest; with no cards the method
      // returns 0.
      for (int i = 0; i < statsBoxes.Count; i++) {
         statsBoxes[i].Arrange(i, statsBoxes.Count);
         total = statsBoxes[i].StartFromController(perUnitTime);
      }
      return total;
   }

   /// <summary>
   /// Each card calls this when its countdown ends. The pot scales to 1.1 over 0.2 s and back to 1
   /// over 0.25 s.
   /// </summary>
   public void PulsePot() {
      Sequence s = DOTween.Sequence();
      float perUnitScale = 1f;
      s.Append(potGO.transform.DOScale(perUnitScale * 1.1f, 0.20f).SetEase(Ease.InOutQuint));
      s.Append(potGO.transform.DOScale(perUnitScale * 1f,    0.25f).SetEase(Ease.InOutQuint));

      // Stopping before playing makes the particles restart on every pulse, even while the last
      // burst is still running.
      potParticleSystem.Stop();
      potParticleSystem.Play();

      audioGroup.Play("ItemAppear");
      audioGroup.Play("PulsePot");
   }

   private void Update() {
      //testing
      if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R)) {
         InitScreen();
      }
   }

   public void NextPressed() {
      // The ad check comes first, so the counter advances on every exit.
      TestShowAd();

      GameVars.bingo.isPlayingMegaBingo = false;
      SaveData.LocalSaveAll();

      // Clears the screen stack down to the title screen, then opens level select 0.3 s later.
      GlobalUIController.ResetStack("UI_TitleScreen");

      //Start a popup replace stack thing screen in 0.3f seconds
      GlobalUIController.StartScreen("pop_scene_level_select", 0.3f, false);
   }
}
