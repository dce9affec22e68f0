/*
 * Drives the bingo game through its own screens by clicking objects by path and advancing the
 * engine clock, then checks the round's state, the cards' daubs, the currencies, the saved stats
 * and the result screens; the tests after the rules marker call the payout, xp, line and
 * powerup-draw rules directly. Every helper reads the round through the controller's singleton, so
 * they are only usable once StartRound (or a test's own clicks) has created a round. StartRound
 * leaves the round in its countdown, which is the window in which StackTopRow can reorder the bag
 * before any ball is drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The bingo round, run from the start as a player would; then the rules the round rests on.
public class BingoRoundTests
{
	/// <summary>
	/// Looked up again on every use, so after a new round has been started it refers to that round
	/// and not to an earlier one.
	/// </summary>
	static LevelController_Bingo Round { get { return LevelController_Bingo.Inst(); } }
	/// <summary>
	/// Balls drawn so far: for example 30 started with and 25 remaining gives 5.
	/// </summary>
	static int BallsCalled { get { return Round.numBallsStartedWith - Round.numBallsRemaining; } }

	// hub -> zone 1 -> pre-level (its clicks) -> powerups (its clicks) -> the round, in its countdown
	static void StartRound(string[] preLevelClicks = null, string[] powerupClicks = null)
	{
		// Each screen change is followed by one second of engine time so the next screen exists
		// before it is clicked.
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		// A null click list falls back to an empty array, so that screen gets no extra clicks.
		foreach (string c in preLevelClicks ?? new string[0]) TestGame.Click(c);
		TestGame.Click("button_play");
		Engine.Advance(1f);
		foreach (string c in powerupClicks ?? new string[0]) TestGame.Click(c);
		TestGame.Click("buttonPlay");
		Engine.Advance(1f);
		// The round must still be counting down here; the tests rely on this to stack the bag
		// before the first ball.
		Assert.Equal(LevelController_Bingo.State.Countdown, Round.state);
	}

	// puts the top row of a card first in the bag; returns its numbers
	static List<int> StackTopRow(int card)
	{
		// The card's numbers are in row order (the line test uses 0 to 4 as the top row and 12 as
		// the centre), so the first five are the top row, which never contains the free centre.
		List<int> row = Round.bingoCards[card].GetAllNumbers().Take(5).Select(n => n.cardNumberIndex).ToList();
		List<BingoBall> bag = Round.ballsHolder.ballsInBag;
		// Walking the row backwards and inserting each ball at the front leaves the bag starting
		// with the row in its own order: for a, b, c, d, e the inserts go e, d, c, b, a. Each
		// number is expected to still be in the bag.
		foreach (int n in Enumerable.Reverse(row))
		{
			BingoBall ball = bag.Find(b => b.ballNumberIndex == n);
			bag.Remove(ball);
			bag.Insert(0, ball);
		}
		return row;
	}

	static void ClickNumber(int card, int number)
	{
		// A cell is clicked by the card's object name and the ball index plus one.
		TestGame.Click(Round.bingoCards[card].name + "/" + (number + 1));
	}

	static BingoCardNumber Cell(int card, int number)
	{
		// Can give null for a ball the card does not hold, which is why the mega bingo test
		// filters out nulls.
		return Round.bingoCards[card].GetNumberByBallIndex(number);
	}

	/// <summary>
	/// Steps one frame at a time with no frame limit, so it relies on the round going on to call n
	/// balls.
	/// </summary>
	static void AdvanceToBall(int n)
	{
		while (BallsCalled < n) Engine.Step();
	}

	/// <summary>
	/// Same single-frame stepping until the round reports its end state, including after extra
	/// balls are added.
	/// </summary>
	static void AdvanceToRoundEnd()
	{
		while (Round.state != LevelController_Bingo.State.EndOfLevel) Engine.Step();
	}

	[Fact]
	public void LevelMap_ShowsLockedZonesAndPicksAnOpenOne()
	{
		TestGame.Start();
		// The chest and new-piece counts are saved and the game restarted so the hub builds its
		// badges from the saved values.
		GameVars.bingo.saveState.treasure.numUnopenedChests = 2;
		GameVars.bingo.saveState.levelNewPiecesToReveal[0] = 5;
		SaveData.LocalSaveAll();
		TestGame.Restart();
		Assert.NotNull(Engine.Find("Pop_LevelSelect/level_1/lockedGO"));
		Assert.Null(Engine.Find("Pop_LevelSelect/level_0/lockedGO"));
		// the badges count what waits behind their buttons; a zone's, its new pieces
		Assert.Equal(GlobalDatabase.GetAsset().buyablesDatabase.GetNumUnboughtBuyables().ToString(), Engine.Find("buttonShop/itemAvailable/textNumber").GetComponent<TMPro.TMP_Text>().text);
		Assert.Equal("2", Engine.Find("buttonTreasure/itemAvailable/textNumber").GetComponent<TMPro.TMP_Text>().text);
		Assert.Equal("5", Engine.Find("level_0/itemAvailable/textNumber").GetComponent<TMPro.TMP_Text>().text);
		Assert.Null(Engine.Find("level_1/itemAvailable/holderGO"));
		// an xp past the last zone's level is placed at the end of the last line
		Transform line;
		// Xp for level 9 is past the last zone, so its position falls on the last line, the one of
		// zone 1.
		TestGame.Screen<Pop_LevelSelect>().GetPositionOnLine(GameVars.bingo.GetXpForXpLevel(9), out line);
		Assert.Equal("level_1", line.name);
		// Zone 1 is locked, so clicking it must not open the pre-level screen.
		TestGame.Click("Pop_LevelSelect/level_1/button");
		Engine.Advance(1f);
		Assert.Null(TestGame.Screen<Pop_PreLevel>());
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<Pop_PreLevel>());
		Assert.Equal("Candy Town", Engine.Find("Pop_PreLevel/textTitle").GetComponent<TMPro.TMP_Text>().text);
	}

	[Fact]
	public void PreLevel_BetRaisesCostAndPayoutsAndPlaySpendsGems()
	{
		TestGame.Start();
		GameVars.bingo.saveState.xp = 5000;
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		// The four-line payout is read before the bet goes up, to show that raising the bet
		// changes it.
		string payout = Engine.Find("text_bonus4").GetComponent<TMPro.TMP_Text>().text;
		TestGame.Click("button_betMore");
		TestGame.Click("button_cardsMore");
		TestGame.Click("button_cardsMore");
		Assert.Equal(3, GameVars.bingo.saveState.numCardsIndex); // 1, 2, then 4 cards
		Assert.NotEqual(payout, Engine.Find("text_bonus4").GetComponent<TMPro.TMP_Text>().text);
		Assert.Equal(GameVars.bingo.GetWinAmount(1).ToString(), Engine.Find("text_bonus4").GetComponent<TMPro.TMP_Text>().text);
		Assert.Equal("8", Engine.Find("text_play_cost").GetComponent<TMPro.TMP_Text>().text); // 2 per card, 4 cards

		// too few gems: buy gems instead
		int gems = GameVars.bingo.GetGems();
		// With no gems left the play cost of 8 cannot be paid, so the buy-gems overlay opens and
		// the powerup screen does not.
		GameVars.bingo.SpendGems(gems);
		TestGame.Click("button_play");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<UI_BuyGemsOverlay>());
		Assert.Null(TestGame.Screen<UI_Powerups>());
		// After the gems come back, play succeeds and takes exactly the 8 once; the failed attempt
		// took nothing. The payout rules show cost as cards times (bet level + 1), 4 at bet 0 and
		// 12 at bet 2, so 8 matches 4 cards at bet level 1.
		GameVars.bingo.AddGems(gems);
		TestGame.Click("button_play");
		Engine.Advance(1f);
		Assert.Equal(gems - 8, GameVars.bingo.GetGems());
		Assert.NotNull(TestGame.Screen<UI_Powerups>());
	}

	[Fact]
	public void PowerupDraw_SpendsCoinsBrowsesDrawsAndPlaysTheOneShown()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		TestGame.Click("button_play");
		Engine.Advance(1f);
		int coins = GameVars.GetCash();
		TestGame.Click("buttonDraw1");
		TestGame.Click("buttonDraw2");
		// Each draw is charged its own cost, by the draw's index, 0 then 1.
		Assert.Equal(coins - GameVars.bingo.GetPowerupDrawCost(0) - GameVars.bingo.GetPowerupDrawCost(1), GameVars.GetCash());
		Assert.Equal("Draw 2/2", Engine.Find("textCurrentDraw").GetComponent<TMPro.TMP_Text>().text);
		// Browsing back to the first draw makes its three powerups the ones shown, and the round
		// must start with those, not with the latest draw.
		TestGame.Click("buttonPrevSet");
		Assert.Equal("Draw 1/2", Engine.Find("textCurrentDraw").GetComponent<TMPro.TMP_Text>().text);
		string[] shown = Enumerable.Range(0, 3).Select(i => Engine.Find("currentDrawList_" + i + "/powerupName").GetComponent<TMPro.TMP_Text>().text).ToArray();
		TestGame.Click("buttonPlay");
		Engine.Advance(1f);
		Assert.NotNull(Round);
		Assert.Equal(shown, GameVars.bingo.levelPowerups.Select(i => GlobalDatabase.GetAsset().powerupDatabase.GetItem(i).GetDisplayName()).ToArray());
	}

	[Fact]
	public void PlayingARound_CallsBallsDaubsClickedNumbersScoresALineAndReleasesPowerups()
	{
		// One powerup draw is bought so the round has powerups to release later on.
		StartRound(null, new[] { "buttonDraw1" });
		List<int> row = StackTopRow(0);
		// The row's last number is clicked before any ball is called, to show a cell is not daubed
		// on a click before its ball.
		TestGame.Click(Round.bingoCards[0].name + "/" + (row[4] + 1));
		Assert.False(Cell(0, row[4]).IsDaubed()); // not called yet
		AdvanceToBall(1);
		Assert.Equal(LevelController_Bingo.State.InPlay, Round.state);
		// The free centre of a card is daubed as the round starts to play.
		Assert.True(Round.bingoCards[0].GetCentreNumber().IsDaubed());
		// After five balls the whole stacked row has been called, so each of its cells can now be
		// daubed.
		AdvanceToBall(5);
		foreach (int n in row) ClickNumber(0, n);
		Engine.Step();
		Assert.All(row, n => Assert.True(Cell(0, n).IsDaubed()));
		// Each card's free centre counts as a daub, plus the five clicked: with 2 cards this gives
		// 7.
		Assert.Equal(Round.bingoCards.Count + 5, Round.levelDaubs);
		Assert.Equal(1, Round.bingoCards[0].GetNumBingos());
		Assert.NotNull(Round.bingoCards[0].GetComponentInChildren<Card_BingoLinePopup>());

		// the 7th ball releases the first powerup onto the cards
		System.Func<int> bonuses = () => Round.levelDaubs + Round.bingoCards.Sum(c => c.GetAllNumbers().Count(n => n.powerupBonusType != -1 || n.hasInstantBingo));
		AdvanceToBall(6);
		int before = bonuses();
		AdvanceToBall(7);
		Assert.True(bonuses() > before);
	}

	[Fact]
	public void RoundEnd_CountsDownPaysTheLineSavesAndShowsTheLevelOver()
	{
		StartRound();
		List<int> row = StackTopRow(0);
		// The one-line payout is read before the round so it can be compared with the gems paid at
		// the end.
		int gems = GameVars.bingo.GetGems(), win = GameVars.bingo.GetWinAmount(1);
		AdvanceToBall(5);
		foreach (int n in row) ClickNumber(0, n);
		AdvanceToRoundEnd();
		Assert.StartsWith("Game Over in ", Engine.Find("powerupHolder/levelOverText").GetComponent<TMPro.TMP_Text>().text);
		// Past the level-end timer, with two seconds to spare, the level-over screen is up and the
		// line has been paid.
		Engine.Advance(GlobalDatabase.GetAsset().bingoGlobalDatabase.LevelEndTimer + 2f);
		Assert.NotNull(TestGame.Screen<UI_LevelOver>());
		Assert.Equal(gems + win, GameVars.bingo.GetGems());
		Assert.Equal(1, LevelCompleteStats.levelSingleBingos);
		Assert.Equal(1, GameVars.bingo.GetStat(GlobalStat.Rounds));
		Engine.Advance(6f);
		Assert.NotNull(Engine.Find("dealOutCentre/single bingos/textValue"));
		// Pressing R must not add a second set of stat boxes; their count is compared before and
		// after.
		int boxes = UnityEngine.Object.FindObjectsOfType<UI_LevelOverStat>().Length;
		Engine.PressKey(KeyCode.R);
		Engine.Advance(6f);
		Assert.Equal(boxes, UnityEngine.Object.FindObjectsOfType<UI_LevelOverStat>().Length);
		TestGame.Click("buttonNext");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());

		// After a restart the paid gems and the round count are still there, so both were saved.
		TestGame.Restart();
		Assert.Equal(gems + win, GameVars.bingo.GetGems());
		Assert.Equal(1, GameVars.bingo.GetStat(GlobalStat.Rounds));
	}

	[Fact]
	public void MoreBallsOffer_AVideoAddsBallsAndTappingTheRingEndsTheRound()
	{
		StartRound();
		AdvanceToBall(2);
		// Engine.Click returns false when the object can't be clicked, here because the offer is
		// not shown in play.
		Assert.False(Engine.Click("videoButton")); // not on screen mid-round
		AdvanceToRoundEnd();
		Assert.NotNull(Engine.Find("HUDControllerScript/offerGO/videoButton"));
		// The rack holds every ball called, so its growth counts the extra balls played.
		int called = Round.ballsHolder.ballsInRack.Count;
		TestGame.Click("videoButton");
		Engine.Step();
		Assert.Equal(LevelController_Bingo.State.InPlay, Round.state);
		AdvanceToRoundEnd();
		Assert.Equal(called + GameVars.bingo.GetMoreBallsNumber_Video(false), Round.ballsHolder.ballsInRack.Count);
		// After the extra balls the offer does not come back, and the round then waits for a tap
		// on the ring.
		Assert.Null(Engine.Find("HUDControllerScript/offerGO"));
		Engine.Advance(GlobalDatabase.GetAsset().bingoGlobalDatabase.LevelEndTimer + 2f);
		Assert.Null(TestGame.Screen<UI_LevelOver>()); // waits for the tap
		TestGame.Click("powerupHolder");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<UI_LevelOver>());
	}

	[Fact]
	public void MoreBallsPurchase_UnpaidEndsTheRound_PaidAddsTheBalls()
	{
		StartRound();
		AdvanceToRoundEnd();
		int called = Round.ballsHolder.ballsInRack.Count;
		// Only the next purchase is paid; Reset afterwards so the second round's purchase is not.
		AppStore.BillingService.PayNextPurchase();
		TestGame.Click("purchaseButton");
		// A paid purchase puts the round back in play at once, with no frame stepped.
		Assert.Equal(LevelController_Bingo.State.InPlay, Round.state);
		AdvanceToRoundEnd();
		Assert.Equal(called + GameVars.bingo.GetMoreBallsNumber_Purchase(0, false), Round.ballsHolder.ballsInRack.Count);
		AppStore.BillingService.Reset();

		StartRound();
		AdvanceToRoundEnd();
		// An unpaid purchase ends the round and leads to the level-over screen.
		TestGame.Click("purchaseButton");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<UI_LevelOver>());
	}

	[Fact]
	public void LuckyCard_KeptAfterARoundIsReplayedFor999Coins()
	{
		StartRound();
		// The numbers of every card, in card and cell order, to compare with the replayed round.
		int[] numbers = Round.bingoCards.SelectMany(c => c.GetAllNumbers()).Select(n => n.cardNumberIndex).ToArray();
		AdvanceToRoundEnd();
		Engine.Advance(GlobalDatabase.GetAsset().bingoGlobalDatabase.LevelEndTimer + 2f);
		Assert.NotNull(Engine.Find("keepMyLuckyCard").GetComponent<ButtonAnimator>());
		TestGame.Click("keepMyLuckyCard/buttonKeepMyCard");
		// Once the card is kept its button stops animating.
		Assert.True(Engine.Find("keepMyLuckyCard").GetComponent<ButtonAnimator>() == null);
		TestGame.Click("buttonNext");
		Engine.Advance(1f);
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		int coins = GameVars.GetCash();
		TestGame.Click("useMyLuckyCard/button");
		// Using the kept card costs exactly 999 coins, taken on the click.
		Assert.Equal(coins - 999, GameVars.GetCash());
		TestGame.Click("button_play");
		Engine.Advance(1f);
		TestGame.Click("buttonPlay");
		Engine.Advance(1f);
		// The replayed round has the same numbers in the same order on every card.
		Assert.Equal(numbers, Round.bingoCards.SelectMany(c => c.GetAllNumbers()).Select(n => n.cardNumberIndex).ToArray());
	}

	[Fact]
	public void MegaBingo_DaubsTwelveCardsByItselfAndSpendsTheTokensOnTheTrack()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/buttonMegaBingo");
		Engine.Advance(1f);
		TestGame.Click("megaLevel_0/button_play");
		Engine.Advance(1f);
		TestGame.Click("buttonPlay");
		Engine.Advance(1f);
		Assert.Equal(12, Round.bingoCards.Count);
		AdvanceToBall(1);
		// Two more seconds let the round daub the first ball's number itself; no cell is clicked.
		Engine.Advance(2f);
		int first = Round.ballsHolder.ballsInRack.Last().ballNumberIndex;
		Assert.All(Round.bingoCards.Select(c => c.GetNumberByBallIndex(first)).Where(n => n != null), n => Assert.True(n.IsDaubed()));
		AdvanceToRoundEnd();
		Engine.Advance(GlobalDatabase.GetAsset().bingoGlobalDatabase.LevelEndTimer + 2f);
		int tokens = GameVars.bingo.saveState.numMegaTokensCollected;
		Assert.True(tokens > 0);
		Assert.Equal(tokens, LevelCompleteStats.levelMegaTokens);

		TestGame.Click("buttonNext");
		Engine.Advance(1f);
		TestGame.Click("Pop_LevelSelect/buttonMegaBingo");
		Engine.Advance(1f);
		TestGame.Click("useTokensButton");
		Engine.Advance(5f);
		// Each reward for the spent tokens comes in an overlay; they are closed one by one until
		// none is left.
		while (TestGame.Screen<Pop_RewardOverlay>() != null)
		{
			TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
			Engine.Advance(3f);
		}
		LevelAndValue track = GameVars.bingo.MegaBingo_levelAndValue;
		Assert.Equal(0, GameVars.bingo.saveState.numMegaTokensCollected);
		// Spending the tokens empties them and moves the track's level or value up from zero.
		Assert.True(track.level > 0 || track.value > 0);
	}

	[Fact]
	public void FourCards_TwoOnScreenScrollWithATapOrASwipe()
	{
		TestGame.Start();
		GameVars.bingo.saveState.xp = 5000;
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		TestGame.Click("button_cardsMore");
		TestGame.Click("button_cardsMore");
		// The toggle is turned off if set, so only two of the four cards are on screen and
		// scrolling is needed.
		if (GameVars.bingo.saveState.useFourCardsOnScreen) TestGame.Click("button_fourCardsToggle/button");
		TestGame.Click("button_play");
		Engine.Advance(1f);
		TestGame.Click("buttonPlay");
		Engine.Advance(1f);
		Assert.Equal(Round.bingoCards4, Round.bingoCards.ToArray());
		Transform holder = Round.bingoCardHolder4.transform.parent;
		TestGame.Click("scrollController");
		Engine.Advance(1f);
		// A tap on the scroll control moves the card holder to x = -6, compared to one decimal
		// place, and a second tap brings it back to 0.
		Assert.Equal(-6f, holder.localPosition.x, 1);
		TestGame.Click("scrollController");
		Engine.Advance(1f);
		Assert.Equal(0f, holder.localPosition.x, 1);
		// a swipe across a card to the left brings the other two on screen, one to the right brings the first back
		Assert.True(Engine.Drag(Round.bingoCards[0].name + "/" + Round.bingoCards[0].GetAllNumbers().First().name, -100f, 0f));
		Engine.Advance(1f);
		Assert.Equal(-6f, holder.localPosition.x, 1);
		Assert.True(Engine.Drag(Round.bingoCards[2].name + "/" + Round.bingoCards[2].GetAllNumbers().First().name, 100f, 0f));
		Engine.Advance(1f);
		Assert.Equal(0f, holder.localPosition.x, 1);
	}

	[Fact]
	public void Pause_EscapeStopsTheBallsUntilResume()
	{
		StartRound();
		AdvanceToBall(2);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		// Escape pauses the game on the next frame.
		Assert.True(GameControllerScript.isPaused);
		Assert.NotNull(Engine.Find("pausePanelGO"));
		int balls = BallsCalled;
		Engine.Advance(10f);
		// Ten seconds of paused time call no ball; five seconds after resuming, at least one more
		// is called.
		Assert.Equal(balls, BallsCalled);
		TestGame.Click("resumeButton");
		Engine.Advance(5f);
		Assert.False(GameControllerScript.isPaused);
		Assert.True(BallsCalled > balls);
	}

	// ---- the rules

	[Fact]
	public void Lines_RowsColumnsAndDiagonalsCountUpToTheCardsMaximum()
	{
		StartRound();
		AdvanceToBall(1);
		BingoCard card = Round.bingoCards[0];
		List<BingoCardNumber> cells = card.GetAllNumbers();
		// Only cells not yet daubed are daubed, since some cells appear in more than one line,
		// then one frame is stepped so the card counts its lines again.
		System.Action<int[]> daub = idx => { foreach (int i in idx) if (!cells[i].IsDaubed()) cells[i].SetDaubed(true); Engine.Step(); };

		daub(new[] { 1, 6, 11, 16 }); // 4 of column 1
		Assert.Equal(0, card.GetNumBingos());
		// Four of a line's five cells make it one off a bingo, and ShowOffByOneLines counts it.
		Assert.Equal(1, card.ShowOffByOneLines(true));
		daub(new[] { 21 });
		Assert.Equal(1, card.GetNumBingos());
		// Cell 6 is daubed already and 12 is the free centre, so this daubs 0, 18 and 24 and
		// completes the diagonal.
		daub(new[] { 0, 6, 18, 24 }); // the diagonal through the free centre
		Assert.Equal(2, card.GetNumBingos());
		daub(new[] { 4, 8, 16, 20 }); // the other diagonal
		Assert.Equal(3, card.GetNumBingos());
		int max = GameVars.bingo.GetMaxBingosForCard();
		// With these two rows five lines are complete; the count equals the card's maximum, after
		// which the card no longer takes presses.
		daub(new[] { 10, 11, 13, 14 }); // the centre row
		daub(new[] { 15, 17, 18, 19 });
		Assert.Equal(max, card.GetNumBingos());
		Assert.False(card.CanPressNumber());
	}

	[Fact]
	public void Payouts_GrowWithLinesAndBet_AndTheBallsFitTheBag()
	{
		TestGame.Start();
		GameVars.bingo.saveState.zoneIndex = 0;
		GameVars.bingo.saveState.numCardsIndex = 3;
		GameVars.bingo.betLevel = 0;
		// Payouts for 1 to 4 lines at bet level 0; at bet level 2 each triples, 100 to 300, and
		// the cost goes from 4 to 12 with 4 cards.
		Assert.Equal(new[] { 100, 250, 500, 1000 }, Enumerable.Range(1, 4).Select(GameVars.bingo.GetWinAmount));
		Assert.Equal(4, GameVars.bingo.GetPlayCost());
		GameVars.bingo.betLevel = 2;
		Assert.Equal(new[] { 300, 750, 1500, 3000 }, Enumerable.Range(1, 4).Select(GameVars.bingo.GetWinAmount));
		Assert.Equal(12, GameVars.bingo.GetPlayCost());
		// The mega bingo table for zone 0 pays 240 for two lines, not the 250 of the standard
		// table.
		Assert.Equal(new[] { 100, 240, 500, 1000 }, Enumerable.Range(1, 4).Select(n => GameVars.bingo.GetWinAmount_MegaBingo(0, n)));

		// the round's balls stay within the bag less the balls removed from it (at most 11)
		int balls = GlobalDatabase.GetAsset().bingoGlobalDatabase.BallsPerGame + GameVars.bingo.GetMoreBallsNumber_Video(false);
		Assert.All(GlobalDatabase.GetAsset().levelInfo.Concat(GlobalDatabase.GetAsset().levelInfo_MegaBingo), li => Assert.True(balls <= 75 - System.Math.Min(li.NumBagBallsRemoved + 5, 11)));
	}

	[Fact]
	public void XpLevels_FollowTheThresholdsAndRecordTheHighest()
	{
		TestGame.Start();
		// Xp 499 is still level 0, 500 starts level 1, 1500 level 2 and 3000 level 3.
		int[] levels = new[] { 0, 499, 500, 1499, 1500, 3000 }.Select(xp => { GameVars.bingo.saveState.xp = xp; return GameVars.bingo.GetXPLevel(); }).ToArray();
		Assert.Equal(new[] { 0, 0, 1, 1, 2, 3 }, levels);
		// Reading the level records the highest one reached, here 3 from the last read.
		Assert.Equal(3, GameVars.bingo.saveState.highestXpLevelReached);
	}

	[Fact]
	public void PowerupDraw_WeightsByColumnAndScoresByScarcity()
	{
		TestGame.Start();
		// 300 draws from each kind of draw, all for the first column.
		List<int> standard = Enumerable.Range(0, 300).Select(i => GameVars.bingo.GetDrawPowerupType(0, 0)).ToList();
		List<int> premium = Enumerable.Range(0, 300).Select(i => GameVars.bingo.GetDrawPowerupType(1, 0)).ToList();
		int instant = (int)GameVars_Bingo.PowerupType.InstantBingo;
		Assert.DoesNotContain(instant, standard); // weight 0 in the standard draw's first column
		Assert.Contains(instant, premium);
		Assert.Equal(6, standard.Concat(premium).Distinct().Count());
		// Types 0 to 2 come up more often in the standard draw than in the premium one.
		Assert.True(standard.Count(t => t <= 2) > premium.Count(t => t <= 2)); // the standard draw leans on the normal ones

		PowerupDraw draw = new PowerupDraw();
		draw.powerupIndices.AddRange(new[] { 0, 3, instant }); // normal, unusual, rare
		// The draw's score sums a value per powerup, 1, 4 and 9 here, giving 14.
		Assert.Equal(1 + 4 + 9, draw.GetScore());
	}
}
