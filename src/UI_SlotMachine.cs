/*
 * Drives the slot machine screen. Start loads fruit sprites, builds reels and payout boxes, and
 * wires buttons. Update then moves a Waiting, Spinning, Stopped cycle: a spin charges the
 * bet-scaled cost, waits for every reel to stop, and CheckResults scores the fruit results against
 * each payout, adding coins, gems or tokens multiplied by the spin cost. Bet level, XP gating,
 * token reward levels, a spin counter that schedules interstitial ads, and session totals sent to
 * analytics on destroy all read the shared bet level through GetSpinCost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UI_SlotMachine : MonoBehaviour 
{
	[SerializeField]
	[AdvancedInspector.Group( "Rewards" )]
	private UI_LevelAndValueBox2 levelAndValueBox;

	[SerializeField]
	[AdvancedInspector.Group( "Rewards" )]
	private Pop_RewardOverlay rewardOverlayPrefab;

	[SerializeField]
	[AdvancedInspector.Group( "Rewards" )]
	private Canvas canvas;

	[SerializeField]
	[AdvancedInspector.Group( "Bet" )]
	private TextMeshProUGUI text_bet_cost;

	[SerializeField]
	[AdvancedInspector.Group( "Bet" )]
	private TextMeshProUGUI text_next_unlock;

	[SerializeField]
	[AdvancedInspector.Group( "Bet" )]
	private UnityEngine.UI.Button button_betLess;

	[SerializeField]
	[AdvancedInspector.Group( "Bet" )]
	private UnityEngine.UI.Button button_betMore;

	[SerializeField]
	[AdvancedInspector.Group( "Bet" )]
	private int maxBetLevel;

	[SerializeField]
	[AdvancedInspector.Group( "AutoPlay" )]
	private UnityEngine.UI.Button buttonRealAutoplay;

	[SerializeField]
	[AdvancedInspector.Group( "AutoPlay" )]
	private GameObject autoPlayTick;

	[SerializeField]
	[AdvancedInspector.Group( "AutoPlay" )]
	private GameObject autoPlayCross;

	[SerializeField]
	private AudioPlayerGroup audioGroup;

	[SerializeField]
	private Slots_PayoutBox payoutBox;

	[SerializeField]
	private TextMeshProUGUI buttonSpinAmountText;

	[SerializeField]
	private UnityEngine.UI.Button buttonSpin;

	[SerializeField]
	private UnityEngine.UI.Button buttonAutoplay;

	[SerializeField]
	private List<UI_SlotMachineSlot> slots;

	[SerializeField]
	private UnityEngine.UI.Image payoutLineImage;

	/// <summary>
	/// When true, Update runs 100 instant, unanimated spins every frame and CheckResults skips the
	/// reward overlay.
	/// </summary>
	private bool isAutoplaying;

	private float session_startTime;
	private int slotSession_time;
	private int slotSession_numPlays;
	private int slotSession_coinsSpent;
	private int slotSession_coinsWon;
	private int slotSession_gemsWon;
	private int slotSession_tokensWon;

	/// <summary>
	/// Number of started spins counted before adState is set to 1.
	/// </summary>
	private int adClicksBetweenAds = 60;

	[SerializeField]
	public Sprite[] fruitSprites;

	[SerializeField]
	public Sprite[] payoutSprites;

	public List<int> resultIndices;
	public List<int> resultFruitIndices;

	private enum State
	{
		Waiting,
		Spinning,
		Stopped
	}

	private State state;

	/// <summary>
	/// Static, so it is shared by every instance; InitIntersitial resets it to 0 in Start.
	/// </summary>
	private static int adClickCounter;
	private int adState; // 0 - no ad, 1 - show ad 

	// stats
	public int numGamesPlayed;
	public int totalCost;
	/// <summary>
	/// totalsReceived is indexed by payout type and numPayouts by position in the payout list;
	/// Start sizes them to 8 and 10 entries.
	/// </summary>
	public List<int> totalsReceived;
	public List<float> percentagePayouts;
	public List<int> numPayouts;

	/// <summary>
	/// While set, Update presses Spin whenever the machine is waiting; it is cleared when a spin
	/// cannot start or an interstitial is shown.
	/// </summary>
	private bool realAutoPlayActive;

	private void InitRealAutiplay()
	{
		this.realAutoPlayActive = false;
		this.SetRealAutoPlayIcons();

		UIHelper.AddButton( this.buttonRealAutoplay, this.RealAutoPlayPressed, true );
	}

	private void RealAutoPlayPressed( GameObject go )
	{
		this.realAutoPlayActive = !this.realAutoPlayActive;
		this.SetRealAutoPlayIcons();
	}

	private void SetRealAutoPlayIcons()
	{
		this.autoPlayTick.SetActive( this.realAutoPlayActive );
		this.autoPlayCross.SetActive( !this.realAutoPlayActive );
	}

	/// <summary>
	/// Walks every payout in list order and skips type 3. A per-item payout pays amt once per
	/// matching reel, and any other payout pays amt only on a full match. The summed rewards are
	/// multiplied by the spin cost, e.g. at bet level 2 (cost 14) a coin payout of amt 5 with 2
	/// matching reels gives gotCoins 10 and adds 140 cash.
	/// </summary>
	private void CheckResults( List<int> results )
	{
		this.numGamesPlayed++;
		// Uses the current spin cost for all games so far, so the total is recomputed rather than
		// accumulated.
		this.totalCost = this.numGamesPlayed * this.GetSpinCost();

		int gotCoins = 0;
		int gotGems = 0;
		int gotTokens = 0;

		List < int > payoutsToShow = new List<int>();

		int currIndex = 0;
		foreach( SlotMachinePayout sp in GlobalDatabase.GetAsset().slotsPayouts )
		{
			if( sp.type != 3 )
			{
				if( sp.payPerItem )
				{
					int numMatches = sp.NumMatches( results );
					if( numMatches != 0 )
					{
						int amt = sp.amt * numMatches;
						totalsReceived[sp.type] += ( amt * this.GetSpinCost() );
						// currIndex is the payout's position in the list, which also selects the
						// matching line box in payoutBox.
						numPayouts[currIndex] += numMatches;

						if( sp.type==0 ) // coins
						{
							gotCoins += sp.amt * numMatches;
						}
						if( sp.type==1 ) // gems
						{
							gotGems += sp.amt * numMatches;
						}
						if( sp.type==2 ) // tokens
						{
							gotTokens += sp.amt * numMatches;
						}

						payoutsToShow.Add( currIndex );
					}
				}
				else
				{
					if( sp.DoesMatch( results ) )
					{
						if( sp.type==0 ) // coins
						{
							gotCoins += sp.amt;
						}
						if( sp.type==1 ) // gems
						{
							gotGems += sp.amt;
						}
						if( sp.type==2 ) // tokens
						{
							gotTokens += sp.amt;
						}

						payoutsToShow.Add( currIndex );

						totalsReceived[sp.type] += ( sp.amt * this.GetSpinCost() );
						numPayouts[currIndex] += 1;
					}
				}
			}
			currIndex++;
		}

		if( gotCoins == 0 && gotGems == 0 && gotTokens == 0 )
		{
			this.audioGroup.Play( "Lose" );
		}
		else
		{
			this.audioGroup.Play( "Win" );
			this.GotWin();
		}

		foreach ( int ind in payoutsToShow )
		{
			this.payoutBox.lineBoxes[ind].GotWin();
		}

		// updates
		this.slotSession_coinsWon += ( gotCoins*this.GetSpinCost() );
		this.slotSession_gemsWon += ( gotGems*this.GetSpinCost() );
		this.slotSession_tokensWon += ( gotTokens*this.GetSpinCost() );

		GameVars.AddCash( gotCoins*this.GetSpinCost() );
		GameVars.bingo.AddGems( gotGems*this.GetSpinCost() );
		if( gotTokens != 0 )
		{
			// When adding the tokens reaches a new level, the reward for that level (level-1 in
			// the item list) is shown in an overlay, but only during normal play.
			if( GameVars.bingo.SlotMachine_levelAndValue.AddValueWithRewardGroup( gotTokens*this.GetSpinCost(), this.GetRewardGroup() ) )
			{
				if( this.isAutoplaying == false )
				{
					RewardItem item = this.GetRewardGroup().items[GameVars.bingo.SlotMachine_levelAndValue.level-1];
					
					Pop_RewardOverlay overlay = GameObject.Instantiate( this.rewardOverlayPrefab );
					overlay.InitFromButton( this.canvas.transform, "Slots Award!", item );
				}
			}
			// Token changes alter the level box, so the view is refreshed.
			this.Refresh();
		}

		// 100.0f forces float division; totalCost is at least 10 here because numGamesPlayed was
		// just incremented. Example: totalCost 100 and totalsReceived[0] 50 gives 50 percent.
		for( int i = 0; i < 6; i++ )
		{
			this.percentagePayouts[i] = 100.0f/ this.totalCost * this.totalsReceived[i];
		}
	}

	/// <summary>
	/// Hides the banner and reports the session length, rounded to whole seconds, along with the
	/// session totals as one analytics event.
	/// </summary>
	private void OnDestroy()
	{
		AdmobSplashscreenHandler.Admob_ShowBanner( false );

		float time = Time.time - this.session_startTime;
		this.slotSession_time = Mathf.RoundToInt( time );

		Debug.Log( "slotSession_time " + this.slotSession_time );
		Debug.Log( "slotSession_numPlays " + this.slotSession_numPlays );
		Debug.Log( "slotSession_coinsSpent " + this.slotSession_coinsSpent );
		Debug.Log( "slotSession_coinsWon " + this.slotSession_coinsWon );
		Debug.Log( "slotSession_gemsWon " + this.slotSession_gemsWon );
		Debug.Log( "slotSession_tokensWon " + this.slotSession_tokensWon );

		TNAnalytics.LogEvents( "SlotMachine", new TNAnalyticsParam[] {   new TNAnalyticsParam( "lenght_seconds", this.slotSession_time.ToString() ),
																		new TNAnalyticsParam( "num_plays", this.slotSession_numPlays.ToString() ),
																		new TNAnalyticsParam( "coins_spent", this.slotSession_coinsSpent.ToString() ),
																		new TNAnalyticsParam( "coins_won", this.slotSession_coinsWon.ToString() ),
																		new TNAnalyticsParam( "gems_won", this.slotSession_gemsWon.ToString() ),
																		new TNAnalyticsParam( "tokens_won", this.slotSession_tokensWon.ToString() )
																		} );
	}

	/// <summary>
	/// Two sequences run in parallel: the payout line fades in and back out while it scales to 1.1
	/// and back, one second in total.
	/// </summary>
	public void GotWin()
	{
		Sequence s = DOTween.Sequence();
		Sequence s2 = DOTween.Sequence();

		s.Append( this.payoutLineImage.DOFade( 1, 0.5f ) );
		s.Append( this.payoutLineImage.DOFade( 0, 0.5f ) );

		s2.Append( this.payoutLineImage.transform.DOScale( 1.1f, 0.5f ) );
		s2.Append( this.payoutLineImage.transform.DOScale( 1.0f, 0.5f ) );
	}

	/// <summary>
	/// Order matters here: the stat lists must exist before any CheckResults call, and fruitSprites
	/// (at least 6 entries) must hold the current sticker group's icons before InitPayouts and
	/// InitSlots pass them on.
	/// </summary>
	private void Start()
	{
		this.session_startTime = Time.time;
		this.slotSession_time = 0;
		this.slotSession_numPlays = 0;
		this.slotSession_coinsSpent = 0;
		this.slotSession_coinsWon = 0;
		this.slotSession_gemsWon = 0;
		this.slotSession_tokensWon = 0;

		this.totalsReceived = new List<int>();
		this.numPayouts = new List<int>();
		this.percentagePayouts = new List<float>();

		for( int i = 0; i < 10; i++ )
		{
			this.numPayouts.Add( 0 );
		}

		for( int i = 0; i < 8; i++ )
		{
			this.percentagePayouts.Add( 0 );
		}

		for( int i = 0; i < 8; i++ )
		{
			this.totalsReceived.Add( 0 );
		}

		this.numGamesPlayed = 0;
		this.totalCost = 0;

		for( int i = 0; i < 6; i++ )
		{
			this.fruitSprites[i] = GlobalDatabase.GetAsset().stickersDatabase.GetItem( GameVars.bingo.GetStickerGroupIndex(), i ).iconSprite;
		}

		this.isAutoplaying = false;
		this.InitPayouts();
		this.InitSlots();

		this.state = State.Waiting;
		UIHelper.AddButton( this.buttonSpin, this.SpinPressed, false );
		UIHelper.AddButton( this.buttonAutoplay, this.AutoPlayPressed, true );

		RewardGroup rg = this.GetRewardGroup();
		this.levelAndValueBox.InitRewardHolder( rg, string.Empty );

		this.InitBet();

		this.Refresh();

		this.InitRealAutiplay();

		// A zero-length fade hides the payout line until the first win.
		this.payoutLineImage.DOFade( 0, 0 );

		if( FirebaseHelper.GetRemoteConfigValue( "show_bannerad_slotmachine" ).BooleanValue )
		{
			AdmobSplashscreenHandler.Admob_ShowBanner( true );
		}

		this.InitIntersitial();
	}

	/// <summary>
	/// Called after bet or token changes; InitPayouts runs again because the line boxes show
	/// amounts scaled by the spin cost.
	/// </summary>
	private void Refresh()
	{
		this.UpdateRewardGroupAndValueBox();
		this.UpdateBet();
		this.buttonSpinAmountText.text = this.GetSpinCost().ToString();
		this.InitPayouts();
	}

	/// <summary>
	/// 10 plus 2 per bet level: level 0 costs 10, level 3 costs 16.
	/// </summary>
	private int GetSpinCost()
	{
		int cost = 10 + ( GameVars.bingo.saveState.slotMachineBetLevel * 2 );
		return cost;
	}

	private void UpdateRewardGroupAndValueBox()
	{
		LevelAndValue lv = GameVars.bingo.SlotMachine_levelAndValue;
		RewardGroup rg = this.GetRewardGroup();

		this.levelAndValueBox.InitFromController( "Tokens", lv, rg, false );
		this.levelAndValueBox.UpdateRewardHolder( lv );
	}

	private RewardGroup GetRewardGroup()
	{
		RewardGroup rg = GlobalDatabase.GetAsset().slotMachineRewardGroup;
		return rg;
	}

	private void AutoPlayPressed( GameObject go )
	{
		this.isAutoplaying = !this.isAutoplaying;
	}

	/// <summary>
	/// Does nothing unless the machine is waiting and cash covers the cost; real autoplay relies on
	/// the state staying Waiting to detect a refused spin.
	/// </summary>
	private void SpinPressed( GameObject go )
	{
		if( this.state != State.Waiting )
		{
			return;
		}
		if( GameVars.GetCash() < this.GetSpinCost() )
		{
			return;
		}
		this.StartSpin();
	}

	/// <summary>
	/// Runs every frame, so the button follows cash and state without explicit calls.
	/// </summary>
	private void UpdateSpinButton()
	{
		if( this.state != State.Waiting )
		{
			this.buttonSpin.interactable = false;
			return;
		}
		if( GameVars.GetCash() < this.GetSpinCost() )
		{
			this.buttonSpin.interactable = false;
		}
		else
		{
			this.buttonSpin.interactable = true;
		}
	}

	/// <summary>
	/// Checked every frame, but it acts only when the sticker group index differs from the saved
	/// one; it then resets token and sticker progress and the total score, refreshes and saves.
	/// </summary>
	private void UpdateWeekly()
	{
		int stickerGroupIndex = GameVars.bingo.GetStickerGroupIndex();
		if( GameVars.bingo.saveState.previousStickerGroupIndex != stickerGroupIndex )
		{
			Debug.Log( "Slots group index changed" );
			GameVars.bingo.saveState.previousStickerGroupIndex = stickerGroupIndex;
			GameVars.bingo.SlotMachine_levelAndValue.Reset();
			GameVars.bingo.Stickers_levelAndValue.Reset();
			
			GameVars.bingo.saveState.totalScore = 0;
			
			this.Refresh();
			SaveData.LocalSaveAll();
		}
	}

	private void Update()
	{
		this.UpdateWeekly();

		this.UpdateSpinButton();

		if( Input.GetKeyDown( KeyCode.X ) )
		{
			this.Refresh();
		}

		// Each of the 100 iterations places every reel on a random position, charges the cost and
		// scores the result immediately.
		if( this.isAutoplaying )
		{
			int times = 100;

			for( int i = 0; i < times; i++ )
			{
				foreach( UI_SlotMachineSlot s in this.slots )
				{
					s.PickRandom();
				}
				GameVars.SpendCash( this.GetSpinCost() );
				// Leaving the state at Stopped means that once instant autoplay is switched off,
				// the next frame returns to Waiting through the Stopped branch.
				this.state = State.Stopped;
				
				this.resultIndices = new List<int>();
				this.resultFruitIndices = new List<int>();
				foreach( UI_SlotMachineSlot s in this.slots )
				{
					this.resultIndices.Add( s.GetResultIndex() );
					this.resultFruitIndices.Add( s.GetResultFruitIndex() );
				}

				this.CheckResults( this.resultFruitIndices );
			}
		}
		else
		{
			if( this.state == State.Waiting )
			{
				if( this.realAutoPlayActive )
				{
					this.SpinPressed( null );
					// Still Waiting means SpinPressed refused, usually for lack of cash, so
					// automatic spinning stops.
					if( this.state == State.Waiting )
					{
						this.realAutoPlayActive = false;
					}
				}
			}
			else if( this.state == State.Spinning )
			{
				bool everyoneStopped = true;
				foreach( UI_SlotMachineSlot s in this.slots )
				{
					if( s.HasStopped() == false )
					{
						everyoneStopped = false;
					}
				}

				// Results are gathered in reel order, which is the order payout patterns compare
				// against.
				if( everyoneStopped )
				{
					this.state = State.Stopped;
					this.resultIndices = new List<int>();
					this.resultFruitIndices = new List<int>();
					foreach( UI_SlotMachineSlot s in this.slots )
					{
						this.resultIndices.Add( s.GetResultIndex() );
						this.resultFruitIndices.Add( s.GetResultFruitIndex() );
					}
					this.CheckResults( this.resultFruitIndices );
				}
			}
			else if( this.state == State.Stopped )
			{
				this.state = State.Waiting;
				// The interstitial check happens only here, after a spin has fully finished.
				this.Intersitial_TestShow();
			}
		}
	}

	private void StartSpin()
	{
		this.slotSession_numPlays++;

		this.audioGroup.Play( "ClickedSpin" );

		// Reel i starts 0.3·i seconds after the press: 0, 0.3, 0.6 for three reels.
		float preDelay = 0;
		foreach( UI_SlotMachineSlot s in this.slots )
		{
			s.StartSpin( preDelay );
			preDelay += 0.3f;
		}

		this.state = State.Spinning;
		// The cost is taken when the spin starts, and winnings are paid when all reels stop.
		GameVars.SpendCash( this.GetSpinCost() );

		slotSession_coinsSpent += this.GetSpinCost();

		this.Intersitial_SpinClicked();
	}

	/// <summary>
	/// Every reel gets the same composition list and the same spin timing ranges; each reel
	/// shuffles with its own index as the seed.
	/// </summary>
	private void InitSlots()
	{
		List<int> reels = GlobalDatabase.GetAsset().slotsReels;

		int index = 0;
		foreach( UI_SlotMachineSlot s in this.slots )
		{
			s.spinTimeA = 0.3f;
			s.spinTimeB = 0.5f;
			s.spinDecelA = 10.0f;
			s.spinDecelB = 20.0f;
			s.InitFromController( index, reels, this.fruitSprites );
			index++;
		}
	}

	/// <summary>
	/// Line boxes beyond the number of payouts are left unchanged.
	/// </summary>
	private void InitPayouts()
	{
		int index = 0;

		foreach( Slots_PayoutLineBox s in this.payoutBox.lineBoxes )
		{
			if( index < GlobalDatabase.GetAsset().slotsPayouts.Count )
			{
				s.InitFromData( this.GetSpinCost(), this.fruitSprites, this.payoutSprites, GlobalDatabase.GetAsset().slotsPayouts[index] );
			}
			index++;
		}
	}

	private void InitBet()
	{
		UIHelper.AddButton( this.button_betLess, this.BetLessPressed, true );
		UIHelper.AddButton( this.button_betMore, this.BetMorePressed, true );
	}

	/// <summary>
	/// Bet More is enabled only below maxBetLevel and when the XP level reaches
	/// GetNextXpUnlockLevel; the hint text shows that level plus one, e.g. required 5 is shown as
	/// level 6.
	/// </summary>
	private void UpdateBet()
	{
		int minBetLevel = 0;

		int cost = this.GetSpinCost();
		this.text_bet_cost.text = cost.ToString();

		this.button_betLess.interactable = true;
		this.button_betMore.interactable = true;
		if( GameVars.bingo.saveState.slotMachineBetLevel == minBetLevel )
		{
			this.button_betLess.interactable = false;
		}
		if( GameVars.bingo.saveState.slotMachineBetLevel == this.maxBetLevel )
		{
			this.button_betMore.interactable = false;
		}

		int xpLevel = GameVars.bingo.GetXPLevel();
		int nextXPUnlockLevel = this.GetNextXpUnlockLevel();
		if( this.button_betMore.interactable )
		{
			if( xpLevel >= nextXPUnlockLevel )
			{
				this.button_betMore.interactable = true;
			}
			else
			{
				this.button_betMore.interactable = false;
			}
		}

		this.text_next_unlock.text = string.Empty;
		if( nextXPUnlockLevel!=-1 )
		{
			if( xpLevel < nextXPUnlockLevel )
			{
				this.text_next_unlock.text = "unlock next bet at xp level " +( nextXPUnlockLevel+1 );
			}
		}
	}

	/// <summary>
	/// (bet level + 1) × 5: level 0 needs 5, level 2 needs 15.
	/// </summary>
	private int GetNextXpUnlockLevel()
	{
		int xpLevel = ( GameVars.bingo.saveState.slotMachineBetLevel + 1 ) * 5;
		return xpLevel;
	}

	/// <summary>
	/// Clamped at 0; Refresh updates the cost, buttons and payout boxes.
	/// </summary>
	private void BetLessPressed( GameObject go )
	{
		GameVars.bingo.saveState.slotMachineBetLevel--;
		if( GameVars.bingo.saveState.slotMachineBetLevel < 0 )
		{
			GameVars.bingo.saveState.slotMachineBetLevel = 0;
		}

		this.Refresh();
	}

	/// <summary>
	/// Clamped at maxBetLevel.
	/// </summary>
	private void BetMorePressed( GameObject go )
	{
		GameVars.bingo.saveState.slotMachineBetLevel++;
		if( GameVars.bingo.saveState.slotMachineBetLevel > this.maxBetLevel )
		{
			GameVars.bingo.saveState.slotMachineBetLevel = this.maxBetLevel;
		}

		this.Refresh();
	}

	/// <summary>
	/// When the counter has flagged an ad, it shows the interstitial, turns off real autoplay so
	/// spinning does not go on behind it, and clears the flag.
	/// </summary>
	private void Intersitial_TestShow()
	{
		if( this.adState == 1 )
		{
			Debug.Log( "Showing ad" );
			AdmobSplashscreenHandler.Admob_Intersitial();
			this.realAutoPlayActive = false;
			this.SetRealAutoPlayIcons();

			this.adState = 0;
		}
	}

	private void InitIntersitial()
	{
		this.adState = 0;
		adClickCounter = 0;
	}

	/// <summary>
	/// Counts spins while no ad is pending; on the 60th spin it flags an ad and resets the counter,
	/// and the ad then appears once that spin has finished.
	/// </summary>
	private void Intersitial_SpinClicked()
	{
		if( this.adState == 0 )
		{
			adClickCounter++;
			if( adClickCounter >= this.adClicksBetweenAds )
			{
				this.adState = 1;
				adClickCounter = 0;
			}
		}
		else if( this.adState == 1 )
		{
			adClickCounter = 0;
		}
	}
}
