// The start: registers the scene table, loads the start-up scene, then reads the player's commands
// (screen, click NAME, key KEY, wait SECONDS, quit) from standard input or from a file named as the argument.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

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

		Engine.RegisterScene("pop_scene_level_select", typeof(Pop_LevelSelect));
		Engine.RegisterScene("pop_scene_pre_level", typeof(Pop_PreLevel));
		Engine.RegisterScene("pop_scene_pre_level_megabingo", typeof(Pop_PreLevel_MegaBingo));
		Engine.RegisterScene("pop_scene_powerups", typeof(UI_Powerups));
		Engine.RegisterScene("pop_scene_game_traditional", typeof(LevelController_Bingo), typeof(HUDControllerScript));
		Engine.RegisterScene("pop_scene_level_over", typeof(UI_LevelOver));
		Engine.RegisterScene("pop_scene_picture_revealer", typeof(UI_PictureRevealer));
		Engine.RegisterScene("pop_scene_daily_ball_bonus", typeof(Pop_DailyBallBonus));
		Engine.RegisterScene("pop_scene_chatroom", typeof(Pop_Chatroom));
		Engine.RegisterScene("pop_scene_slot_machine", typeof(UI_SlotMachine));
		Engine.RegisterScene("pop_scene_gifts", typeof(UI_Gifts));
		Engine.RegisterScene("pop_scene_the_mine", typeof(Pop_TheMine));
		Engine.RegisterScene("pop_scene_stickers", typeof(UI_Stickers));
		Engine.RegisterScene("pop_scene_treasure", typeof(UI_Treasure));
		Engine.RegisterScene("pop_scene_wheeloffortune", typeof(UI_WheelOfFortune));
		Engine.RegisterScene("pop_scene_daily_tasks", typeof(Pop_DailyTasks));
		Engine.RegisterScene("pop_scene_image_selector", typeof(Pop_ImageSelector));
		Engine.RegisterScene("pop_scene_creature_collection", typeof(UI_CreatureCollection));
		Engine.RegisterScene("pop_scene_shop", typeof(UI_Shop));
		Engine.RegisterScene("pop_scene_bingo_league", typeof(Pop_BingoHighScoreTable));
		Engine.RegisterScene("pop_scene_score_table", typeof(Pop_XPHighScoreTable));
		Engine.RegisterScene("pop_scene_buy_coins_overlay", typeof(UI_BuyCoinsOverlay));
		Engine.RegisterScene("pop_scene_buy_gems_overlay", typeof(UI_BuyGemsOverlay));
		Engine.RegisterScene("pop_scene_buy_special_offer_overlay", typeof(UI_BuySpecialOfferOverlay));
		Engine.RegisterScene("pop_scene_subscription_overlay", typeof(UI_SubscriptionOverlay));
		Engine.RegisterScene("UI_HelpOverlay", typeof(UI_HelpOverlay));

		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards1", 1);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards2", 2);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4_all", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards12", 12);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "pregameCountdownSpriteGOs", 4);
		Engine.SetArrayLength(typeof(BingoPowerupHolder), "segmentSprites", 7);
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
		var screens = Engine.Objects.Where(go => go.activeInHierarchy && go.transform.parent == null
			&& (go.GetComponent<UI_Screen_Base>() != null || go.GetComponent<UI_Overlay_Base>() != null));
		foreach (GameObject root in screens)
		{
			sb.AppendLine("[" + root.name + "]");
			foreach (Transform t in root.GetComponentsInChildren<Transform>())
			{
				string text = t.GetComponent<TMPro.TMP_Text>()?.text;
				if (!string.IsNullOrEmpty(text))
				{
					sb.AppendLine("  " + Path(t, root.transform) + ": " + text);
				}
				var button = t.GetComponent<UnityEngine.UI.Button>();
				if (button != null && button.interactable)
				{
					sb.AppendLine("  (button) " + Path(t, root.transform));
				}
			}
		}
		return sb.ToString();
	}

	static string Path(Transform t, Transform root)
	{
		string path = t.name;
		while (t.parent != null && t != root)
		{
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
}
