/*
 * Runs a wheel-of-fortune screen whose saved bet level indexes the wheelOfFortuneValues table for
 * spin cost, the XP level that unlocks each row, and gem, star and coin awards. InitScreen sets
 * the bet range from the table size, hands each wheel this controller, fills the per-type reward
 * amounts and refreshes the display. The bet buttons step and clamp the level, then rebuild the
 * amounts and refresh. A separate counter marks an interstitial ad as due after a set number of
 * spin clicks.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class UI_WheelOfFortune : UI_Screen_Base
{
	/// <summary>
	/// Its integer values index typeRewardAmts: None 0, Gem 1, XP 2, Star 3, Cash 4.
	/// </summary>
	public enum RewardType{
		None,
		Gem,
		XP,
		Star,
		Cash,
	}

	[SerializeField][Group("ProgressLinks")]	public Pop_RewardOverlay 			rewardOverlayPrefab;
	[SerializeField][Group("ProgressLinks")]	public Canvas 						canvas;
	[SerializeField][Group("ProgressLinks")]	public UI_LevelAndValueBox2 		levelAndValueBox;

	[SerializeField][Group("Bet")]private TMPro.TextMeshProUGUI text_bet_cost;
	[SerializeField][Group("Bet")]private TMPro.TextMeshProUGUI text_next_unlock;
	[SerializeField][Group("Bet")]private UnityEngine.UI.Button button_betLess;
	[SerializeField][Group("Bet")]private UnityEngine.UI.Button button_betMore;


	[SerializeField][Group("Links")]	public GameObject[]		particleSytems;
	[SerializeField][Group("Links")]	public AudioPlayerGroup audioGroup;
	
	[SerializeField][Group("SpinSettings")]	public float preStartVel;
	[SerializeField][Group("SpinSettings")]	public float startVel;
	[SerializeField][Group("SpinSettings")]	public float spinTime;
	[SerializeField][Group("SpinSettings")]	public float spinRandomTime;
	[SerializeField][Group("SpinSettings")]	public float decel;
	[SerializeField][Group("SpinSettings")]	public float minVel;

	[SerializeField][Group("Settings")]	public Sprite[]     typeSprites;

	[SerializeField][Group("PerSpinSettings")]	public List<RewardType>	segRewards;

	[SerializeField]List<UI_WheelOfFortune_Wheel>	wheels;


	public List<int> typeRewardAmts;
	public List<int> segValues;

	int minBetLevel;
	int maxBetLevel;


	public override void InitScreen ()
	{
		base.InitScreenBase ();

		minBetLevel = 0;
		// The highest valid bet level is the last row of the table, e.g. 5 rows give levels 0 to
		// 4.
		maxBetLevel = GlobalDatabase.GetAsset ().bingoGlobalDatabase.wheelOfFortuneValues.Count - 1;

		InitBet ();

		// Each wheel receives this controller before InitWheels calls InitWheel on it.
		foreach (UI_WheelOfFortune_Wheel wheel in wheels) {
			wheel.InitFromController (this);
		}
		InitWheels ();

		levelAndValueBox.InitRewardHolder (GetRewardGroup (), string.Empty);

		Refresh ();

		InitIntersitial ();

		TNAnalytics.LogScreen (name);
	}

	void OnDestroy()
	{
	}



	int GetNextXpUnlockLevel(){
		// Returns the XP level required by the next bet row, or -1 at the last row, e.g. with 4
		// rows and level 3, 3+1 >= 4 gives -1.
		if((GameVars.bingo.saveState.wheelOfFortuneBetLevel+1) >= GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues.Count){
			return(-1);
		}
		JsonImport_WheelOfFortuneValueItem betValues = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[(GameVars.bingo.saveState.wheelOfFortuneBetLevel+1)];
		return (betValues.XpLevel);
	}

	public int GetSpinCost(){
		// Assumes the saved bet level lies within the table.
		JsonImport_WheelOfFortuneValueItem betValues = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[(GameVars.bingo.saveState.wheelOfFortuneBetLevel)];
		return (betValues.SpinCost);
	}

	public void Refresh(){
		RefreshRewardGroupAndValueBox ();
		UpdateBet ();

		foreach (UI_WheelOfFortune_Wheel wheel in wheels) {
			wheel.spinCostText.text = GetSpinCost ().ToString ();
		}


		text_next_unlock.text = string.Empty;

		int xpLevel = GameVars.bingo.GetXPLevel ();
		int nextXpUnlockLevel = GetNextXpUnlockLevel ();
		// The hint appears only when a next row exists and the player's XP level is below its
		// requirement, e.g. XP 7 against 10 shows level 10.
		if (nextXpUnlockLevel != -1 && xpLevel < nextXpUnlockLevel) {
			text_next_unlock.text = "unlock next bet at xp level " + nextXpUnlockLevel;
		}
	}



	public bool CanAffordSpin(){
		// Cash equal to the cost counts as enough.
		return (GameVars.GetCash () >= GetSpinCost ());
	}


	public void RefreshRewardGroupAndValueBox(){
		LevelAndValue levelAndValue 	= GetLevelAndValue ();
		RewardGroup rewardGroup 		= GetRewardGroup ();
		levelAndValueBox.InitFromController ("Stars", levelAndValue, rewardGroup, false);

		levelAndValueBox.UpdateRewardHolder (levelAndValue);
	}

	public RewardGroup GetRewardGroup(){
		RewardGroup rewardGroup = GlobalDatabase.GetAsset().wheelOfFortuneRewardGroup;
		return rewardGroup;
	}


	public LevelAndValue GetLevelAndValue(){
		return GameVars.bingo.Stars_levelAndValue;
	}



	void InitBet(){
		UIHelper.AddButton (button_betLess, BetLessPressed, true);
		UIHelper.AddButton (button_betMore, BetMorePressed, true);
	}
	void UpdateBet(){
		JsonImport_WheelOfFortuneValueItem betValues = GlobalDatabase.GetAsset ().bingoGlobalDatabase.wheelOfFortuneValues [(GameVars.bingo.saveState.wheelOfFortuneBetLevel)];
		int cost = betValues.SpinCost;

		button_betLess.interactable = true;
		button_betMore.interactable = true;
		if (GameVars.bingo.saveState.wheelOfFortuneBetLevel == minBetLevel) {
			button_betLess.interactable = false;
		}
		if (GameVars.bingo.saveState.wheelOfFortuneBetLevel == maxBetLevel) {
			button_betMore.interactable = false;
		}

		// Beyond the range limits, the next row must also be unlocked by XP. The max-level case
		// never reaches here, so -1 is never compared.
		if (button_betMore.interactable) {
			int xpLevel = GameVars.bingo.GetXPLevel ();
			int nextXpUnlockLevel = GetNextXpUnlockLevel ();
			if (xpLevel >= nextXpUnlockLevel) {
				button_betMore.interactable = true;
			} else {
				button_betMore.interactable = false;
			}
		}
	}



	/// <summary>
	/// adState 0 counts spin clicks and 1 means an ad is due. The counter is static, so every
	/// instance shares it, and InitIntersitial zeroes it.
	/// </summary>
	static int adClickCounter = 0;
	int adState = 0;
	int adClicksBetweenAds = 20;
	public void Intersitial_TestShow()
	{
		if (adState == 1) {
			Debug.Log ("Showing ad");
			AdmobSplashscreenHandler.Admob_Intersitial ();
			adState = 0;
		}
	}
	public void InitIntersitial()
	{
		adState = 0;
		adClickCounter = 0;
	}
	public void Intersitial_SpinClicked(){
		// The 20th click in state 0 marks an ad as due and restarts the count. While one is due,
		// clicks keep the counter at 0 until Intersitial_TestShow shows the ad and returns to
		// state 0.
		if (adState == 0) {
			adClickCounter++;
			if (adClickCounter >= adClicksBetweenAds) {
				adState = 1;
				adClickCounter = 0;
			}
		}else if (adState == 1) {
			adClickCounter = 0;
		}
	}

	void BetLessPressed(GameObject go){
		GameVars.bingo.saveState.wheelOfFortuneBetLevel--;
		// Clamped at 0, which is also minBetLevel.
		if(GameVars.bingo.saveState.wheelOfFortuneBetLevel < 0){
			GameVars.bingo.saveState.wheelOfFortuneBetLevel = 0;
		}

		InitWheels ();
		Refresh ();
	}

	void BetMorePressed(GameObject go){
		GameVars.bingo.saveState.wheelOfFortuneBetLevel++;
		if(GameVars.bingo.saveState.wheelOfFortuneBetLevel > maxBetLevel){
			GameVars.bingo.saveState.wheelOfFortuneBetLevel = maxBetLevel;
		}
		InitWheels ();
		Refresh ();
	}

	/// <summary>
	/// Rebuilds the six reward amounts from the current bet row before each wheel re-initialises.
	/// Only Gem, Star and Cash receive table values; the rest stay 0.
	/// </summary>
	void InitWheels(){
		JsonImport_WheelOfFortuneValueItem betValues = GlobalDatabase.GetAsset ().bingoGlobalDatabase.wheelOfFortuneValues [(GameVars.bingo.saveState.wheelOfFortuneBetLevel)];

		typeRewardAmts = new List<int> ();
		typeRewardAmts.Add (0);
		typeRewardAmts.Add (0);
		typeRewardAmts.Add (0);
		typeRewardAmts.Add (0);
		typeRewardAmts.Add (0);
		typeRewardAmts.Add (0);

		typeRewardAmts [1] = betValues.GemAward;
		typeRewardAmts [2] = 0;
		typeRewardAmts [3] = betValues.StarAward;
		typeRewardAmts [4] = betValues.CoinAward;


		foreach (UI_WheelOfFortune_Wheel wheel in wheels) {
			wheel.InitWheel ();
		}

	}

}
