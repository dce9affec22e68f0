/*
 * Holds the game's art and all of its imported game data in one asset. GetAsset loads the asset
 * from Resources on first use and imports the shipped JSON file at once, by stepping through
 * ImportJsonCR to its end. LoadWWWCR downloads a newer copy of the same JSON and imports it again
 * as a coroutine. Progress goes into fillAmt: the download fills 0 to 0.5 and the import steps
 * fill the rest. ImportJsonCR parses the text once, rebuilds each sheet group whose option is set,
 * and yields once after each group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

// The game's one database: the art, and the game data imported from the data file (the spreadsheet's sheets as JSON)
[CreateAssetMenu]
public class GlobalDatabase : ScriptableObject
{
	[Serializable]
	public class BingoCallerAnim
	{
		// 0-1 idle, 2-4 talking
		public Sprite[] sprites;
	}

	/// <summary>
	/// Read from Application.streamingAssetsPath when the asset is first loaded.
	/// </summary>
	const string dataFileName = "GlobalDatabase.json";
	/// <summary>
	/// A Levels row whose GameType equals this goes to levelInfo_MegaBingo; every other row goes to
	/// levelInfo.
	/// </summary>
	const string gameTypeMegaBingo = "MEGABINGO";
	/// <summary>
	/// Equals the thirteen NextImportStep yields in ImportJsonCR. If a group is added without
	/// raising this, Lerp clamps and the bar reaches 1 before the import ends.
	/// </summary>
	const int numImportSteps = 13;

	// ART AND SOUND
	[SerializeField] public AudioMixer audioMixer;
	[SerializeField] public AudioClip[] uiMusicClips;
	[SerializeField] public BingoCallerAnim[] bingoCallerAnims;
	/// <summary>
	/// Replaced on import from the PictureRevealSizes sheet. Each entry is a picture's width and
	/// height in tiles.
	/// </summary>
	[SerializeField] public List<IntVector2> pictureRevealSizes = new List<IntVector2>();

	// IMPORTED
	[SerializeField] public BingoGlobalDatabase bingoGlobalDatabase = new BingoGlobalDatabase();
	/// <summary>
	/// Non-mega levels in sheet order. A Pictures row's LevelIndex indexes this list, so it counts
	/// only non-mega rows.
	/// </summary>
	[SerializeField] public List<LevelInfo> levelInfo = new List<LevelInfo>();
	[SerializeField] public List<LevelInfo> levelInfo_MegaBingo = new List<LevelInfo>();
	[SerializeField] public RewardGroup megaRewardGroup = new RewardGroup();
	[SerializeField] public PowerupDatabase powerupDatabase = new PowerupDatabase();
	[SerializeField] public StickersDatabase stickersDatabase = new StickersDatabase();
	/// <summary>
	/// Can be null in the asset; the shop import creates one when it is missing.
	/// </summary>
	[SerializeField] public Pop_Buyables buyablesDatabase;
	/// <summary>
	/// Can be null in the asset; the tasks import creates one when it is missing.
	/// </summary>
	[SerializeField] public Pop_TaskController taskController;
	[SerializeField] public List<JsonImport_IAP> iapData = new List<JsonImport_IAP>();
	[SerializeField] public List<JsonImport_XpIapBonuses> xpIapBonusInfo = new List<JsonImport_XpIapBonuses>();
	[SerializeField] public List<JsonImport_XpIapLevels> xpIapLevelUpInfo = new List<JsonImport_XpIapLevels>();
	[SerializeField] public XPDatabase xpDatabase = new XPDatabase();
	[SerializeField] public List<SlotMachinePayout> slotsPayouts = new List<SlotMachinePayout>();
	[SerializeField] public List<int> slotsReels = new List<int>();
	[SerializeField] public RewardGroup slotMachineRewardGroup = new RewardGroup();
	[SerializeField] public RewardGroup wheelOfFortuneRewardGroup = new RewardGroup();
	[SerializeField] public RewardGroup creatureRewardGroup = new RewardGroup();
	[SerializeField] public List<TreasureDatabaseItem> treasureItems = new List<TreasureDatabaseItem>();

	// LOADING FROM THE SERVER: 0 idle, 1 loading, 2 done
	[NonSerialized] public int importJsonWWWState;
	/// <summary>
	/// Progress from 0 to 1 for a loading bar, set by LoadWWWCR and NextImportStep.
	/// </summary>
	[NonSerialized] public float fillAmt;

	static GlobalDatabase instance;
	/// <summary>
	/// Counts finished import groups. ImportJsonCR resets it to 0.
	/// </summary>
	int importStep;
	/// <summary>
	/// Where the import's share of the bar starts: 0 for the shipped file, 0.5 after a download.
	/// </summary>
	float importFillFrom;

	// ========================================================
	public static GlobalDatabase GetAsset()
	{
		// Only the first call loads and imports; later calls return the cached object with
		// whatever a server load has put into it since.
		if (instance == null)
		{
			instance = Resources.Load<GlobalDatabase>("GlobalDatabase");
			instance.ImportShippedData();
		}
		return instance;
	}

	// ========================================================
	public AudioClip GetMusicClipByName(string clipName)
	{
		if (string.IsNullOrEmpty(clipName))
		{
			return null;
		}
		return Resources.Load<AudioClip>(clipName);
	}

	// ========================================================
	// the number of tiles of a picture of this size
	public int GetPictureRevealSize(int sizeIndex)
	{
		// sizeIndex must be a valid index into pictureRevealSizes. For example, a 4 by 3 entry
		// gives 12 tiles.
		IntVector2 size = pictureRevealSizes[sizeIndex];
		return size.x * size.y;
	}

	// ========================================================
	void ImportShippedData()
	{
		string path = Path.Combine(Application.streamingAssetsPath, dataFileName);
		// With no file, the values serialized in the asset stay as they are.
		if (!File.Exists(path))
		{
			Debug.LogError("GlobalDatabase: no data file at " + path);
			return;
		}

		// The default options decide which groups are imported, and the bar starts at 0.
		IEnumerator import = ImportJsonCR(File.ReadAllText(path), new SpreadsheetImportOptions(), 0f);
		// Each yield returns null and nothing waits on it, so the whole import runs before
		// GetAsset returns.
		while (import.MoveNext())
		{
		}
	}

	// ========================================================
	// loads the data file from the server and imports it again
	public IEnumerator LoadWWWCR(SpreadsheetImportOptions options)
	{
		// Stays 1 until the download and import both end, whether they succeed or fail.
		importJsonWWWState = 1;
		fillAmt = 0f;

		WWW www = new WWW(HostSettings.DataUrl);
		while (!www.isDone)
		{
			// The download covers the first half of the bar, so 60% downloaded shows as 0.3.
			fillAmt = www.progress * 0.5f;
			yield return null;
		}

		// On a failed download no data changes, yet the state still ends at 2 and fillAmt at 1.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("GlobalDatabase LoadWWWCR ERROR " + www.error);
		}
		else
		{
			fillAmt = 0.5f;
			yield return null;
			// Yielding the IEnumerator makes the coroutine run the import to its end before going
			// on; its steps fill 0.5 to 1.
			yield return ImportJsonCR(www.text, options, 0.5f);
		}
		www.Dispose();

		fillAmt = 1f;
		importJsonWWWState = 2;
	}

	// ========================================================
	object NextImportStep()
	{
		importStep++;
		// Example: from 0.5, after 6 of 13 steps, fillAmt is 0.5 + 0.5 × 6/13 ≈ 0.73.
		fillAmt = Mathf.Lerp(importFillFrom, 1f, (float)importStep / numImportSteps);
		return null;
	}

	// ========================================================
	List<T> GetRows<T>(JSONObject wholeThing, string sheetName)
	{
		List<T> rows = new List<T>();
		// With a missing sheet the error is logged and the list comes back empty, so the matching
		// data ends up empty instead of keeping its old rows.
		JSONObject sheet = wholeThing[sheetName];
		if (sheet == null)
		{
			Debug.LogError("GlobalDatabase import: no sheet " + sheetName);
			return rows;
		}
		for (int i = 0; i < sheet.Count; i++)
		{
			// Each row object is turned back into text and parsed by JsonUtility, so the sheet's
			// column names must match T's field names.
			rows.Add(JsonUtility.FromJson<T>(sheet[i].ToString()));
		}
		return rows;
	}

	// ========================================================
	RewardGroup NewRewardGroup(string id)
	{
		RewardGroup rg = new RewardGroup();
		rg.Reset(id);
		return rg;
	}

	// ========================================================
	// one sheet group at a time, as the options say
	IEnumerator ImportJsonCR(string json, SpreadsheetImportOptions options, float fillFrom)
	{
		// Parsed once; every group below reads its sheets from this object.
		JSONObject wholeThing = new JSONObject(json);
		importStep = 0;
		importFillFrom = fillFrom;

		// A group whose option is off keeps its previous data but still counts a step, so progress
		// stays in line.
		if (options.xp)
		{
			xpIapLevelUpInfo = GetRows<JsonImport_XpIapLevels>(wholeThing, "XpLevels");
			xpIapBonusInfo = GetRows<JsonImport_XpIapBonuses>(wholeThing, "XpIapBonuses");

			xpDatabase.xpLevels = new List<XPUpgradeInfo>();
			foreach (JsonImport_XpUpgradeInfo row in GetRows<JsonImport_XpUpgradeInfo>(wholeThing, "XpUpgrades"))
			{
				XPUpgradeInfo info = new XPUpgradeInfo();
				row.FillCorrespondingData(info);
				xpDatabase.xpLevels.Add(info);
			}
		}
		yield return NextImportStep();

		if (options.powerups)
		{
			List<PowerupDatabaseItem> items = new List<PowerupDatabaseItem>();
			foreach (JsonImport_PowerupData row in GetRows<JsonImport_PowerupData>(wholeThing, "Powerups"))
			{
				PowerupDatabaseItem item = new PowerupDatabaseItem();
				row.FillCorrespondingData(item);
				items.Add(item);
			}
			powerupDatabase.items = items.ToArray();

			powerupDatabase.scarcityData = new List<ScarcityData>();
			foreach (JsonImport_PowerupValues row in GetRows<JsonImport_PowerupValues>(wholeThing, "PowerupValues"))
			{
				ScarcityData data = new ScarcityData();
				row.FillCorrespondingData(data);
				powerupDatabase.scarcityData.Add(data);
			}
		}
		yield return NextImportStep();

		if (options.globals)
		{
			foreach (JsonImport_Globals row in GetRows<JsonImport_Globals>(wholeThing, "Globals"))
			{
				row.FillCorrespondingData(this, bingoGlobalDatabase);
			}
		}
		yield return NextImportStep();

		if (options.levels)
		{
			pictureRevealSizes = GetRows<IntVector2>(wholeThing, "PictureRevealSizes");

			levelInfo = new List<LevelInfo>();
			foreach (JsonImport_LevelInfo row in GetRows<JsonImport_LevelInfo>(wholeThing, "Levels"))
			{
				// Mega rows are skipped here and collected from the same sheet by the megabingo
				// group.
				if (row.GameType != gameTypeMegaBingo)
				{
					LevelInfo li = new LevelInfo();
					row.FillCorrespondingData(li);
					// Each level gets its own reward group, which the Pictures rows below fill.
					li.rewardGroup = NewRewardGroup(li.levelName);
					levelInfo.Add(li);
				}
			}

			// each zone's pictures, in order
			foreach (JsonImport_PictureRewardInfo row in GetRows<JsonImport_PictureRewardInfo>(wholeThing, "Pictures"))
			{
				// Needs the levels group already built in this pass, since it indexes the new
				// levelInfo. An index past its end throws.
				LevelInfo li = levelInfo[row.LevelIndex];
				RewardItem ri = new RewardItem();
				row.FillCorrespondingData(ri);
				// The reward item, image name and file name are added together, so entry i of each
				// belongs to the same picture.
				li.rewardGroup.AddRewardItemClone(ri);
				li.imageNames.Add(row.PictureName);
				li.fileNames.Add(row.FileName);
			}
		}
		yield return NextImportStep();

		if (options.megabingo)
		{
			levelInfo_MegaBingo = new List<LevelInfo>();
			foreach (JsonImport_LevelInfo row in GetRows<JsonImport_LevelInfo>(wholeThing, "Levels"))
			{
				if (row.GameType == gameTypeMegaBingo)
				{
					LevelInfo li = new LevelInfo();
					row.FillCorrespondingData(li);
					levelInfo_MegaBingo.Add(li);
				}
			}

			// A fresh group each import, so reward rows are not added on top of earlier ones.
			megaRewardGroup = NewRewardGroup("MegaBingo");
			foreach (JsonImport_MegaRewardItem row in GetRows<JsonImport_MegaRewardItem>(wholeThing, "MegaRewards"))
			{
				RewardItem ri = new RewardItem();
				row.FillCorrespondingData(ri);
				megaRewardGroup.AddRewardItemClone(ri);
			}
		}
		yield return NextImportStep();

		if (options.wheelOfFortune)
		{
			bingoGlobalDatabase.wheelOfFortuneValues = GetRows<JsonImport_WheelOfFortuneValueItem>(wholeThing, "WheelOfFortuneValues");

			wheelOfFortuneRewardGroup = NewRewardGroup("WheelOfFortune");
			foreach (JsonImport_WheelOfFortuneRewardItem row in GetRows<JsonImport_WheelOfFortuneRewardItem>(wholeThing, "WheelOfFortuneRewards"))
			{
				RewardItem ri = new RewardItem();
				row.FillCorrespondingData(ri);
				wheelOfFortuneRewardGroup.AddRewardItemClone(ri);
			}
		}
		yield return NextImportStep();

		if (options.slots)
		{
			// each fruit: its three of a kind, and how many of it each reel holds
			slotsPayouts = new List<SlotMachinePayout>();
			foreach (JsonImport_SlotsDataItem row in GetRows<JsonImport_SlotsDataItem>(wholeThing, "Slots"))
			{
				SlotMachinePayout payout = new SlotMachinePayout();
				row.FillCorrespondingData(payout);
				slotsPayouts.Add(payout);
			}
			slotsReels = new List<int>();
			// The Slots sheet is read a second time as reel counts, so slotsReels[i] belongs to
			// the same fruit as slotsPayouts[i].
			foreach (JsonImport_SlotReelItem row in GetRows<JsonImport_SlotReelItem>(wholeThing, "Slots"))
			{
				slotsReels.Add(row.GetAmt());
			}

			slotMachineRewardGroup = NewRewardGroup("SlotMachine");
			foreach (JsonImport_SlotsRewardItem row in GetRows<JsonImport_SlotsRewardItem>(wholeThing, "SlotsRewards"))
			{
				RewardItem ri = new RewardItem();
				row.FillCorrespondingData(ri);
				slotMachineRewardGroup.AddRewardItemClone(ri);
			}
		}
		yield return NextImportStep();

		if (options.treasure)
		{
			treasureItems = new List<TreasureDatabaseItem>();
			foreach (JsonImport_TreasureItem row in GetRows<JsonImport_TreasureItem>(wholeThing, "Treasure"))
			{
				TreasureDatabaseItem item = new TreasureDatabaseItem();
				row.FillCorrespondingData(item);
				treasureItems.Add(item);
			}
		}
		yield return NextImportStep();

		if (options.shop)
		{
			if (buyablesDatabase == null)
			{
				// The shop asset is created at runtime only when the database asset has none.
				buyablesDatabase = ScriptableObject.CreateInstance<Pop_Buyables>();
			}
			buyablesDatabase.buyableDefs = new List<Pop_BuyableDef>();
			foreach (JsonImport_ShopItem row in GetRows<JsonImport_ShopItem>(wholeThing, "Shop"))
			{
				Pop_BuyableDef def = new Pop_BuyableDef();
				row.FillCorrespondingData(def);
				buyablesDatabase.buyableDefs.Add(def);
			}
			// Called after the whole list is built, so it sees every definition.
			buyablesDatabase.SetIndices();
		}
		yield return NextImportStep();

		if (options.stickers)
		{
			List<StickersDatabaseItem> items = new List<StickersDatabaseItem>();
			foreach (JsonImport_StickersItem row in GetRows<JsonImport_StickersItem>(wholeThing, "Stickers"))
			{
				StickersDatabaseItem item = new StickersDatabaseItem();
				row.FillCorrespondingData(item);
				items.Add(item);
			}
			stickersDatabase.items = items.ToArray();

			// Each row adds itself to these groups, so the list starts empty.
			stickersDatabase.rewardGroups = new List<RewardGroup>();
			foreach (JsonImport_StickersRewardItem row in GetRows<JsonImport_StickersRewardItem>(wholeThing, "StickersRewards"))
			{
				row.FillCorrespondingData(stickersDatabase.rewardGroups);
			}
		}
		yield return NextImportStep();

		if (options.tasks)
		{
			if (taskController == null)
			{
				// The task asset is created at runtime only when the database asset has none.
				taskController = ScriptableObject.CreateInstance<Pop_TaskController>();
			}
			taskController.dailyTasks = new List<Pop_TaskDef>();
			foreach (JsonImport_TaskItem row in GetRows<JsonImport_TaskItem>(wholeThing, "DailyTasks"))
			{
				Pop_TaskDef task = new Pop_TaskDef();
				row.FillCorrespondingData(task);
				taskController.dailyTasks.Add(task);
			}
			taskController.weeklyTasks = new List<Pop_TaskDef>();
			foreach (JsonImport_TaskItem row in GetRows<JsonImport_TaskItem>(wholeThing, "WeeklyTasks"))
			{
				Pop_TaskDef task = new Pop_TaskDef();
				row.FillCorrespondingData(task);
				taskController.weeklyTasks.Add(task);
			}
		}
		yield return NextImportStep();

		if (options.iap)
		{
			iapData = GetRows<JsonImport_IAP>(wholeThing, "IAP");
		}
		yield return NextImportStep();

		if (options.creatures)
		{
			creatureRewardGroup = NewRewardGroup("Creatures");
			foreach (JsonImport_CreatureRewardItem row in GetRows<JsonImport_CreatureRewardItem>(wholeThing, "Creatures"))
			{
				RewardItem ri = new RewardItem();
				row.FillCorrespondingData(ri);
				creatureRewardGroup.AddRewardItemClone(ri);
			}
		}
		// The thirteenth step brings fillAmt to exactly 1.
		yield return NextImportStep();
	}
}
