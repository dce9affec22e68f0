using System;
using System.Collections;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The data reload, help and new-feature popups, back-to-quit, XP locks, the autoplay bot and the UI animation helpers.
public class AroundTheScreensTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so this holds the URL as it was before that test
	/// changed anything.
	/// </summary>
	readonly string shippedUrl = HostSettings.DataUrl;

	public void Dispose()
	{
		AutoPlayerBase.isActive = false;
		if (HostSettings.DataUrl != shippedUrl)
		{
			HostSettings.DataUrl = shippedUrl;
			Drain(GlobalDatabase.GetAsset().LoadWWWCR(new SpreadsheetImportOptions()));
		}
	}

	/// <summary>
	/// Runs a coroutine synchronously: each nested enumerator is finished before the outer one goes
	/// on, as the engine's coroutine stack would, but other yielded values such as waits are passed
	/// over without waiting.
	/// </summary>
	static void Drain(IEnumerator e)
	{
		while (e.MoveNext()) if (e.Current is IEnumerator inner) Drain(inner);
	}

	/// <summary>
	/// Engine.Find gives null when no active object matches, so a wrong path ends in a
	/// NullReferenceException here rather than in a failed assert.
	/// </summary>
	static string Text(string path) { return Engine.Find(path).GetComponent<TMP_Text>().text; }

	static int Rounds() { return GameVars.bingo.GetStat(GlobalStat.Rounds); }

	[Fact]
	public void J39_Reload_FillsTheBarFromTheDataUrlThenDoneRefreshesTheMap()
	{
		// A fresh name under the temp folder, so one run never reads the data another run wrote.
		string file = Path.Combine(Path.GetTempPath(), "bingo_tests", Guid.NewGuid().ToString("N") + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		// The shipped data with two changes that the test checks later: the first zone is renamed,
		// and an extra global is added after an existing key.
		File.WriteAllText(file, File.ReadAllText(Path.Combine(HostSettings.ShippedDataFolder, "GlobalDatabase.json")).Replace("\"Candy Town\"", "\"Candy City\"")
			.Replace("\"PowerupCostPermium\": 500", "\"PowerupCostPermium\": 500, \"PowerupCostMultiplierMegaBingo\": 1.5"));
		HostSettings.DataUrl = new Uri(file).AbsoluteUri;
		TestGame.Start();

		TestGame.Click("Pop_LevelSelect/buttonReload");
		// After one step the bar must be partly filled and Done must be absent, which shows that
		// the load takes more than a single frame.
		Engine.Step();
		float fill = Engine.Find("loadServerDataPrefab(Clone)/fillbarImage").GetComponent<Image>().fillAmount;
		Assert.InRange(fill, 0.01f, 0.99f);
		Assert.Null(Engine.Find("loadServerDataPrefab(Clone)/buttonDone"));
		Engine.Advance(1f);
		// One second later the load has had time to run, yet the map still shows the old name
		// because it only refreshes when Done is clicked.
		Assert.Equal("Candy Town", Text("level_0/levelNameText"));
		TestGame.Click("loadServerDataPrefab(Clone)/buttonDone");
		Assert.Equal("Candy City", Text("level_0/levelNameText"));
		Assert.Equal(1.5f, GlobalDatabase.GetAsset().bingoGlobalDatabase.PowerupCostMultiplierMegaBingo); // every global of the data is imported
		Assert.Null(Engine.Find("loadServerDataPrefab(Clone)"));
	}

	[Fact]
	public void Reload_FromAnUnreadableUrl_EndsWithDoneAndKeepsTheData()
	{
		TestGame.Start();
		HostSettings.DataUrl = "file:///no/such/bingo/data.json";
		int zones = GlobalDatabase.GetAsset().levelInfo.Count;

		TestGame.Click("Pop_LevelSelect/buttonReload");
		Engine.Advance(0.5f);

		Assert.Equal(2, GlobalDatabase.GetAsset().importJsonWWWState);
		TestGame.Click("loadServerDataPrefab(Clone)/buttonDone");
		// The zone count and the first zone's name are both unchanged, so a failed load leaves the
		// earlier data in place.
		Assert.Equal(zones, GlobalDatabase.GetAsset().levelInfo.Count);
		Assert.Equal("Candy Town", Text("level_0/levelNameText"));
	}

	[Fact]
	public void J40_HelpNewFeatureBackToQuitAndXpLocks()
	{
		TestGame.Start();

		// the hub's help page opens over the hub and closes
		TestGame.Click("Pop_LevelSelect/helpButton/button");
		var help = TestGame.Screen<Pop_HelpOverlay>();
		Assert.Equal(HelpScreen.LevelSelect, help.GetComponentInChildren<Pop_HelpOverlayPage>().screenID);
		TestGame.Click("Pop_LevelSelect/overlayPrefab(Clone)/closeButton");
		// Compared with == so that a destroyed component counts as null; Assert.Null would check
		// the plain reference, which is still not null after Destroy.
		Assert.True(help == null);

		// Escape shows the back-to-quit overlay, its button hides it
		Engine.PressKey(KeyCode.Escape);
		// A pressed key only counts as down in the frame that the next Step begins, so nothing
		// reacts to Escape until this Step has run.
		Engine.Step();
		TestGame.Click("backToQuitOverlay/button");
		Assert.Null(Engine.Find("backToQuitOverlay"));

		// a new feature's popup, on the first opening of its screen
		TestGame.Click("Pop_LevelSelect/buttonStickers");
		Engine.Advance(1f);
		Assert.Equal(NewFeatures.Stickers, TestGame.Screen<Pop_NewFeaturesOverlay>().GetComponentInChildren<Pop_NewFeaturesOverlayPage>().screenID);
		TestGame.Click("newFeatures/canvas/overlayPrefab(Clone)/closeButton");
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);

		// the pre-level's bet is locked: pressing it pops up the level it unlocks at
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		TestGame.Click("button_betMore");
		Assert.Equal("unlocks at xp level 3", Text("betUnlockPopup/popupText"));
		Assert.NotNull(Engine.Find("betUnlockPopup/popupGO"));
	}

	[Fact]
	public void NewFeaturePopup_ShowsOnceEvenAfterARestart()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/buttonSlots");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<Pop_NewFeaturesOverlay>());
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		TestGame.Click("Pop_LevelSelect/buttonSlots");
		Engine.Advance(1f);
		Assert.Null(TestGame.Screen<Pop_NewFeaturesOverlay>());

		TestGame.Restart();
		TestGame.Click("Pop_LevelSelect/buttonSlots");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<UI_SlotMachine>());
		Assert.Null(TestGame.Screen<Pop_NewFeaturesOverlay>());
	}

	[Fact]
	public void BackToQuit_ClosesAfterFiveSecondsAndASecondEscapeQuits()
	{
		TestGame.Start();
		bool quit = false;
		Application.LogCallback log = (message, stack, type) => quit |= message == "Application.Quit";
		Application.logMessageReceived += log;
		try
		{
			Engine.PressKey(KeyCode.Escape);
			Engine.Step();
			// 5.1 s is 255 steps of 0.02 s, a little past the overlay's five seconds.
			Engine.Advance(5.1f);
			Assert.Null(Engine.Find("backToQuitOverlay"));
			Assert.False(quit);

			Engine.PressKey(KeyCode.Escape);
			Engine.Step();
			// Each press lasts only one frame, so the second Escape has to come in a later step
			// than the first to count as a second press.
			Engine.PressKey(KeyCode.Escape);
			Engine.Step();
			Assert.True(quit);
		}
		finally
		{
			// Unsubscribed in finally so the handler never outlives the test, even when an assert
			// fails.
			Application.logMessageReceived -= log;
		}
	}

	[Fact]
	public void XpLocks_HoldBetAndCardsUntilTheirLevelsThenLift()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		Assert.Equal("Cards: 2", Text("cardsNumText"));
		TestGame.Click("button_cardsMore");
		Assert.Equal("Cards: 2", Text("cardsNumText"));
		Assert.Equal("unlocks at xp level 2", Text("cardsUnlockPopup/popupText"));
		// 3.1 s, that is 155 steps, is enough for the unlock popup to close by itself.
		Engine.Advance(3.1f);
		Assert.Null(Engine.Find("cardsUnlockPopup/popupGO"));

		// at xp level 1 the cards unlock, the bet stays locked until xp level 2
		GameVars.bingo.saveState.xp = GameVars.bingo.GetXpForXpLevel(1);
		// The pre-level is left and opened again, so the locks are checked on a new screen after
		// xp has changed.
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(1f);
		Assert.Null(Engine.Find("cardsUnlockPopup"));
		TestGame.Click("button_cardsMore");
		Assert.Equal("Cards: 4", Text("cardsNumText"));
		// The bet cost is kept so the test can show that pressing the locked bet button leaves it
		// unchanged.
		string bet = Text("text_bet_cost");
		TestGame.Click("button_betMore");
		Assert.Equal(bet, Text("text_bet_cost"));
		Assert.NotNull(Engine.Find("betUnlockPopup/popupGO"));
	}

	[Fact]
	public void J41_Autoplay_ToggleStartsItPlaysARoundThroughTheMenusUntilToggledOff()
	{
		TestGame.Start();
		TestGame.Click("toggleAutoplayButton/button");
		Engine.Advance(5f);
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>()); // it takes over at the next screen
		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(10f);
		Assert.NotNull(TestGame.Screen<LevelController_Bingo>());
		GameObject roundPrefab = TestGame.Screen<LevelController_Bingo>().bingoCardXpPopupPrefab.gameObject;

		// At most 300 advances of half a second, 150 s of game time, stopping once a round is
		// counted and the hub is back.
		for (int s = 0; s < 300 && (Rounds() == 0 || TestGame.Screen<Pop_LevelSelect>() == null); s++) Engine.Advance(0.5f);
		Assert.Equal(1, Rounds());
		Assert.True(roundPrefab == null); // the round's placeholders went with it, so the next rounds run as fast
		TestGame.Click("toggleAutoplayButton/button");
		Engine.Advance(10f);
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());

		TestGame.Click("showAutoplayStatsButton/button");
		Assert.StartsWith("Rounds\t1\nCards\t2\n", Text("showAutoplayStatsButton/statsText"));
		TestGame.Click("showAutoplayStatsButton/button");
		Assert.Null(Engine.Find("showAutoplayStatsButton/statsBox"));
	}

	[Fact]
	public void Autoplay_Off_LeavesTheScreensToThePlayer()
	{
		TestGame.Start();
		TestGame.Click("toggleAutoplayButton/button");
		TestGame.Click("toggleAutoplayButton/button");
		Engine.Advance(5f);
		Assert.NotNull(TestGame.Screen<Pop_LevelSelect>());

		TestGame.Click("Pop_LevelSelect/level_0/button");
		Engine.Advance(5f);
		Assert.NotNull(TestGame.Screen<Pop_PreLevel>());
		// Exactly one AutoPlayer exists after it has been toggled on and off.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AutoPlayer>());
	}

	[Fact]
	public void J42_HubSparkles_FlyAlongTheZonePathFadeAndGo()
	{
		TestGame.Start();
		Transform holder = ((Pop_LevelSelectItem)TestGame.Screen<Pop_LevelSelect>().levelGroup.GetItem(0)).rainbowEffectHolder;
		UI_RainbowEffectSprite sparkle = null;
		// Waits up to 100 steps (2 s) for the first sparkle to appear under the holder.
		for (int i = 0; i < 100 && sparkle == null; i++)
		{
			Engine.Step();
			sparkle = holder.GetComponentInChildren<UI_RainbowEffectSprite>();
		}
		Engine.Step();
		float x = sparkle.transform.localPosition.x;
		Engine.Step();
		// In a single step the sparkle must move right by at least 0.1 while staying within 50 of
		// the path's line.
		Assert.InRange(sparkle.transform.localPosition.x, x + 0.1f, 300f);
		Assert.InRange(sparkle.transform.localPosition.y, -50f, 50f);

		Engine.Advance(1.1f);
		Assert.True(sparkle == null);
		Engine.Advance(10f);
		// After ten more seconds there are only one or two sparkles, so new ones keep appearing
		// and old ones go instead of piling up.
		Assert.InRange(holder.GetComponentsInChildren<UI_RainbowEffectSprite>().Length, 1, 2);
	}

	[Fact]
	public void Mover_GoesLinearlyOnThePlaneAndFinishesOnTime()
	{
		// A plain object driven only through UpdateFromController, so the engine clock plays no
		// part here.
		Mover m = new Mover();
		m.Init(new Vector3(0f, 0f, 5f), new Vector3(100f, 50f, 5f), 2f);
		m.UpdateFromController(0.5f);
		// 0.5 s of a 2 s move is a quarter of the way: (100, 50) × 0.25 = (25, 12.5), and z comes
		// out 0 even though both ends have z 5.
		Assert.Equal(new Vector3(25f, 12.5f, 0f), m.GetPos());
		Assert.False(m.HasFinished());
		// 0.5 + 2 = 2.5 s is past the 2 s duration, so the position stays at the end point.
		m.UpdateFromController(2f);
		Assert.Equal(new Vector3(100f, 50f, 0f), m.GetPos());
		Assert.True(m.HasFinished());
	}

	[Fact]
	public void UiAnimator_PlaysItsCurveAfterTheDelayForwardsOrBackwards()
	{
		TestGame.Start();
		GameObject go = new GameObject("animated");
		go.AddComponent<CanvasGroup>();
		UI_Animator a = go.AddComponent<UI_Animator>();
		a.usingCanvas = true;
		a.canvasGroupCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		a.canvasTimeOptions.totalTime = 1f;
		a.delayTime = 0.5f;

		a.InitFromController(true);
		// The first 0.5 s is only the delay, so alpha is still 0; after 0.5 s more the 1 s linear
		// curve is halfway, and one further second ends it at 1.
		Engine.Advance(0.5f);
		Assert.Equal(0f, go.GetComponent<CanvasGroup>().alpha, 2);
		Engine.Advance(0.5f);
		Assert.InRange(go.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
		Engine.Advance(1f);
		Assert.Equal(1f, go.GetComponent<CanvasGroup>().alpha, 2);

		a.InitFromController(false);
		// 1.6 s covers the 0.5 s delay plus the 1 s curve played backwards, with a margin.
		Engine.Advance(1.6f);
		Assert.Equal(0f, go.GetComponent<CanvasGroup>().alpha, 2);
	}
}
