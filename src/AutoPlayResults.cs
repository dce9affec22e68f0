/*
 * Runs an automated bingo play simulation and records its results. The bingo controller calls
 * StartLevel before each round to choose the zone, cards, bet and powerup draw. It calls
 * LevelComplete afterwards, which folds stickers, picture pieces, task rewards, XP and zone
 * unlocks into running totals and averages. Awake, StartLevel and Update do nothing unless
 * isActive is set, and an inactive component destroys its object in Start. While autoUpdate is
 * set, each frame redraws the level-up and zone-unlock graphs from the recorded events.
 */
using AdvancedInspector;
using Grapher;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AutoPlayResults : MonoBehaviour, IDataChanged
{
	public event GenericEventHandler OnDataChanged;

	public void DataChanged()
	{
	}

	private void Update()
	{
		if (!this.isActive)
		{
			return;
		}
		if (this.autoUpdate)
		{
			this.DoUpdate();
		}
	}

	/// <summary>
	/// Raises OnDataChanged, then builds a fresh graph for each linked renderer from every recorded
	/// event; an unlinked renderer is skipped. Each call starts from an empty Grapher, so points
	/// never pile up across frames.
	/// </summary>
	private void DoUpdate()
	{
		if (this.OnDataChanged != null)
		{
			this.OnDataChanged();
		}
		if (this.levelUpGraphRenderer != null)
		{
			Grapher.Grapher grapher = new Grapher.Grapher();
			grapher.Init();
			for (int i = 0; i < this.autoPlayLevelUps.Count; i++)
			{
				// X is the simulated time of the event and Y is the new XP level.
				grapher.Add(this.autoPlayLevelUps[i].time, this.autoPlayLevelUps[i].levelIndex);
			}
			this.levelUpGraphRenderer.DoRender(grapher);
		}
		if (this.zoneUnlockGraphRenderer != null)
		{
			Grapher.Grapher grapher = new Grapher.Grapher();
			grapher.Init();
			for (int j = 0; j < this.autoPlayZoneUnlocks.Count; j++)
			{
				// Here Y is the new highest open zone index, stored in the same levelIndex field.
				grapher.Add(this.autoPlayZoneUnlocks[j].time, this.autoPlayZoneUnlocks[j].levelIndex);
			}
			this.zoneUnlockGraphRenderer.DoRender(grapher);
		}
	}

	[Inspect]
	private void Refresh()
	{
		this.DoUpdate();
	}

	[Inspect]
	private void TakeSnapshot()
	{
		// The three values are structs, so the snapshot holds copies that later rounds leave
		// unchanged.
		this.snapshots.Add(new AutoPlaySnapshot
		{
			summary = this.summary,
			totals = this.totals,
			average = this.average
		});
	}

	[Inspect]
	private void Stop()
	{
		LevelController_Bingo.Inst().useAutoPlay = false;
	}

	[Inspect]
	private void ClearAndStart()
	{
		// Clearing first makes the new run start from empty lists and zeroed totals.
		this.Clear();
		LevelController_Bingo.Inst().useAutoPlay = true;
	}

	public void Start()
	{
		// Awake runs before Start, so an inactive instance has already skipped its setup by the
		// time it is destroyed here.
		if (!this.isActive)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void Awake()
	{
		if (!this.isActive)
		{
			return;
		}
		// Clear creates the lists that LevelComplete and DoUpdate write to, so it must run before
		// any round.
		this.Clear();
		if (this.doClearSaveAtStart)
		{
			// Optionally resets the game variables and saves that reset state, so the run begins
			// from a fresh game state.
			GameVars.Reset();
			SaveData.LocalSaveAll();
			GameVars.bingo.ResetDailyBonuses();
			GameVars.bingo.ResetWeeklyBonuses();
		}
	}

	private void Clear()
	{
		this.items = new List<AutoPlayResultsItem>();
		this.summary.Clear();
		this.autoPlayLevelUps = new List<AutoPlayLevelUp>();
		this.autoPlayZoneUnlocks = new List<AutoPlayLevelUp>();
		this.zonesNumPlayed = new SerializableIntArray();
		this.autoPlayRewards = new List<AutoPlayReward>();
		this.dailyTaskSecondsTaken = 0;
		this.weeklyTaskSecondsTaken = 0;
	}

	/// <summary>
	/// Advances the simulated clocks for daily and weekly bonus resets by one round's seconds. When
	/// a clock reaches its threshold, it returns to zero and the bonuses reset, and any overshoot
	/// is dropped. For example, with a 600-second threshold, 590 plus a 30-second round triggers a
	/// reset and the extra 20 seconds are lost. A threshold of zero or less resets every round.
	/// </summary>
	private void UpdateTaskClear(int timeToAdd)
	{
		this.dailyTaskSecondsTaken += timeToAdd;
		if (this.dailyTaskSecondsTaken >= this.dailyTaskResetTimeSeconds)
		{
			this.dailyTaskSecondsTaken = 0;
			GameVars.bingo.ResetDailyBonuses();
		}
		this.weeklyTaskSecondsTaken += timeToAdd;
		if (this.weeklyTaskSecondsTaken >= this.weeklyTaskResetTimeSeconds)
		{
			this.weeklyTaskSecondsTaken = 0;
			GameVars.bingo.ResetWeeklyBonuses();
		}
	}

	public void StartLevel()
	{
		if (!this.isActive)
		{
			return;
		}
		// Zone 0 is used when playType matches neither case.
		GameVars.bingo.saveState.zoneIndex = 0;
		if (this.playType == AutoPlayResults.PlayType.NewZonesFirst)
		{
			GameVars.bingo.saveState.zoneIndex = this.GetHighestAvailableZone();
		}
		else if (this.playType == AutoPlayResults.PlayType.CompleteEachZoneFirst)
		{
			GameVars.bingo.saveState.zoneIndex = this.GetLowestAvailableZoneWithPicturesRemaining();
		}
		// Counts the rounds started in each zone.
		this.zonesNumPlayed[GameVars.bingo.saveState.zoneIndex] = this.zonesNumPlayed[GameVars.bingo.saveState.zoneIndex] + 1;
		GameVars.bingo.saveState.numCardsIndex = 1;
		// Once the simulated XP level reaches 5, rounds use card index 3 and bet level 4 instead
		// of 1 and 2.
		if (this.summary.xpLevel >= 5)
		{
			GameVars.bingo.saveState.numCardsIndex = 3;
		}
		GameVars.bingo.betLevel = 2;
		if (this.summary.xpLevel >= 5)
		{
			GameVars.bingo.betLevel = 4;
		}
		// The play cost is read after the card count and bet are set for this round.
		this.summary.gemsSpent += GameVars.bingo.GetPlayCost();
		int standardDrawCost = GameVars.bingo.GetPowerupDrawCost(0);
		int premiumDrawCost = GameVars.bingo.GetPowerupDrawCost(1);
		// The list is replaced before the None case returns, so no powerups carry over from the
		// previous round.
		GameVars.bingo.levelPowerups = new List<int>();
		if (this.powerupDrawType == AutoPlayResults.PowerupDrawType.None)
		{
			return;
		}
		if (this.powerupDrawType == AutoPlayResults.PowerupDrawType.Standard)
		{
			// Standard and Premium draws charge without checking the balance, so totalCoins can go
			// negative.
			this.summary.totalCoins -= standardDrawCost;
			this.summary.coinsSpent += standardDrawCost;
			foreach (int powerupIndex in GameVars.bingo.GetPowerupDraw(0).powerupIndices)
			{
				GameVars.bingo.levelPowerups.Add(powerupIndex);
			}
			return;
		}
		if (this.powerupDrawType == AutoPlayResults.PowerupDrawType.Premium)
		{
			this.summary.totalCoins -= premiumDrawCost;
			this.summary.coinsSpent += premiumDrawCost;
			foreach (int powerupIndex in GameVars.bingo.GetPowerupDraw(1).powerupIndices)
			{
				GameVars.bingo.levelPowerups.Add(powerupIndex);
			}
			return;
		}
		// Spend1 buys the dearest draw the balance covers. With 150 coins, a premium cost of 200
		// and a standard cost of 100, it buys standard; below 100 coins it buys nothing.
		if (this.powerupDrawType == AutoPlayResults.PowerupDrawType.Spend1)
		{
			int drawCost = 0;
			int drawTypeToUse = -1;
			if (this.summary.totalCoins >= premiumDrawCost)
			{
				drawCost = premiumDrawCost;
				drawTypeToUse = 1;
			}
			else if (this.summary.totalCoins >= standardDrawCost)
			{
				drawCost = standardDrawCost;
				drawTypeToUse = 0;
			}
			if (drawTypeToUse != -1)
			{
				this.summary.totalCoins -= drawCost;
				this.summary.coinsSpent += drawCost;
				foreach (int powerupIndex in GameVars.bingo.GetPowerupDraw(drawTypeToUse).powerupIndices)
				{
					GameVars.bingo.levelPowerups.Add(powerupIndex);
				}
			}
		}
	}

	/// <summary>
	/// Returns the last zone whose XpLevel minus one is at most the simulated XP level, so a zone
	/// needing level 6 counts as open at level 5. Every entry is checked, so a later zone can win
	/// even when an earlier one does not qualify. Returns 0 when no zone qualifies.
	/// </summary>
	public int GetHighestAvailableZone()
	{
		int result = 0;
		int count = GlobalDatabase.GetAsset().levelInfo.Count;
		for (int i = 0; i < count; i++)
		{
			LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo[i];
			if (this.summary.xpLevel >= levelInfo.XpLevel - 1)
			{
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Scans zones in order and returns the first open one, by the same XP rule, whose puzzle
	/// pieces are not yet complete for its reward group. When every open zone is complete, it falls
	/// back to the highest open zone.
	/// </summary>
	public int GetLowestAvailableZoneWithPicturesRemaining()
	{
		int count = GlobalDatabase.GetAsset().levelInfo.Count;
		for (int i = 0; i < count; i++)
		{
			LevelInfo levelInfo = GlobalDatabase.GetAsset().levelInfo[i];
			LevelAndValue numPuzzlePiecesLevelAndValue = GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(i);
			RewardGroup rewardGroup = GlobalDatabase.GetAsset().levelInfo[i].rewardGroup;
			if (this.summary.xpLevel >= levelInfo.XpLevel - 1 && !numPuzzlePiecesLevelAndValue.IsComplete(rewardGroup))
			{
				return i;
			}
		}
		return this.GetHighestAvailableZone();
	}

	/// <summary>
	/// Rewards are gathered first, so their round and time stamps still show the previous round
	/// count and total time. Instant cherries and coins are added to this round's item before it is
	/// stored, so they count toward totals and payouts. Daily cherries only add to totalDailyGems.
	/// </summary>
	public void LevelComplete(AutoPlayResultsItem item)
	{
		List<AutoPlayReward> thisRoundRewards = new List<AutoPlayReward>();
		if (this.doStickers)
		{
			this.DoStickers(ref thisRoundRewards);
		}
		this.DoPictureReveals(ref thisRoundRewards);
		this.DoTasks(ref thisRoundRewards);
		foreach (AutoPlayReward autoPlayReward in thisRoundRewards)
		{
			if (autoPlayReward.rewardType == RewardType.InstantCherries)
			{
				item.gems += autoPlayReward.rewardValue;
			}
			if (autoPlayReward.rewardType == RewardType.InstantCoins)
			{
				item.coins += autoPlayReward.rewardValue;
			}
			if (autoPlayReward.rewardType == RewardType.DailyCherries)
			{
				this.summary.totalDailyGems += autoPlayReward.rewardValue;
			}
		}
		// The round's time is truncated to whole seconds for the bonus reset clocks.
		this.UpdateTaskClear((int)item.time.time);
		this.summary.totalXP += (int)item.xp;
		int previousXpLevel = this.summary.xpLevel;
		this.summary.xpLevel = GameVars.bingo.GetXPLevel(this.summary.totalXP);
		if (previousXpLevel != this.summary.xpLevel)
		{
			// The entry is stamped with the total time before this round, because timeSpent is
			// only updated further down.
			this.autoPlayLevelUps.Add(new AutoPlayLevelUp(this.summary.xpLevel, this.summary.timeSpent.time));
		}
		int previousHighestZoneUnlocked = this.summary.highestZoneUnlocked;
		this.summary.highestZoneUnlocked = this.GetHighestAvailableZone();
		if (this.summary.highestZoneUnlocked != previousHighestZoneUnlocked)
		{
			this.autoPlayZoneUnlocks.Add(new AutoPlayLevelUp(this.summary.highestZoneUnlocked, this.summary.timeSpent.time));
		}
		this.items.Add(item);
		// Totals are rebuilt from every stored round, so the cost of each call grows with the
		// number of rounds.
		this.totals = default(AutoPlayResultsItem);
		this.totals.Clear();
		foreach (AutoPlayResultsItem adder in this.items)
		{
			this.totals.Add(adder);
		}
		// Copying the struct leaves totals intact while average is divided. The count is at least
		// one because the item was just added.
		this.average = this.totals;
		this.average.Divide(this.items.Count);
		this.summary.roundsPlayed = this.items.Count;
		this.summary.timeSpent.time = this.totals.time.time;
		this.summary.totalCoins += (int)item.coins;
		this.summary.coinsWon = (int)this.totals.coins;
		this.summary.gemsWon = (int)this.totals.gems;
		this.summary.gemsPayoutPercent = 100f;
		this.summary.coinsPayoutPercent = 100f;
		// Payout is coins won as a percentage of coins spent. For example, winning 300 after
		// spending 400 gives 100 / 400 * 300 = 75. With nothing spent, the value stays at 100.
		if (this.summary.coinsSpent != 0)
		{
			this.summary.coinsPayoutPercent = 100f / this.summary.coinsSpent * this.summary.coinsWon;
		}
		if (this.summary.gemsSpent != 0)
		{
			this.summary.gemsPayoutPercent = 100f / this.summary.gemsSpent * this.summary.gemsWon;
		}
	}

	private void DoTasks(ref List<AutoPlayReward> thisRoundRewards)
	{
		foreach (Pop_TaskDef taskDef in this.taskController.GetReportingForRound())
		{
			// Each task reported for this round becomes a reward worth the task's own value, with
			// the type of the task's reward.
			AutoPlayReward item = AutoPlayReward.NewFromTaskItem("Tasks", this.summary.roundsPlayed, this.summary.timeSpent.time, taskDef);
			this.autoPlayRewards.Add(item);
			thisRoundRewards.Add(item);
		}
	}

	/// <summary>
	/// Moves the current zone's pending puzzle pieces into its piece count one at a time, reducing
	/// the pending count for each. When adding a piece returns true, the reward-group item at index
	/// level minus one is recorded. The loop then stops by pushing i past its limit, so any
	/// remaining pieces stay pending for later rounds.
	/// </summary>
	private void DoPictureReveals(ref List<AutoPlayReward> thisRoundRewards)
	{
		if (!this.isActive)
		{
			return;
		}
		RewardGroup rewardGroup = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.saveState.zoneIndex].rewardGroup;
		LevelAndValue numPuzzlePiecesLevelAndValue = GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(GameVars.bingo.saveState.zoneIndex);
		int newPieces = GameVars.bingo.saveState.levelNewPiecesToReveal[GameVars.bingo.saveState.zoneIndex];
		for (int i = 0; i < newPieces; i++)
		{
			SerializableIntArray piecesToReveal = GameVars.bingo.saveState.levelNewPiecesToReveal;
			int zoneIndex = GameVars.bingo.saveState.zoneIndex;
			piecesToReveal[zoneIndex] = piecesToReveal[zoneIndex] - 1;

			if (numPuzzlePiecesLevelAndValue.AddValueWithRewardGroup(1, rewardGroup, true))
			{
				RewardItem rewardItem = rewardGroup.items[numPuzzlePiecesLevelAndValue.level - 1];
				AutoPlayReward item = AutoPlayReward.NewFromRewardItem("Picture", this.summary.roundsPlayed, this.summary.timeSpent.time, rewardItem);
				this.autoPlayRewards.Add(item);
				thisRoundRewards.Add(item);
				i = 999999;
			}
		}
	}

	/// <summary>
	/// Turns the collected sticker score into rewards from the current sticker reward group. It
	/// then resets the collected stickers, so the next round starts counting from none.
	/// </summary>
	private void DoStickers(ref List<AutoPlayReward> thisRoundRewards)
	{
		int numStickersToAddScore = GameVars.bingo.GetNumStickersToAddScore();
		int stickerGroupIndex = GameVars.bingo.GetStickerGroupIndex();
		RewardGroup rewardGroup = GlobalDatabase.GetAsset().stickersDatabase.rewardGroups[stickerGroupIndex];
		foreach (RewardItem rewardItem in GameVars.bingo.AdvanceStickerRewardItems(numStickersToAddScore, rewardGroup))
		{
			AutoPlayReward item = AutoPlayReward.NewFromRewardItem("Sticker", this.summary.roundsPlayed, this.summary.timeSpent.time, rewardItem);
			this.autoPlayRewards.Add(item);
			thisRoundRewards.Add(item);
		}
		GameVars.bingo.ResetCollectedStickers();
	}

	[Group("Settings")]
	public AutoPlayResults.PlayType playType = AutoPlayResults.PlayType.NewZonesFirst;

	[Group("Links")]
	[SerializeField]
	private Grapher.GraphRenderer levelUpGraphRenderer;

	[Group("Links")]
	[SerializeField]
	private Grapher.GraphRenderer zoneUnlockGraphRenderer;

	[Group("Settings")]
	[SerializeField]
	public Pop_TaskController taskController;

	[Group("Settings")]
	public int dailyTaskResetTimeSeconds;

	[Group("Settings")]
	public int weeklyTaskResetTimeSeconds;

	[Group("Settings")]
	public int autoPlayNumBallsPerFrame = 3;

	[Group("Settings")]
	public bool autoUpdate = true;

	[Group("Settings")]
	public AutoPlayResults.PowerupDrawType powerupDrawType;

	/// <summary>
	/// When false, the component skips its setup and destroys its object in Start.
	/// </summary>
	[Group("Settings")]
	public bool isActive;

	[Group("Settings")]
	public bool doClearSaveAtStart;

	[Group("Settings")]
	public bool doStickers;

	/// <summary>
	/// Filled only by TakeSnapshot; Clear leaves this list alone.
	/// </summary>
	public List<AutoPlaySnapshot> snapshots;

	/// <summary>
	/// Every completed round in order; totals and average are recomputed from this list.
	/// </summary>
	private List<AutoPlayResultsItem> items;

	public AutoPlayResultsItem totals;

	public AutoPlayResultsItem average;

	public List<AutoPlayLevelUp> autoPlayLevelUps;

	public List<AutoPlayLevelUp> autoPlayZoneUnlocks;

	public List<AutoPlayReward> autoPlayRewards;

	public AutoPlaySummary summary;

	private SerializableIntArray zonesNumPlayed;

	/// <summary>
	/// Simulated seconds since the last daily bonus reset; weeklyTaskSecondsTaken does the same for
	/// the weekly reset.
	/// </summary>
	private int dailyTaskSecondsTaken;

	private int weeklyTaskSecondsTaken;

	public enum PlayType
	{
		CompleteEachZoneFirst,
		NewZonesFirst
	}

	public enum PowerupDrawType
	{
		None,
		Standard,
		Premium,
		Spend1
	}
}
