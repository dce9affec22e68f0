/*
 * Holds the player's whole saved state as one flat object that JsonUtility turns into a JSON
 * string and back. A new game calls InitForGame to reset progress and grant starter shop items. A
 * load calls FromJson, which overwrites only the fields present in the text, so any field missing
 * from the saved JSON keeps the value it had on this instance. The auto-growing array wrappers and
 * SerializableDateTime let lists and timestamps survive that round trip.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveState_GameVars {
		
	[SerializeField] public bool patsyFlag;
	[SerializeField] public int vipMemberLevel;
	
	[SerializeField] public string userID;
	[SerializeField] public string userName;
	
	[SerializeField] public bool firstTime;
	[SerializeField] public int cash;
	/// <summary>
	/// Created inline so the object exists before any load; InitForGame does not replace it.
	/// </summary>
	[SerializeField] public GameVars_Treasure treasure = new GameVars_Treasure();
	[SerializeField] public int controlLayoutIndex;
	[SerializeField] public float controlTiltSensitivity;
	
	[SerializeField] public float sfxVolume;
	[SerializeField] public float musicVolume;
	[SerializeField] public float voVolume;
	
	[SerializeField] public bool adsRemoved;
	[SerializeField] public int adCounter;	
	
	[SerializeField] public int numRateAppStarts;	
	[SerializeField] public bool beenRated;
	
	[SerializeField] public Localization_Language currentLanguage;
	
	[SerializeField] public bool usingMyDauber;
    [SerializeField] public int usingMyDauberIndex;
	[SerializeField] public int dailyBingoNumberLastDay;
	
	[SerializeField] public bool hasGivenStartupSpecialOffer;
	[SerializeField] public SingleSpecialOffer currentSpecialOffer = new SingleSpecialOffer();
	
	//EGG
	[SerializeField] public int numEggsCollected;
	[SerializeField] public int eggRandomSeed;
	/// <summary>
	/// These wrappers grow on demand. Any index past the end is filled with the wrapper's default,
	/// so code can index them without sizing them first.
	/// </summary>
	[SerializeField] public SerializableIntArray eggBoxIndices = new SerializableIntArray();
	[SerializeField] public SerializableBoolArray eggsOpened = new SerializableBoolArray();

	//HORSESHOES
	[SerializeField] public int numHorseshoesCollected;

	//MEGA TOKENS
	[SerializeField] public int numMegaTokensCollected;
			
	//HELP
	[SerializeField] public bool hasShownIngameHelp;
	[SerializeField] public bool hasShownLevelSelectHelp;
		
	
	//LEVELS AND RESOURCES
	[SerializeField] public int gems;
	[SerializeField] public int xp;
	[SerializeField] public int zoneIndex;
	[SerializeField] public int zoneIndex_megaBingo;
	[SerializeField] public int numCardsIndex;
	[SerializeField] public int totalScore;
	
	[SerializeField] public LevelAndValue creatures_levelAndValue;
	[SerializeField] public LevelAndValue stickers_levelAndValue;
	[SerializeField] public LevelAndValue megaBingo_levelAndValue;
	[SerializeField] public LevelAndValue slotMachine_levelAndValue;
	[SerializeField] public LevelAndValue stars_levelAndValue;
	[SerializeField] public LevelAndValue treasure_levelAndValue;
	
	[SerializeField] public int numGemsMined;
	[SerializeField] public int bonusDailyGems;	
	
	[SerializeField] public int wheelOfFortuneBetLevel;
	
	
	[SerializeField] public int previousStickerGroupIndex;
	
	//BIG GALLERY
	[SerializeField] public bool firstRunTimeHasBeenSet;
	[SerializeField] public int numNewPicturesInGallery;
	
	//PERSISTENT BINGO PUZZLES
	[SerializeField] public LevelAndValue[] levelNumPuzzlePieces = new LevelAndValue[GameVars_Bingo.numLevels];
	
	//AWARDS LINKED
	[SerializeField] public int highestXpLevelReached;
	
	//PUZZLE PIECE POPUP
	[SerializeField] public SerializableIntArray levelNewPiecesToReveal = new SerializableIntArray();
	
	//BINGO CALL SPEED
	[SerializeField] public int currentCallSpeedIndex = 1;
	
	//DAILY GEM COLLECTOR
	[SerializeField] public int numDailyGemsCollected;
	
	
	//SLOT MACHINE EMPLOYEE UPGRADES
	[SerializeField] public int slotMachineBetLevel;
	
	//BINGO STUFF
	[SerializeField] public int savedLuckyCardSeed;
	[SerializeField] public SerializableIntArray stickersCollected = new SerializableIntArray();
	
	
	//+++++++++++
	//OPTIONS
	
	//Cards on screen
	[SerializeField] public bool useFourCardsOnScreen;

	//TASKS
	[SerializeField] public SerializableIntArray dailyTaskLevels = new SerializableIntArray();
	[SerializeField] public SerializableIntArray weeklyTaskLevels = new SerializableIntArray();
	[SerializeField] public SerializableIntArray dailyTaskLevelsTotals = new SerializableIntArray();
	[SerializeField] public SerializableIntArray weeklyTaskLevelsTotals = new SerializableIntArray();
	[SerializeField] public SerializableIntArray statsLevels = new SerializableIntArray();
	
	//TASK TIMERS
	[SerializeField] public SerializableDateTime firstRunTime = new SerializableDateTime();
	/// <summary>
	/// Timestamps go through SerializableDateTime, which converts to a long on save and back on
	/// load, because JsonUtility does not write DateTime itself.
	/// </summary>
	[SerializeField] public SerializableDateTime dailyTaskStartTime = new SerializableDateTime();
	[SerializeField] public SerializableDateTime weeklyTaskStartTime = new SerializableDateTime();
	[SerializeField] public SerializableDateTime lastGiftSentTime = new SerializableDateTime();
	[SerializeField] public SerializableDateTime gemMineDailyStartTime = new SerializableDateTime();
	
	[SerializeField] public SerializableBoolArray seenNewFeaturePopups = new SerializableBoolArray();
	
	[SerializeField] public SerializableIntArray levelAmountRevealed = new SerializableIntArray();
	[SerializeField] public SerializableBoolArray levelsLocked = new SerializableBoolArray();
	
	//Shop items
	[SerializeField] public SerializableBoolArray ownedShopItems = new SerializableBoolArray();
	[SerializeField] public SerializableBoolArray selectedShopItems = new SerializableBoolArray();
	
	/// <summary>
	/// Resets progress for a fresh game. Fields it does not assign, such as cash, the volumes and
	/// the task lists, keep whatever values the instance already holds.
	/// </summary>
	public void InitForGame() {
		// Shop items 0, 21 and 27 are set in both the owned and the selected arrays, so they start
		// out both owned and selected.
		int shopIndex = 0;
		this.ownedShopItems[shopIndex] = true;
		this.selectedShopItems[shopIndex] = true;
		
		shopIndex = 21;
		this.ownedShopItems[shopIndex] = true;
		this.selectedShopItems[shopIndex] = true;
		
		// Writing index 27 grows both lists to at least 28 entries, padding the new slots with the
		// arrays' default, which is false for the parameterless constructor used above.
		shopIndex = 27;
		this.ownedShopItems[shopIndex] = true;
		this.selectedShopItems[shopIndex] = true;
		
		// Locks only entries already in the list. If the list is empty the loop does nothing, and
		// the next line creates entry 0 unlocked, so a fresh save starts with one entry.
		for (int i = 0; i < this.levelsLocked.Length; i++) {
			this.levelsLocked[i] = true;
		}
		this.levelsLocked[0] = false;
		this.totalScore = 0;
		
		this.hasShownIngameHelp = false;
		this.hasShownLevelSelectHelp = false;
		
		this.zoneIndex = 0;
		this.numCardsIndex =  0;
		
		// Starting gems come from the game-wide constant rather than from zero.
		this.gems = GameVars_Bingo.initialGems;
		this.xp = 0;	

		this.creatures_levelAndValue = new LevelAndValue();
		this.slotMachine_levelAndValue = new LevelAndValue();
		this.stickers_levelAndValue = new LevelAndValue();
		this.stars_levelAndValue = new LevelAndValue();
		this.treasure_levelAndValue = new LevelAndValue();
		
		this.numGemsMined = 0;
		this.bonusDailyGems = 0;

		this.wheelOfFortuneBetLevel = 0;
	
		this.highestXpLevelReached = 0;
		
		this.firstRunTimeHasBeenSet = false;
		this.numNewPicturesInGallery = 0;
		
		this.numDailyGemsCollected = 0;
	}
	
	public void FromJson(string j) {
		Debug.Log("FromJson FromJsonOverwrite");
		// FromJsonOverwrite writes into this existing object instead of creating a new one, so
		// references that other code holds to it stay valid.
		JsonUtility.FromJsonOverwrite(j, this);
	}
		
	public string ToJson() {
		// JsonUtility writes the public and [SerializeField] fields. Nested wrappers are
		// serialized through their own fields and callbacks.
		string s = JsonUtility.ToJson(this);
		return s;
	}
}
