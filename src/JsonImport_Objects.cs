/*
 * Converts imported rows into the game's own data objects. Each JsonImport_ class is a
 * serializable record whose public fields hold one row. Its FillCorrespondingData copies those
 * fields into a target the caller supplies, turning text codes into enums through the
 * JsonImportClasses parsers and sprite names into sprites through TNUtils.FindSprite under fixed
 * asset folders. The enum parsers fall back to a default on unknown text, and the bool parser logs
 * an error and returns false, so a bad code becomes a valid value. Many rows end up as RewardItems
 * whose valueNeeded is the threshold LevelAndValue uses to step progress through a RewardGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class JsonImportClasses
{
	/// <summary>
	/// Matching is case-insensitive, so "TRUE" and "True" both give true. Any other text logs an
	/// error and returns false. str must not be null, since ToLower is called on it.
	/// </summary>
	public static bool BoolFromSpreadsheetString(string str)
	{
		string lowerCase = str.ToLower();

		if(lowerCase == "false")
		{
			return false;
		}
		else if(lowerCase == "true")
		{
			return true;
		}

		Debug.LogError("ERROR BoolFromSpreadsheetString  str=" + str);
		return false; // really its an error, but we need to return something valid....
	}

	/// <summary>
	/// Matches are exact and case-sensitive, and unknown text keeps the Normal default, so "rare"
	/// yields Normal, not Rare.
	/// </summary>
	public static GameVars_Bingo.PowerupScarcity ScarcityFromSpreadsheetString(string str)
	{
		GameVars_Bingo.PowerupScarcity scarcity = GameVars_Bingo.PowerupScarcity.Normal;

		if(str == "NORMAL") scarcity = GameVars_Bingo.PowerupScarcity.Normal;
		if(str == "UNUSUAL") scarcity = GameVars_Bingo.PowerupScarcity.Unusual;
		if(str == "RARE") scarcity = GameVars_Bingo.PowerupScarcity.Rare;

		return scarcity;
	}

	/// <summary>
	/// Unknown or differently cased text falls back to BonusDaub1. "Cash" maps to ExtraCoins and
	/// "Xp" to ExtraXP.
	/// </summary>
	public static GameVars_Bingo.PowerupType PowerupTypeFromSpreadsheetString(string str)
	{
		GameVars_Bingo.PowerupType type = GameVars_Bingo.PowerupType.BonusDaub1;

		if(str == "Gems") type = GameVars_Bingo.PowerupType.ExtraGems;
		if (str == "Cash") type = GameVars_Bingo.PowerupType.ExtraCoins;
		if (str == "Xp") type = GameVars_Bingo.PowerupType.ExtraXP;
		if (str == "BonusDaub1") type = GameVars_Bingo.PowerupType.BonusDaub1;
		if (str == "BonusDaub2") type = GameVars_Bingo.PowerupType.BonusDaub2;
		if (str == "InstantBingo") type = GameVars_Bingo.PowerupType.InstantBingo;
		return type;
	}

	/// <summary>
	/// Names must match exactly, including case; anything unrecognised becomes GetXDaubs.
	/// </summary>
	public static Pop_TaskDef.Type TaskTypeFromSpreadsheetString(string str)
	{
		Pop_TaskDef.Type type = Pop_TaskDef.Type.GetXDaubs;

		if(str == "PlayXRounds") type = Pop_TaskDef.Type.PlayXRounds;
		if (str == "GetXDaubs") type = Pop_TaskDef.Type.GetXDaubs;
		if (str == "GetXSingleBingos") type = Pop_TaskDef.Type.GetXSingleBingos;
		if (str == "GetXDoubleBingos") type = Pop_TaskDef.Type.GetXDoubleBingos;
		if (str == "GetXTripleBingos") type = Pop_TaskDef.Type.GetXTripleBingos;
		if (str == "GetXQuadrupleBingos") type = Pop_TaskDef.Type.GetXQuadrupleBingos;
		if (str == "UseXPowerups") type = Pop_TaskDef.Type.UseXPowerups;
		if (str == "GetXStickers") type = Pop_TaskDef.Type.GetXStickers;
		if (str == "GetXPuzzlePieces") type = Pop_TaskDef.Type.GetXPuzzlePieces;
		return type;
    }

	/// <summary>
	/// The codes DAUB, CARD and CALLER map to Dauber, CardSkin and Caller; any other text gives
	/// Dauber.
	/// </summary>
	public static Pop_BuyableDef.Category BuyableCategoryFromSpreadsheetString(string str)
	{
		Pop_BuyableDef.Category category = Pop_BuyableDef.Category.Dauber;

		if (str == "DAUB") category = Pop_BuyableDef.Category.Dauber;
		if (str == "CARD") category = Pop_BuyableDef.Category.CardSkin;
		if (str == "CALLER") category = Pop_BuyableDef.Category.Caller;
		return category;
	}

	/// <summary>
	/// GEM maps to InstantCherry and CASH to InstantCoins. Unknown codes give DailyCherries, the
	/// same result as DAILYGEM, so a misspelt code cannot be told apart afterwards.
	/// </summary>
	public static RewardType RewardTypeFromSpreadsheetString(string str)
	{
		RewardType rewardType = RewardType.DailyCherries;

		if (str == "GEM") rewardType = RewardType.InstantCherry;
		if (str == "CASH") rewardType = RewardType.InstantCoins;
		if (str == "DAILYGEM") rewardType = RewardType.DailyCherries;
		if (str == "SHOPITEM") rewardType = RewardType.ShopItem;
		return rewardType;
    }
}

[Serializable]
public class JsonImport_TaskItem
{
	public string TaskType;
	public int Value;
	public string RewardType;
	public int RewardValue;

	/// <summary>
	/// Both string columns go through the JsonImportClasses parsers, and the reward is written
	/// field by field in place on taskDef.reward.
	/// </summary>
	public void FillCorrespondingData(Pop_TaskDef taskDef)
	{
		taskDef.type = JsonImportClasses.TaskTypeFromSpreadsheetString(TaskType);

		taskDef.value = Value;

		taskDef.reward.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		taskDef.reward.rewardValue = RewardValue;
	}
}

[Serializable]
public class JsonImport_LevelInfo
{
	public string GameType;
	public int Level;
	public string Name;
	public int XpLevel;
	public int BingoScore1;
	public int BingoScore2;
	public int BingoScore3;
	public int BingoScore4;
	public int MinCards;
	public int MaxCards;
	public int MaxBets;
	public int BetIncrement;
	public string UISpriteName;
	public string MusicName;
	public int PuzzlePieces;
	public int XpPerNumber;
	public int XpPowerup;
	public int GemsPowerup;
	public int CashPowerupPerCard;
	public int NumBagBallsRemoved;
	public float PowerupCostMultiplier;

	public void FillCorrespondingData(LevelInfo levelInfo)
	{
		levelInfo.GameType = this.GameType;
		levelInfo.levelName = this.Name;
		levelInfo.XpLevel = this.XpLevel;
		levelInfo.BingoScore1 = this.BingoScore1;
		levelInfo.BingoScore2 = this.BingoScore2;
		levelInfo.BingoScore3 = this.BingoScore3;
		levelInfo.BingoScore4 = this.BingoScore4;
		levelInfo.MinCards = this.MinCards;
		levelInfo.MaxCards = this.MaxCards;
		// For example, MaxBets 500 and BetIncrement 50 give MinBets 250. Nothing clamps the
		// result, so MaxBets 100 with BetIncrement 50 gives -150.
		levelInfo.MinBets = this.MaxBets - (5 * this.BetIncrement);		//Set the minimum to 5 increments before max
		levelInfo.MaxBets = this.MaxBets;
		levelInfo.BetIncrement = this.BetIncrement;
		levelInfo.PuzzlePieces = this.PuzzlePieces;
		levelInfo.XpPerNumber = this.XpPerNumber;
		levelInfo.XpPowerup = this.XpPowerup;
		levelInfo.GemsPowerup = this.GemsPowerup;
		levelInfo.CashPowerupPerCard = this.CashPowerupPerCard;
		levelInfo.NumBagBallsRemoved = this.NumBagBallsRemoved;
		levelInfo.PowerupCostMultiplier = this.PowerupCostMultiplier;

		string path = "/_GameAssets/_BingoPop/Textures/UI/zones/";
		// Sprite names are stored without the suffix: UISpriteName "forest" looks up "forest_0"
		// under the zones folder.
		levelInfo.uiSprite = TNUtils.FindSprite(path, this.UISpriteName + "_0");
		// Requires GlobalDatabase.GetAsset() to be usable at the time levels are imported.
		levelInfo.audioClip = GlobalDatabase.GetAsset().GetMusicClipByName(this.MusicName);
	}
}


[Serializable]
public class JsonImport_XpUpgradeInfo
{
	public int MaxLevel;
	public int GemReward;
	public int CashReward;

	public void FillCorrespondingData(XPUpgradeInfo xpUpgradeInfo)
	{
		xpUpgradeInfo.cashReward = this.CashReward;
		xpUpgradeInfo.gemReward = this.GemReward;
		xpUpgradeInfo.maxLevel = this.MaxLevel;
	}
}

[Serializable]
public class JsonImport_XpIapBonuses
{
	public int MaxLevel;
	public int IapBonusPercent;

	/// <summary>
	/// Copies field by field into another instance of the same type; info must not be null.
	/// </summary>
	public void FillCorrespondingData(JsonImport_XpIapBonuses info)
	{
		info.MaxLevel = this.MaxLevel;
		info.IapBonusPercent = this.IapBonusPercent;
    }
}

[Serializable]
public class JsonImport_XpIapLevels
{
	public int XpLevel;
	public int Xp;

	/// <summary>
	/// Copies both fields into another instance of the same type.
	/// </summary>
	public void FillCorrespondingData(JsonImport_XpIapLevels info)
	{
		info.XpLevel = this.XpLevel;
		info.Xp = this.Xp;
    }
}


[Serializable]
public class JsonImport_ShopItem
{
	public int Index;
	public string ItemName;
	public string ItemCategory;
	public int XpLevel;
	public int Coins;
	public string IsReward;
	public string RewardGroup;
	public string ShopSprite;
	public string GameSprite;
	public int GroupIndex;

	/// <summary>
	/// IsReward goes through BoolFromSpreadsheetString, so anything other than true or false, in
	/// any case, logs an error and becomes false. Both sprites are searched for under the shared
	/// Textures folder.
	/// </summary>
	public void FillCorrespondingData(Pop_BuyableDef buyableDef)
	{
		buyableDef.importedIndex = Index;
		buyableDef.displayName = ItemName;
		buyableDef.category = JsonImportClasses.BuyableCategoryFromSpreadsheetString(ItemCategory);
		buyableDef.requiredXPLevel = XpLevel;
		buyableDef.price = Coins;
		buyableDef.isReward = JsonImportClasses.BoolFromSpreadsheetString(IsReward);
		buyableDef.rewardGroup = RewardGroup;
		buyableDef.groupIndex = GroupIndex;
		string path = "/_GameAssets/_BingoPop/Textures/";
		buyableDef.shopSprite = TNUtils.FindSprite(path, ShopSprite);
		buyableDef.gameSprite = TNUtils.FindSprite(path, GameSprite);
	}
}

[Serializable]
public class JsonImport_StickersItem
{
	public int GroupIndex;
	public int Type;
	public string Name;
	public int Points;
	public string SpriteName;
	public string LevelOverSpriteName;

	/// <summary>
	/// Points becomes the sticker's value, and both sprites are looked up by name under the
	/// stickers folder.
	/// </summary>
	public void FillCorrespondingData(StickersDatabaseItem stickerItem)
	{
		stickerItem.groupIndex = GroupIndex;
		stickerItem.value = Points;
		stickerItem.name = Name;
		string path = "/_GameAssets/_BingoPop/Textures/stickers/";
		stickerItem.iconSprite = TNUtils.FindSprite(path, SpriteName);
		stickerItem.levelOverSprite = TNUtils.FindSprite(path, LevelOverSpriteName);
	}
}

[Serializable]
public class JsonImport_StickersRewardItem
{
	public int GroupIndex;
	public int Points;
	public string RewardType;
	public int RewardValue;

	/// <summary>
	/// Adds freshly reset RewardGroups until GroupIndex is a valid index: Count 1 with GroupIndex 3
	/// adds three groups at indices 1 to 3. It then fills a new RewardItem from this row and passes
	/// it to that group. A negative GroupIndex skips the loop, and the indexer throws.
	/// </summary>
	public void FillCorrespondingData(List<RewardGroup> groups)
	{
		while(groups.Count <= GroupIndex)
		{
			RewardGroup rewardGroupToAdd = new RewardGroup();
			rewardGroupToAdd.Reset("Stickers Reward Item");
			groups.Add(rewardGroupToAdd);
		}

		RewardItem ri = new RewardItem();
		FillCorrespondingData(ri);

		groups[GroupIndex].AddRewardItemClone(ri);
	}

	/// <summary>
	/// Points becomes valueNeeded, the threshold LevelAndValue compares progress against.
	/// </summary>
	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.Points;
	}
}



[Serializable]
public class JsonImport_CreatureRewardItem
{
	public int Points;
	public string RewardType;
	public int RewardValue;

	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.Points;
	}
}

[Serializable]
public class JsonImport_MegaRewardItem
{
	public int Points;
	public string RewardType;
	public int RewardValue;

	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.Points;
	}
}


[Serializable]
public class JsonImport_WheelOfFortuneRewardItem
{
	public int Stars;
	public string RewardType;
	public int RewardValue;

	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.Stars;
	}
}


[Serializable]
public class JsonImport_SlotsRewardItem
{
	public int Period;
	public int Tokens;
	public string RewardType;
	public int RewardValue;

	/// <summary>
	/// Tokens, not Period, becomes the threshold.
	/// </summary>
	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.Tokens;
	}
}


[Serializable]
public class JsonImport_SlotsDataItem
{
	public string FruitName;
	public int Index;
	public int ReelAmt1;
	public int ReelAmt2;
	public int ReelAmt3;
	public int Payout;
	public int Type;
	public string PayPerItem;

	/// <summary>
	/// fruitIndices is replaced by a new list holding Index three times, so Index 4 gives [4, 4,
	/// 4]. PayPerItem must read true or false, or it logs an error and becomes false.
	/// </summary>
	public void FillCorrespondingData(SlotMachinePayout ri)
	{
		ri.payPerItem = JsonImportClasses.BoolFromSpreadsheetString(this.PayPerItem);
		ri.fruitIndices = new List<int>();
		ri.fruitIndices.Add(Index);
		ri.fruitIndices.Add(Index);
		ri.fruitIndices.Add(Index);
		ri.amt = this.Payout;
		ri.type = this.Type;
	}
}

[Serializable]
public class JsonImport_SlotReelItem
{
	public int ReelAmt1;
	public int ReelAmt2;
	public int ReelAmt3;

	/// <summary>
	/// Only ReelAmt1 is returned; the other two reel columns are not read.
	/// </summary>
	public int GetAmt()
	{
		return ReelAmt1;
	}
}


[Serializable]
public class JsonImport_WheelOfFortuneValueItem
{
	public int SpinCost;
	public int StarAward;
	public int GemAward;
	public int CoinAward;
	public int XpLevel;

	/// <summary>
	/// Copies all five values into another instance of the same type.
	/// </summary>
	public void FillCorrespondingData(JsonImport_WheelOfFortuneValueItem other)
	{
		other.SpinCost = SpinCost;
		other.StarAward = StarAward;
		other.GemAward = GemAward;
		other.CoinAward = CoinAward;
		other.XpLevel = XpLevel;
	}
}


[Serializable]
public class JsonImport_TreasureItem
{
	public int Index;
	public string Name;
	public int GemReward;
	public int CoinReward;
	public string SpriteName;

	public void FillCorrespondingData(TreasureDatabaseItem treasureItem)
	{
		treasureItem.name = this.Name;
		treasureItem.gems = this.GemReward;
		treasureItem.coins = this.CoinReward;
		
		string path = "/_GameAssets/Treasure/TreasureGraphics/";
		// The sprite is looked up by name under the treasure graphics folder.
		treasureItem.sprite = TNUtils.FindSprite(path, this.SpriteName);
	}
}

[Serializable]
public class JsonImport_PictureRewardInfo
{
	public int LevelIndex;
	public int PictureId;
	public string PictureName;
	public int SizeIndex;
	public string RewardType;
	public int RewardValue;
	public string FileName;

	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		// valueNeeded is the reveal size that GlobalDatabase maps SizeIndex to, not a raw column
		// value. The lookup is repeated below only for logging.
		ri.valueNeeded = GlobalDatabase.GetAsset().GetPictureRevealSize(SizeIndex); // percentage;
	
		int testTMP = GlobalDatabase.GetAsset().GetPictureRevealSize(SizeIndex); // percentage;
		Debug.Log("pic reveal " + SizeIndex + " :  " + testTMP);
	}

}

[Serializable]
public class JsonImport_TreasureRewardInfo
{
	public int NumUniques;
	public string RewardType;
	public int RewardValue;

	public void FillCorrespondingData(RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
		ri.rewardValue = this.RewardValue;
		ri.valueNeeded = this.NumUniques;
	}
}

[Serializable]
public class JsonImport_IAP
{
	public string Id;
	public int Coins;
	public int Gems;
	public string Type;

	/// <summary>
	/// Copies all four values into another instance of the same type.
	/// </summary>
	public void FillCorrespondingData(JsonImport_IAP ri)
    {
		ri.Id = Id;
		ri.Coins = Coins;
		ri.Gems = Gems;
		ri.Type = Type;
    }

	public override string ToString()
	{
		// For example, Id "pack1", Gems 5 and Coins 100 give "pack1   g:5   c:100".
		return this.Id + "   g:" + this.Gems.ToString() + "   c:" + this.Coins.ToString();
	}
}




[Serializable]
public class JsonImport_Globals
{
	public int BaseDailyGems;
	public int NumStickersPerCard;
	public int RoundsBetweenAds;
	public int UndergroundFreeCoins;
	public int UndergroundFreeGems;
	public int SpinAppearsAtXpLevel;
	public int BallsPerPowerup;
	public int BallsPerGame;
	public int LevelEndTimer;
	public int NumInitialCoins;
	public int NumInitialXps;
	public float TimeForNextBall;
	public int PowerupCostStandard;
	public int PowerupCostPermium;
	public float PowerupCostMultiplierMegaBingo;

	/// <summary>
	/// Most values go to the bingo database. Only the standard and premium powerup costs go to
	/// db.powerupDatabase.
	/// </summary>
	public void FillCorrespondingData(GlobalDatabase db, BingoGlobalDatabase bdb)
	{
		bdb.BaseDailyGems = BaseDailyGems;
		bdb.NumStickersPerCard = NumStickersPerCard;
		bdb.RoundsBetweenAds = RoundsBetweenAds;
		bdb.UndergroundFreeCoins = UndergroundFreeCoins;
		bdb.UndergroundFreeGems = UndergroundFreeGems;
		bdb.SpinAppearsAtXpLevel = SpinAppearsAtXpLevel;
		bdb.BallsPerGame = BallsPerGame;
		bdb.BallsPerPowerup = BallsPerPowerup;
		bdb.LevelEndTimer = LevelEndTimer;
		bdb.NumInitialCoins = NumInitialCoins;
		bdb.NumInitialXps = NumInitialXps;
		bdb.TimeForNextBall = TimeForNextBall;
		bdb.PowerupCostMultiplierMegaBingo = PowerupCostMultiplierMegaBingo;
		db.powerupDatabase.costStandard = PowerupCostStandard;
		db.powerupDatabase.costPremium = PowerupCostPermium;
	}
}

[Serializable]
public class JsonImport_PowerupValues
{
	public int Type;
	public string Powerup;
	public int Col1;
	public int Col2;
	public int Col3;
	public int Col1VIP;
	public int Col2VIP;
	public int Col3VIP;

	/// <summary>
	/// Appends to item's existing lists rather than replacing them. The lists must therefore exist
	/// beforehand, and a second call leaves six entries in each.
	/// </summary>
	public void FillCorrespondingData(ScarcityData item)
	{
		item.type = Type;
		item.powerupType = JsonImportClasses.PowerupTypeFromSpreadsheetString(Powerup);
		item.columnValues.Add(Col1);
		item.columnValues.Add(Col2);
		item.columnValues.Add(Col3);
		item.columnValues_VIP.Add(Col1VIP);
		item.columnValues_VIP.Add(Col2VIP);
		item.columnValues_VIP.Add(Col3VIP);
	}
}

[Serializable]
public class JsonImport_PowerupData
{
	public string Id;
	public string Type;
	public string Scarcity;
	public int Value;
	public int Active;
	public string DisplayName;

	public void FillCorrespondingData(PowerupDatabaseItem item)
	{
		item.scarcity = JsonImportClasses.ScarcityFromSpreadsheetString(Scarcity);
		item.type = JsonImportClasses.PowerupTypeFromSpreadsheetString(Type);
		item.value = Value;
		// Any non-zero Active counts as active, so 2 gives true. Id is not copied.
		item.isActive = Active != 0;
		item.displayName = DisplayName;
	}
}

[Serializable]
public class JsonImport_WholeThing
{
}

/// <summary>
/// Tracks progress through a RewardGroup. level indexes rg.items, and a level equal to the item
/// count means every reward is earned.
/// </summary>
[Serializable]
public class LevelAndValue
{
	[SerializeField] public int level;
	[SerializeField] public int value;

	public LevelAndValue Clone()
	{
		LevelAndValue clone = new LevelAndValue();
		clone.level = level;
		clone.value = value;
		return clone;
	}

	public void Reset()
	{
		level = 0;
		value = 0;
	}

	public static LevelAndValue Zero()
	{
		LevelAndValue zero = new LevelAndValue();
		zero.Reset();
		return zero;
	}

	/// <summary>
	/// Clamps a completed record to the last item's index: 3 items with level 3 give 2. An empty
	/// group would give -1.
	/// </summary>
	public int GetLevel_TestingForComplete(RewardGroup rg)
	{
		if (IsComplete(rg))
		{
			return rg.GetNumItems() - 1;
		}
		return level;
	}

	public bool IsComplete(RewardGroup rg)
	{
		if (level >= rg.GetNumItems())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A completed record ignores further amounts and reports false. Otherwise the result says
	/// whether the added amount crossed the current threshold.
	/// </summary>
	public bool AddValueWithRewardGroup(int amt, RewardGroup rg, bool resetValuePerLevel = false)
	{
		int oldLevel = level;
		if (IsComplete(rg))
		{
			return false;
		}
		value += amt;
		return TestValueWithRewardGroup(oldLevel, rg, resetValuePerLevel);
	}

	/// <summary>
	/// Advances at most one level per call, even if value covers several thresholds. For example,
	/// with thresholds 10 and 25, level 0 and value 13, resetValuePerLevel drops value to 3.
	/// Without it, value stays 13, so thresholds are cumulative. Either way level becomes 1 and
	/// true is returned.
	/// </summary>
	public bool TestValueWithRewardGroup(int oldLevel, RewardGroup rg, bool resetValuePerLevel = false)
	{
		// Throws if level already equals the item count, so direct callers must check IsComplete
		// first, as AddValueWithRewardGroup does.
		RewardItem item = rg.items[level];
		if (value >= item.valueNeeded)
		{
			if (resetValuePerLevel)
			{
				value -= item.valueNeeded;
			}
			level++;
			// On passing the last item, level is pinned to the item count and value to that item's
			// threshold, for example 25, however far value overshot.
			if (level >= rg.GetNumItems())
			{
				level = rg.GetNumItems();
				value = item.valueNeeded;
			}
		}
		return oldLevel != level;
	}

	public override string ToString()
	{
		return level.ToString() + " : " + value.ToString();
	}
}
