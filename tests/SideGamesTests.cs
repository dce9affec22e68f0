/*
 * Plays the side games from the hub (slots, wheel, stickers, unicorns, picture revealer, mine,
 * daily eggs, tasks, treasure) and checks the coins, gems and track values each pays. It then
 * tests the payout rows, reward tracks and day-based resets directly. Dispose sets
 * GameVars_Bingo.dateTimeDayOffset back to 0, because several tests move the game's clock by whole
 * days and later tests would otherwise start in another day or week. SlotPay recomputes a spin's
 * expected pay from the fruits it stopped on, so the slot test can check random results. Several
 * tests press keys and assert nothing changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The side games, tasks, treasure and rewards, played from the hub; then the rules they rest on.
public class SideGamesTests : IDisposable
{
	public void Dispose()
	{
		GameVars_Bingo.dateTimeDayOffset = 0;
	}

	static string Text(string path)
	{
		return Engine.Find(path).GetComponent<TMPro.TMP_Text>().text;
	}

	static void Open(string hubButton)
	{
		TestGame.Click("Pop_LevelSelect/" + hubButton);
		// A full second after the click lets the side game's screen open before it is read or
		// clicked.
		Engine.Advance(1);
	}

	static int Gems()
	{
		return GameVars.bingo.GetGems();
	}

	static T Field<T>(object o, string name)
	{
		// Unlike ShopTests' Field, this one searches non-public fields only, so a public field
		// name makes GetField return null and the call throw.
		return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
	}

	// the shipped payout table: a coin per cherry showing (x2), three of a kind pays its row; times the spin cost
	static int[] SlotPay(List<int> fruits)
	{
		// Slot 0 is coins, 1 is gems and 2 is the slot track value, as the spin test reads them;
		// the test multiplies each by the bet.
		int[] pay = new int[3];
		// Fruit 0 is the cherry, so {0, 3, 0} gives pay[0] = 4.
		pay[0] = 2 * fruits.Count(f => f == 0);
		// Three of a kind only when all indices are equal; three cherries already got 6 above, so
		// the table's entry for index 0 is 0.
		if (fruits.Distinct().Count() == 1)
		{
			int f = fruits[0];
			// Fruits 1 to 3 add 5, 10 or 20 coins: {2, 2, 2} gives {10, 0, 0}.
			if (f >= 1 && f <= 3) pay[0] += new[] { 0, 5, 10, 20 }[f];
			// Three of fruit 4 pay 5 gems, and three of fruit 5 pay 3 on the slot track.
			if (f == 4) pay[1] += 5;
			if (f == 5) pay[2] += 3;
		}
		return pay;
	}

	[Fact]
	public void SlotMachine_SpinsPayTheTable_AutoSpinKeepsSpinning()
	{
		TestGame.Start();
		Open("buttonSlots");
		var slots = TestGame.Screen<UI_SlotMachine>();
		// The first bet is 10, and the next unlocks at XP level 6, so betMore starts disabled.
		Assert.Equal("10", Text("UI_SlotMachine/buttonSpinAmountText"));
		Assert.Equal("unlock next bet at xp level 6", Text("UI_SlotMachine/text_next_unlock"));
		Assert.False(Engine.Find("UI_SlotMachine/button_betMore").GetComponent<UnityEngine.UI.Button>().interactable);

		for (int i = 0; i < 6; i++)
		{
			int coins = GameVars.GetCash(), gems = Gems(), tokens = GameVars.bingo.SlotMachine_levelAndValue.value;
			TestGame.Click("UI_SlotMachine/buttonSpin");
			// The cost leaves as soon as Spin is clicked, before the reels stop.
			Assert.Equal(coins - 10, GameVars.GetCash());
			Engine.Advance(2);
			int[] pay = SlotPay(slots.resultFruitIndices);
			// Two seconds let the reels stop and pay. With the 10 bet, a spin of two cherries ends
			// at coins - 10 + 40.
			Assert.Equal(coins - 10 + pay[0] * 10, GameVars.GetCash());
			Assert.Equal(gems + pay[1] * 10, Gems());
			Assert.Equal(tokens + pay[2] * 10, GameVars.bingo.SlotMachine_levelAndValue.value);
		}

		TestGame.Click("UI_SlotMachine/buttonRealAutoplay");
		Engine.Advance(10);
		// Autoplay runs for 10 seconds, and the second click turns it off.
		TestGame.Click("UI_SlotMachine/buttonRealAutoplay");
		Engine.Advance(2);
		Assert.True(slots.numGamesPlayed > 10, "auto-spin played " + slots.numGamesPlayed);
		int played = slots.numGamesPlayed;
		// Three more seconds with no new games show the second click really stopped autoplay.
		Engine.Advance(3);
		Assert.Equal(played, slots.numGamesPlayed);
	}

	[Fact]
	public void Wheel_EachSpinPaysTheSegmentItStopsOn()
	{
		TestGame.Start();
		Open("buttonSpin");
		var wheel = TestGame.Screen<UI_WheelOfFortune>();
		// The first wheel costs 100 a spin, and segment 1 shows 200.
		Assert.Equal("100", Text("UI_WheelOfFortune/wheels_0/spinCostText"));
		Assert.Equal("200", Text("UI_WheelOfFortune/wheels_0/segmentTexts_1"));

		for (int i = 0; i < 4; i++)
		{
			int coins = GameVars.GetCash(), gems = Gems(), stars = GameVars.bingo.Stars_levelAndValue.value;
			TestGame.Click("UI_WheelOfFortune/wheels_0/buttonSpin");
			Engine.Advance(4);
			// Adding back the 100 cost makes a coin segment show as 200, and any other segment as
			// 0 coins.
			int dCoins = GameVars.GetCash() - coins + 100, dGems = Gems() - gems, dStars = GameVars.bingo.Stars_levelAndValue.value - stars;
			// Each spin pays exactly one prize: 200 coins, 1 gem or 1 star.
			Assert.True((dCoins, dGems, dStars) == (200, 0, 0) || (dCoins, dGems, dStars) == (0, 1, 0) || (dCoins, dGems, dStars) == (0, 0, 1),
				"spin paid " + dCoins + " coins, " + dGems + " gems, " + dStars + " stars");
		}
		// The star track shows its value against 5, its first threshold.
		Assert.Equal(GameVars.bingo.Stars_levelAndValue.value + "/5 Stars", Text("UI_WheelOfFortune/levelAndValueBox/valueText"));
	}

	[Fact]
	public void Stickers_AddScoresTurnsTheWeeksStickersIntoTrackPoints()
	{
		TestGame.Start();
		// Sticker 0 is worth 1 point and sticker 3 is worth 2, so two and one of them score 2 + 2
		// = 4.
		GameVars.bingo.saveState.stickersCollected[0] = 2;
		GameVars.bingo.saveState.stickersCollected[3] = 1;
		Open("buttonStickers");
		Assert.Equal("1 points", Text("UI_Stickers/sticker_0/textValue"));
		Assert.Equal("10 points", Text("UI_Stickers/sticker_8/textValue"));
		Assert.Equal("2", Text("UI_Stickers/sticker_0/textAmt"));
		Assert.StartsWith("Time Left 0", Text("UI_Stickers/timeText"));

		TestGame.Click("UI_Stickers/buttonAddScores");

		Assert.Equal(4, GameVars.bingo.Stickers_levelAndValue.value);
		Assert.Equal("4/10 Stickers", Text("UI_Stickers/levelAndValueBox/valueText"));
		// Adding scores empties the week's counts, so nothing is left to add.
		Assert.Equal("0", Text("UI_Stickers/sticker_0/textAmt"));
		Assert.Equal(0, GameVars.bingo.GetNumStickersToAddValue());
		// the final build has no test key that wipes the track
		Engine.PressKey(KeyCode.R);
		Engine.Step();
		Assert.Equal(4, GameVars.bingo.Stickers_levelAndValue.value);
	}

	[Fact]
	public void Unicorn_FourFootprintsRescueOne()
	{
		TestGame.Start();
		// Five footprints: four are spent on the rescue, leaving the 1 the info text reports.
		GameVars.bingo.saveState.numHorseshoesCollected = 5;
		Open("buttonCreatures");
		Engine.Advance(2);
		for (int i = 0; i < 4; i++)
		{
			TestGame.Click("UI_CreatureCollection/footprints_" + i);
		}
		// Eight seconds cover the rescue before the track is read.
		Engine.Advance(8);

		Assert.Equal(1, GameVars.bingo.GetCreaturesLevelAndValue().value);
		Assert.Equal("1/3 Unicorns", Text("UI_CreatureCollection/levelAndValueBox/valueText"));
		Assert.Equal("4 Footprints needed. You have 1", Text("UI_CreatureCollection/numFootprintsInfoText"));
		// the final build has no test keys that wipe the rescues or the footprints
		Engine.PressKey(KeyCode.R);
		Engine.Step();
		Engine.PressKey(KeyCode.S);
		Engine.Step();
		Assert.Equal(1, GameVars.bingo.GetCreaturesLevelAndValue().value);
		Assert.Equal(1, GameVars.bingo.saveState.numHorseshoesCollected);
	}

	[Fact]
	public void PictureRevealer_TokensUncoverThePicture_TheLastPaysAndOffersTheShare()
	{
		TestGame.Start();
		// Seven pending pieces for zone 0 show as 7 tokens on the button.
		GameVars.bingo.saveState.levelNewPiecesToReveal[0] = 7;
		TestGame.Click("Pop_LevelSelect/level_0/pictureButton");
		Engine.Advance(1);
		Assert.Equal("Lollipops", Text("UI_PictureRevealer/textPictureName"));
		Assert.Equal(8, Engine.Find("UI_PictureRevealer/revealerBox/pictureImage").GetComponent<UnityEngine.UI.RawImage>().texture.width);
		Engine.PressKey(KeyCode.A); // the test key adds no tokens in this final build
		Engine.Step();
		Assert.Equal("7", Text("UI_PictureRevealer/textNumTokensOnButton"));

		TestGame.Click("UI_PictureRevealer/useTokensButton");
		Engine.Advance(5);

		// The tokens finish Lollipops: 1000 coins (10000 to 11000), the next picture is Cupcake,
		// and the token track restarts at 1/12.
		Assert.Equal(11000, GameVars.GetCash());
		Assert.Equal("Revealed A Picture!", Text("rewardOverlayPrefab(Clone)/textTitle"));
		Assert.Equal("Cupcake", Text("UI_PictureRevealer/textPictureName"));
		Assert.Equal("1/12 Tokens", Text("UI_PictureRevealer/levelAndValueBox/valueText"));
		Assert.Equal(0, GameVars.bingo.saveState.levelNewPiecesToReveal[0]);

		// share the picture just unlocked
		Assert.Equal("Whoo, you unlocked Lollipops", Text("pictureRevealerSharer/shareOverlayText"));
		TestGame.Click("pictureRevealerSharer/buttonFacebookShare");
		// The share is seen through the analytics events FirebaseAnalytics records.
		Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.StartsWith("Facebook") && e.EndsWith("=0_0"));
		TestGame.Click("pictureRevealerSharer/shareOverlayBackButton");
		// The share overlay's back button destroys the sharer object.
		Assert.Null(Engine.Find("pictureRevealerSharer"));
	}

	[Fact]
	public void PictureRevealer_AZonesFinishedPictures_ShowTheLastOne()
	{
		TestGame.Start();
		// Level 3 on zone 0's picture track means its pictures are finished, so both screens show
		// zone1_pic3.
		GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(0).level = 3;
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1);
		// Comparing against the Texture2D cached in ImageLoader's private dictionary proves both
		// screens use that same object.
		Texture last = Field<Dictionary<string, Texture2D>>(ImageLoader.Inst(), "textureDictionary")["Bingo_images/zone1_pic3"];
		Assert.Same(last, Engine.Find("Pop_PreLevel/revealerBox/pictureImage").GetComponent<UnityEngine.UI.RawImage>().texture);
		TestGame.Click("Pop_PreLevel/button_picture");
		Engine.Advance(1);
		Assert.Equal("Gingerbread House", Text("UI_PictureRevealer/textPictureName"));
		Assert.Same(last, Engine.Find("UI_PictureRevealer/revealerBox/pictureImage").GetComponent<UnityEngine.UI.RawImage>().texture);
		Engine.PressKey(KeyCode.R); // nor does the test key reset them
		Engine.Step();
		Assert.Equal(3, GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(0).level);
	}

	[Fact]
	public void Mine_CollectsTodaysGems_AndAVideosGems()
	{
		TestGame.Start();
		Open("buttonMine");
		int gems = Gems();
		// The amount is read before collecting, because collecting sets it back to 0.
		int available = GameVars.bingo.GemMine_GetNumGemsSinceDayStarted();
		TestGame.Click("Pop_TheMine/buttonCollect");
		Assert.Equal(gems + available, Gems());
		Assert.StartsWith("0/", Text("Pop_TheMine/textAmountToCollect"));

		TestGame.Click("Pop_TheMine/watchVideoButton");
		// The video adds the Gems of the "gems_video" IAP entry on top of the collected gems.
		Assert.Equal(gems + available + GameVars.GetIAPDataById("gems_video").Gems, Gems());
	}

	[Fact]
	public void DailyEgg_OpensOneEgg_AVideoASecond_ThenComeBackTomorrow()
	{
		TestGame.Start();
		Open("buttonDailyNumber");
		Engine.Advance(1);
		// The first pass opens eggs_3 and the second opens eggs_4.
		for (int egg = 0; egg < 2; egg++)
		{
			// Coins and gems are summed because an egg may pay either one, and textValue gives the
			// amount.
			int value = GameVars.GetCash() + Gems();
			TestGame.Click("Pop_DailyBallBonus/eggs_" + (3 + egg) + "/button");
			Engine.Advance(6);
			Assert.Equal("BONUS!", Text("rewardOverlayPrefab(Clone)/textTitle"));
			Assert.Equal(value + int.Parse(Text("rewardOverlayPrefab(Clone)/textValue")), GameVars.GetCash() + Gems());
			TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
			Engine.Advance(3);
			Assert.Equal(egg + 1, GameVars.bingo.saveState.numEggsCollected);
			if (egg == 0)
			{
				// Only after the first egg does a video unlock a second egg.
				TestGame.Click("Pop_DailyBallBonus/watchVideoButton");
				Engine.Advance(2);
			}
		}
		Assert.NotNull(Engine.Find("Pop_DailyBallBonus/comeBackTomorrowGO"));
		Assert.False(GameVars.bingo.IsDailyBingoNumberAvailable());
	}

	[Fact]
	public void DailyEgg_TheSixteenthEggFillsTheBoxForADailyGem()
	{
		TestGame.Start();
		// With 15 eggs saved, the opened egg is the sixteenth and fills the box.
		GameVars.bingo.saveState.numEggsCollected = 15;
		int dailyGems = GameVars.bingo.saveState.bonusDailyGems;
		Open("buttonDailyNumber");
		Engine.Advance(1);
		TestGame.Click("Pop_DailyBallBonus/eggs_0/button");
		Engine.Advance(6);
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		// Closing the egg reward brings the box reward popup up next.
		Engine.Advance(4);

		Assert.Equal("Collected A Box Of Eggs", Text("rewardOverlayPrefab(Clone)/textTitle"));
		Assert.Equal(dailyGems + 1, GameVars.bingo.saveState.bonusDailyGems);
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		Engine.Advance(3);
		// Once the box popup closes, the egg count starts again at 0.
		Assert.Equal(0, GameVars.bingo.saveState.numEggsCollected);
	}

	[Fact]
	public void Tasks_ARoundCounts_ThenAFinishedTaskIsClaimed()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1);
		TestGame.Click("Pop_PreLevel/button_play");
		Engine.Advance(1);
		TestGame.Click("UI_Powerups/buttonPlay");
		// 150 seconds lets the round play out to the level-over screen.
		Engine.Advance(150);
		TestGame.Click("UI_LevelOver/buttonNext");
		Engine.Advance(2);
		Open("buttonTasks");

		string screen = Program.Screen();
		Assert.Contains("itemPrefab(Clone)/taskText: Play 3 rounds", screen);
		Assert.Contains("itemPrefab(Clone)/fillbarText: 1 / 3", screen);
		TestGame.Click("Pop_DailyTasks/buttonWeekly");
		Assert.Contains("Time Remaining : 6:", Text("Pop_DailyTasks/textTimeRemaining"));
		// The round counted toward weekly task 0 as well as the daily one.
		Assert.Equal(1, GameVars.bingo.saveState.weeklyTaskLevels[0]);
		Assert.False(Engine.Find("Pop_DailyTasks/buttonClaim").GetComponent<UnityEngine.UI.Button>().interactable);

		// two more rounds' worth: the claim button lights, the claim pays and marks it done
		GameVars.bingo.saveState.dailyTaskLevels[0] = 3;
		GameVars.bingo.saveState.dailyTaskLevels[1] = 50;
		TestGame.Click("Pop_DailyTasks/buttonDaily");
		int gems = Gems(), coins = GameVars.GetCash();
		TestGame.Click("Pop_DailyTasks/buttonClaim");
		Engine.Advance(0.1f);
		Assert.Equal(gems + 5, Gems());
		Assert.Equal("Play 3 rounds", Text("rewardOverlayPrefab(Clone)/textTitle"));
		// -1 marks a claimed task, and the claim button turns off.
		Assert.Equal(-1, GameVars.bingo.saveState.dailyTaskLevels[0]);
		Assert.False(Engine.Find("Pop_DailyTasks/buttonClaim").GetComponent<UnityEngine.UI.Button>().interactable);

		// a second tap while the popup closes does not skip the next task's popup
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		Engine.Advance(2.5f);
		Assert.Equal("Get 50 daubs", Text("rewardOverlayPrefab(Clone)/textTitle"));
		// The second popup's task pays 500 coins.
		Assert.Equal(coins + 500, GameVars.GetCash());
	}

	[Fact]
	public void Treasure_OpensEachChestForItsGemsAndCoins()
	{
		TestGame.Start();
		GameVars.bingo.saveState.treasure.numUnopenedChests = 2;
		Open("buttonTreasure");
		Assert.Equal("2", Text("UI_Treasure/textNumChests"));
		// i is the number of chests left after each opening: 1, then 0.
		for (int i = 1; i >= 0; i--)
		{
			int coins = GameVars.GetCash(), gems = Gems();
			TestGame.Click("UI_Treasure/buttonOpenChest");
			Engine.Advance(2);
			// The shown name looks up the item's pay; Single throws if the name matches no item or
			// more than one.
			var item = GlobalDatabase.GetAsset().treasureItems.Single(t => t.name == Text("UI_Treasure/textTreasureName"));
			Assert.Equal(coins + item.coins, GameVars.GetCash());
			Assert.Equal(gems + item.gems, Gems());
			Assert.Equal(i.ToString(), Text("UI_Treasure/textNumChests"));
		}
		Assert.NotNull(Engine.Find("UI_Treasure/noChestsGO"));
	}

	[Fact]
	public void RewardPopups_OneForEachTrackLevelReached_EachPays_CloseRemovesIt()
	{
		TestGame.Start();
		// Three of sticker 8 at 10 points make 30, which crosses two track levels, so two popups
		// appear.
		GameVars.bingo.saveState.stickersCollected[8] = 3;
		Open("buttonStickers");
		TestGame.Click("UI_Stickers/buttonAddScores");

		var popups = UnityEngine.Object.FindObjectsOfType<Pop_RewardOverlay>();
		Assert.Equal(2, popups.Length);
		// Both rewards are paid before any popup closes: 1000 coins and 15 gems on top of 10000
		// and 100.
		Assert.Equal(11000, GameVars.GetCash());
		Assert.Equal(115, Gems());
		Assert.Equal("30/50 Stickers", Text("UI_Stickers/levelAndValueBox/valueText"));
		Assert.Equal("3/4", Text("UI_Stickers/levelAndValueBox/totalAmountText"));

		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		Engine.Advance(3);
		// Closing removes one popup and pays nothing more, so gems stay at 115.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Pop_RewardOverlay>());
		Assert.Equal(115, Gems());
	}

	[Fact]
	public void SlotPayoutRows_PayPerCherry_OrForThreeOfAKind()
	{
		TestGame.Start();
		List<SlotMachinePayout> rows = GlobalDatabase.GetAsset().slotsPayouts;
		Assert.Equal(new[] { 6, 5, 5, 4, 3, 2 }, GlobalDatabase.GetAsset().slotsReels);
		// Row 0 counts cherries, 2 in {0, 3, 0}, and needs no full match; row 1 matches three 1s
		// while counting 0.
		Assert.Equal(2, rows[0].NumMatches(new List<int> { 0, 3, 0 }));
		Assert.False(rows[0].DoesMatch(new List<int> { 0, 3, 0 }));
		Assert.Equal(0, rows[1].NumMatches(new List<int> { 1, 1, 1 }));
		Assert.True(rows[1].DoesMatch(new List<int> { 1, 1, 1 }));
		Assert.False(rows[5].DoesMatch(new List<int> { 5, 5, 4 }));
		// Row 4 pays 5 of type 1 and row 5 pays 3 of type 2, the gem and track pays SlotPay adds.
		Assert.Equal((5, 1), (rows[4].amt, rows[4].type));
		Assert.Equal((3, 2), (rows[5].amt, rows[5].type));
	}

	[Fact]
	public void WheelSegments_PayTheBetLevelsAmounts_BetsUnlockByXP()
	{
		TestGame.Start();
		// This much XP unlocks every bet, so betMore can be clicked twice.
		GameVars.bingo.saveState.xp = 1000000;
		Open("buttonSpin");
		TestGame.Click("UI_WheelOfFortune/button_betMore");
		var wheel = TestGame.Screen<UI_WheelOfFortune>();
		Assert.Equal("250", Text("UI_WheelOfFortune/wheels_0/spinCostText"));
		Assert.Equal(new[] { 2, 500, 2, 500, 2, 2, 500, 2 }, wheel.segValues);
		TestGame.Click("UI_WheelOfFortune/button_betMore");
		// After the second raise, no higher bet remains, so betMore is disabled.
		Assert.Equal(new[] { 4, 1000, 3, 1000, 4, 3, 1000, 3 }, wheel.segValues);
		Assert.False(Engine.Find("UI_WheelOfFortune/button_betMore").GetComponent<UnityEngine.UI.Button>().interactable);
	}

	[Fact]
	public void StickerScores_ArePointsTimesCount_AndANewWeeksGroupResetsTheTracks()
	{
		TestGame.Start();
		for (int i = 0; i < 9; i++) GameVars.bingo.saveState.stickersCollected[i] = 1;
		// One of each of the nine stickers scores 1 + 1 + 1 + 2 + 2 + 3 + 3 + 5 + 10 = 28.
		Assert.Equal(1 + 1 + 1 + 2 + 2 + 3 + 3 + 5 + 10, GameVars.bingo.GetNumStickersToAddScore());
		TimeSpan left = GameVars.bingo.GetTimeUntilStickersEventFinishes();
		Assert.InRange(left.TotalDays, 0, 7);
		GameVars_Bingo.dateTimeDayOffset = 7;
		// Seven days later is the same point in the next week, so the time left matches to 2
		// decimal places.
		Assert.Equal(left.TotalDays, GameVars.bingo.GetTimeUntilStickersEventFinishes().TotalDays, 2);

		// the save was made in a week with another group: opening the stickers starts the new week's tracks
		GameVars.bingo.Stickers_levelAndValue.value = 7;
		GameVars.bingo.SlotMachine_levelAndValue.value = 3;
		// A saved group index other than the current one makes opening the stickers reset the
		// sticker and slot tracks.
		GameVars.bingo.saveState.previousStickerGroupIndex = GameVars.bingo.GetStickerGroupIndex() + 1;
		Open("buttonStickers");
		Assert.Equal(0, GameVars.bingo.Stickers_levelAndValue.value);
		Assert.Equal(0, GameVars.bingo.SlotMachine_levelAndValue.value);
	}

	[Fact]
	public void Tasks_DailyResetAfterADay_WeeklyAfterAWeek()
	{
		TestGame.Start();
		var tasks = GlobalDatabase.GetAsset().taskController;
		tasks.ResetReportingForRound();
		// The value goes to both daily and weekly task 0.
		tasks.AddValue(Pop_TaskDef.Type.PlayXRounds, 2);
		Assert.Equal(2, GameVars.bingo.saveState.dailyTaskLevels[0]);
		Assert.Equal(2, GameVars.bingo.saveState.weeklyTaskLevels[0]);

		GameVars_Bingo.dateTimeDayOffset = 1;
		// One day on, only the daily levels reset.
		Assert.True(tasks.TestForReset());
		Assert.Equal(0, GameVars.bingo.saveState.dailyTaskLevels[0]);
		Assert.Equal(2, GameVars.bingo.saveState.weeklyTaskLevels[0]);
		Assert.InRange(GameVars.bingo.GetTimeUntilDailyTaskFinishes().TotalHours, 0, 24);

		GameVars_Bingo.dateTimeDayOffset = 7;
		// TestForReset is repeated until it reports no reset, so every pending reset has run
		// before the checks.
		while (tasks.TestForReset()) { }
		Assert.Equal(0, GameVars.bingo.saveState.weeklyTaskLevels[0]);
		Assert.InRange(GameVars.bingo.GetTimeUntilWeeklyTaskFinishes().TotalDays, 0, 7);
		Assert.InRange(GameVars.bingo.GetTimeUntilDailyTaskFinishes().TotalHours, 0, 24);
	}

	[Fact]
	public void RewardTracks_LevelUpAtEachThreshold_UntilComplete()
	{
		TestGame.Start();
		RewardGroup stars = GlobalDatabase.GetAsset().wheelOfFortuneRewardGroup; // 5, 12, 25, 40: cumulative
		var lv = LevelAndValue.Zero();
		// The values cross thresholds 5, 12, 25 and 40. 4 stays at level 0, and 1 more reaches 5,
		// level 1. Adding 30 gives 35 but only level 2, and adding 0 then gives level 3, so each
		// call raises at most one level.
		Assert.False(lv.AddValueWithRewardGroup(4, stars));
		Assert.True(lv.AddValueWithRewardGroup(1, stars));
		Assert.Equal((1, 5), (lv.level, lv.value));
		Assert.True(lv.AddValueWithRewardGroup(30, stars));
		Assert.Equal(2, lv.level);
		Assert.True(lv.AddValueWithRewardGroup(0, stars));
		Assert.True(lv.AddValueWithRewardGroup(5, stars));
		Assert.True(lv.IsComplete(stars));
		Assert.Equal((4, 40), (lv.level, lv.value));
		// A complete track takes no more value and returns false.
		Assert.False(lv.AddValueWithRewardGroup(100, stars));
		// On the complete track, stored at level 4, this returns 3.
		Assert.Equal(3, lv.GetLevel_TestingForComplete(stars));

		// a picture's tiles count from zero again for the next picture
		RewardGroup pictures = GlobalDatabase.GetAsset().levelInfo[0].rewardGroup; // 6, 12, 20 tiles
		var pic = LevelAndValue.Zero();
		// With the third argument true, 7 tiles against the first threshold of 6 give level 1 with
		// 1 left over.
		Assert.True(pic.AddValueWithRewardGroup(7, pictures, true));
		Assert.Equal((1, 1), (pic.level, pic.value));
	}
}
