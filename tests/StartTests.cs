/*
 * Drives the game end to end through TestGame. Each test calls TestGame.Start, which resets the
 * engine and points the host at a new temporary data folder, and then checks screens, saved
 * values, imported data or purchases. Restart keeps that folder, so the save test sees what
 * LocalSaveAll wrote. Dispose resets the billing service after every test, so a paid answer set in
 * one test cannot reach the next. Tests run one at a time because the engine and game vars are
 * global.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start, the game data and the local save; the screen stack and the buy packs that every screen rests on.
public class StartTests : IDisposable
{
	public void Dispose()
	{
		AppStore.BillingService.Reset();
	}

	[Fact]
	public void Start_OpensTheHubWithItsZones()
	{
		TestGame.Start();

		var hub = TestGame.Screen<Pop_LevelSelect>();
		Assert.NotNull(hub);
		Assert.Equal(GlobalDatabase.GetAsset().levelInfo.Count, hub.levelGroup.NumItems());
		var screen = Program.Screen();
		// 10000 coins and 100 gems are the balance a new data folder starts with.
		Assert.Contains("coins 10000, gems 100", screen);
		Assert.Contains("level_0/levelNameText: Candy Town", screen);
	}

	[Fact]
	public void SecondStart_LoadsWhatTheFirstSaved()
	{
		TestGame.Start();
		DateTime taskStart = new DateTime(2026, 3, 4, 5, 6, 7);
		GameVars.bingo.saveState.gems = 77;
		GameVars.SetCash(1234);
		GameVars.bingo.saveState.dailyTaskStartTime = taskStart;
		GameVars.bingo.AddStat(GlobalStat.Rounds, 3);
		GameVars.bingo.saveState.levelNumPuzzlePieces[1].level = 2;
		// Restart reads only what was written to the data folder, so the save must come first.
		SaveData.LocalSaveAll();

		TestGame.Restart();

		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());
		Assert.Equal(77, GameVars.bingo.saveState.gems);
		Assert.Equal(1234, GameVars.GetCash());
		Assert.Equal(taskStart, (DateTime)GameVars.bingo.saveState.dailyTaskStartTime);
		Assert.Equal(3, GameVars.bingo.GetStat(GlobalStat.Rounds));
		Assert.Equal(2, GameVars.bingo.saveState.levelNumPuzzlePieces[1].level);
		Assert.Contains("coins 1234, gems 77", Program.Screen());
	}

	[Fact]
	public void GameData_IsImportedIntoTheDatabase()
	{
		TestGame.Start();
		GlobalDatabase db = GlobalDatabase.GetAsset();

		LevelInfo zone = db.levelInfo[0];
		Assert.Equal("Candy Town", zone.levelName);
		Assert.True(zone.MaxBets > 0);
		Assert.True(db.levelInfo_MegaBingo.Count > 0);
		// each powerup's type, in PowerupType order
		for (int i = 0; i < db.powerupDatabase.items.Length; i++)
		{
			Assert.Equal((GameVars_Bingo.PowerupType)i, db.powerupDatabase.items[i].type);
		}
		// a week of stickers: 9 of them and their rewards
		Assert.True(db.stickersDatabase.GetNumGroups() >= 1);
		Assert.NotEmpty(db.stickersDatabase.rewardGroups[0].items);
	}

	[Fact]
	public void GemRewardFromTheData_PaysGems()
	{
		TestGame.Start();
		RewardItem gems = GlobalDatabase.GetAsset().stickersDatabase.rewardGroups[0].items.First(r => r.rewardType == RewardType.InstantCherry);
		int before = GameVars.bingo.GetGems();

		gems.AwardValues();

		Assert.Equal("Gems!", gems.GetRewardText());
		Assert.Equal(before + gems.rewardValue, GameVars.bingo.GetGems());
	}

	[Fact]
	public void Back_ReturnsToTheScreenBeforeAfterTheFade()
	{
		TestGame.Start();

		TestGame.Click("Pop_LevelSelect/buttonShop");
		// The shop replaces the hub only after the fade: the hub is still up at 0.1 s and gone by
		// 0.4 s.
		Engine.Advance(0.1f);
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());
		Engine.Advance(0.3f);
		Assert.Null(TestGame.Screen<Pop_LevelSelect>());
		Assert.NotNull(TestGame.Screen<UI_Shop>());

		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(0.4f);
		Assert.Null(TestGame.Screen<UI_Shop>());
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());
	}

	[Fact]
	public void TypeCommand_WithNoSuchInputField_IsReportedAndTheSessionGoesOn()
	{
		TestGame.Start();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			// RunCommand returns true although the field is missing, so the session goes on. The
			// error goes to the console, which is captured here and restored in finally so later
			// tests write to the real output.
			Assert.True(Program.RunCommand("type LOGIN_noSuchInput ann@mail.example"));
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("no input field named LOGIN_noSuchInput", output.ToString());
	}

	[Fact]
	public void CoinPack_IsCreditedOnlyOnAPaidAnswer()
	{
		TestGame.Start();
		IAP.Inst().InitializePurchasing();
		Engine.Step();
		// Without PayNextPurchase the billing service does not pay, so this buy leaves the
		// starting 10000 coins unchanged.
		IAP.Inst().BuyProductID("coins_1");
		Assert.Equal(10000, GameVars.GetCash());

		AppStore.BillingService.PayNextPurchase();
		IAP.Inst().BuyProductID("coins_1");
		// A step lets the paid answer be handled before the balance is read.
		Engine.Step();

		Assert.Equal(10000 + GameVars.GetIAPDataById("coins_1").Coins, GameVars.GetCash());
	}
}
