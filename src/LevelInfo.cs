using System;
using System.Collections.Generic;
using UnityEngine;

// One zone of the level map (or one Mega Bingo level), filled by JsonImport_LevelInfo
[Serializable]
public class LevelInfo
{
	[SerializeField] public string GameType;
	[SerializeField] public string levelName;
	[SerializeField] public int XpLevel;
	[SerializeField] public int BingoScore1;
	[SerializeField] public int BingoScore2;
	[SerializeField] public int BingoScore3;
	[SerializeField] public int BingoScore4;
	[SerializeField] public int MinCards;
	[SerializeField] public int MaxCards;
	[SerializeField] public int MinBets;
	[SerializeField] public int MaxBets;
	[SerializeField] public int BetIncrement;
	[SerializeField] public int PuzzlePieces;
	[SerializeField] public int XpPerNumber;
	[SerializeField] public int XpPowerup;
	[SerializeField] public int GemsPowerup;
	[SerializeField] public int CashPowerupPerCard;
	[SerializeField] public int NumBagBallsRemoved;
	[SerializeField] public float PowerupCostMultiplier;
	[SerializeField] public Sprite uiSprite;
	[SerializeField] public AudioClip audioClip;

	// the zone's pictures: one reward item for each, needing its number of tiles
	[SerializeField] public RewardGroup rewardGroup = new RewardGroup();
	[SerializeField] public List<string> imageNames = new List<string>();
	[SerializeField] public List<string> fileNames = new List<string>();

	// XpLevel counts from 1, the player's XP level from 0
	public int GetXpLevelIndex()
	{
		return XpLevel - 1;
	}
}
