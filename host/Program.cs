// The start: registers the scene table, loads the start-up scene, then reads the player's commands
// (screen, click NAME, key KEY, wait SECONDS, quit) from standard input or from a file named as the argument.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public const string StartupScene = "startup";

	// The scene table: every scene name the code starts, mapped to the classes that serve it,
	// with only the array lengths and listeners that the jobs need.
	public static void RegisterScenes()
	{
		Engine.RegisterScene(StartupScene, typeof(GameVarsLoader), typeof(ThingsToDoAtStartup), typeof(SpecialOfferHandler),
			typeof(FirebaseSplashscreenInit), typeof(FacebookHelper), typeof(MusicController), typeof(ImageLoader),
			typeof(Pop_DatabaseHolder), typeof(IAP), typeof(Pop_UserScores));

		Type back = typeof(UI_Generic_Screen_BackButton);
		Engine.RegisterScene("pop_scene_level_select", typeof(Pop_LevelSelect));
		Engine.RegisterScene("pop_scene_pre_level", typeof(Pop_PreLevel), back, typeof(Pop_ZoneBackgroundLoader));
		Engine.RegisterScene("pop_scene_pre_level_megabingo", typeof(Pop_PreLevel_MegaBingo), back);
		Engine.RegisterScene("pop_scene_powerups", typeof(UI_Powerups), back);
		Engine.RegisterScene("pop_scene_game_traditional", typeof(LevelController_Bingo), typeof(HUDControllerScript), typeof(GameControllerScript), typeof(Pop_ZoneBackgroundLoaderInGame));
		Engine.RegisterScene("pop_scene_level_over", typeof(UI_LevelOver));
		Engine.RegisterScene("pop_scene_picture_revealer", typeof(UI_PictureRevealer), back);
		Engine.RegisterScene("pop_scene_daily_ball_bonus", typeof(Pop_DailyBallBonus), back);
		Engine.RegisterScene("pop_scene_chatroom", typeof(Pop_Chatroom), back);
		Engine.RegisterScene("pop_scene_slot_machine", typeof(UI_SlotMachine), back);
		Engine.RegisterScene("pop_scene_gifts", typeof(UI_Gifts), back);
		Engine.RegisterScene("pop_scene_the_mine", typeof(Pop_TheMine), back);
		Engine.RegisterScene("pop_scene_stickers", typeof(UI_Stickers), back);
		Engine.RegisterScene("pop_scene_treasure", typeof(UI_Treasure), back);
		Engine.RegisterScene("pop_scene_wheeloffortune", typeof(UI_WheelOfFortune), back);
		Engine.RegisterScene("pop_scene_daily_tasks", typeof(Pop_DailyTasks), back);
		Engine.RegisterScene("pop_scene_image_selector", typeof(Pop_ImageSelector));
		Engine.RegisterScene("pop_scene_creature_collection", typeof(UI_CreatureCollection), back);
		Engine.RegisterScene("pop_scene_shop", typeof(UI_Shop), back);
		Engine.RegisterScene("pop_scene_bingo_league", typeof(Pop_BingoHighScoreTable), back);
		Engine.RegisterScene("pop_scene_score_table", typeof(Pop_XPHighScoreTable), back);
		Engine.RegisterScene("pop_scene_buy_coins_overlay", typeof(UI_BuyCoinsOverlay));
		Engine.RegisterScene("pop_scene_buy_gems_overlay", typeof(UI_BuyGemsOverlay));
		Engine.RegisterScene("pop_scene_buy_special_offer_overlay", typeof(UI_BuySpecialOfferOverlay));
		Engine.RegisterScene("pop_scene_subscription_overlay", typeof(UI_SubscriptionOverlay));
		Engine.RegisterScene("UI_HelpOverlay", typeof(UI_HelpOverlay));

		// the database's art: blank, as many as its users index
		Engine.SetArrayLength(typeof(GlobalDatabase), "uiMusicClips", 2);
		Engine.SetArrayLength(typeof(GlobalDatabase), "bingoCallerAnims", 3);
		Engine.SetArrayLength(typeof(GlobalDatabase.BingoCallerAnim), "sprites", 5);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "ballTextSprites", 75);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "numberBallBackTints", 5);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "rainbowColors", 7);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "patternTextures", 1);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "gradientSprites", 1);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "callersSFX", 3);
		Engine.SetArrayLength(typeof(CallerSFX), "numbers", 75);
		Engine.SetArrayLength(typeof(CallerSFX), "bingoLetters", 5);
		Engine.SetArrayLength(typeof(CallerSFX), "bingoLettersLengths", 5);
		Engine.SetArrayLength(typeof(CallerSFX), "positives", 1);
		Engine.SetArrayLength(typeof(CallerSFX), "negatives", 1);
		Engine.SetArrayLength(typeof(CallerSFX), "getReadys", 1);

		// the zone background scenes, behind the menus and the game
		for (int i = 1; i <= GlobalDatabase.GetAsset().levelInfo.Count; i++)
		{
			Engine.RegisterScene("ZoneOverlay_" + i, typeof(Pop_ZoneOverlay));
		}
		Engine.RegisterScene("ZoneOverlay_MegaBingo", typeof(Pop_ZoneOverlay_MegaBingo));
		Engine.OnCreated<Pop_ZoneBackgroundLoader>(l => typeof(Pop_ZoneBackgroundLoader).GetField("zoneBaseName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(l, "ZoneOverlay_"));
		Engine.OnCreated<Pop_ZoneBackgroundLoaderInGame>(l => typeof(Pop_ZoneBackgroundLoaderInGame).GetField("zoneBaseName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(l, "ZoneOverlay_"));
		Engine.OnCreated<Pop_ZoneOverlay>(z => Engine.AddPlaceholder<Canvas>(z, "Canvas"));
		Engine.OnCreated<Pop_ZoneOverlay_MegaBingo>(z => Engine.AddPlaceholder<Canvas>(z, "Canvas"));

		// the scenes' links to the shared assets
		Engine.OnCreated<MonoBehaviour>(c =>
		{
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.FieldType == typeof(Pop_Buyables)) f.SetValue(c, GlobalDatabase.GetAsset().buyablesDatabase);
				if (f.FieldType == typeof(Pop_TaskController)) f.SetValue(c, GlobalDatabase.GetAsset().taskController);
			}
		});

		// the hub's zones
		Engine.SetArrayLength(typeof(Pop_LevelSelectItem), "pictureImages", 5);
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			for (int i = 0; i < GlobalDatabase.GetAsset().levelInfo.Count; i++)
			{
				ls.levelGroup.selectableItems.Add(Engine.AddPlaceholder<Pop_LevelSelectItem>(ls, "level_" + i));
			}
		});

		// J3-J12: the bingo round
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards1", 1);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards2", 2);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4_all", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards12", 12);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "pregameCountdownSpriteGOs", 4);
		Engine.SetArrayLength(typeof(BingoPowerupHolder), "segmentSprites", 7);
		Engine.SetArrayLength(typeof(UI_Powerups), "currentDrawList", 3);
		Engine.SetArrayLength(typeof(PowerupSelected), "scarcityGOs", 3);

		// J13-J23: side games, tasks, treasure and rewards
		Engine.SetArrayLength(typeof(UI_LevelAndValueBox2), "imageSprites", 5);
		Engine.SetArrayLength(typeof(UI_RewardHolderItem2), "imageSprites", 5);
		Engine.SetArrayLength(typeof(Pop_RewardOverlay), "rewardSpritesUI", 5);
		Engine.SetArrayLength(typeof(UI_SlotMachine), "slots", 3);
		Engine.SetArrayLength(typeof(UI_SlotMachine), "fruitSprites", 6);
		Engine.SetArrayLength(typeof(UI_SlotMachine), "payoutSprites", 3);
		Engine.SetArrayLength(typeof(Slots_PayoutBox), "lineBoxes", 6);
		Engine.SetArrayLength(typeof(Slots_PayoutLineBox), "fruitImages", 3);
		Engine.SetArrayLength(typeof(Slots_PayoutLineBox), "questionMarkImages", 3);
		Engine.OnCreated<UI_SlotMachine>(s => typeof(UI_SlotMachine).GetField("maxBetLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s, 5));
		Engine.OnCreated<UI_SlotMachineSlot>(s => s.initialSpinSpeed = 40);

		// J24-J28: shop and purchases

		// J29-J38: accounts and online

		// J39-J42: around the screens
	}

	// Loads the start-up scene; its components open the level-select hub.
	public static void Start()
	{
		RegisterScenes();
		UnityEngine.SceneManagement.SceneManager.LoadScene(StartupScene);
		Engine.Advance(1.0f);
	}

	public static void Main(string[] args)
	{
		Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!RunCommand(line.Trim()))
			{
				break;
			}
		}
	}

	// Runs one command; false on quit.
	public static bool RunCommand(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		Console.WriteLine("> " + line);
		string[] parts = line.Split(' ', 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "screen":
				Console.Write(Screen());
				break;
			case "click":
				if (!Engine.Click(arg))
				{
					Console.WriteLine("no object named " + arg);
				}
				Engine.Step();
				break;
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
				Engine.Step();
				break;
			case "wait":
				Engine.Advance(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: screen, click NAME, key KEY, wait SECONDS, quit");
				break;
		}
		return true;
	}

	// The open screens with their visible texts and buttons.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("coins " + GameVars.GetCash() + ", gems " + GameVars.bingo.GetGems() + ", xp level " + GameVars.bingo.GetXPLevel());
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			sb.AppendLine("[" + scene.name + "]");
			foreach (GameObject root in scene.GetRootGameObjects().Where(go => go.activeInHierarchy))
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					string text = t.GetComponent<TMPro.TMP_Text>()?.text;
					if (!string.IsNullOrEmpty(text))
					{
						sb.AppendLine("  " + Path(t) + ": " + text);
					}
					if (t.name.EndsWith("GO"))
					{
						sb.AppendLine("  (shown) " + Path(t));
					}
					var button = t.GetComponent<UnityEngine.UI.Button>();
					if (button != null && button.interactable)
					{
						sb.AppendLine("  (button) " + Path(t));
					}
				}
			}
		}
		return sb.ToString();
	}

	static string Path(Transform t)
	{
		string path = t.name;
		while (t.parent != null)
		{
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
}
