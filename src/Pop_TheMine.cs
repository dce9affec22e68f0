/*
 * Runs the gem mine screen, where gems accrue over the day and the player collects those not yet
 * taken. InitScreen wires the collect and video buttons. FixedUpdate then handles debug keys and
 * calls UpdateText each physics step to refresh the counts, countdown and rainbow fill. Progress
 * and granted gems go through GameVars.bingo and are saved after each collect, after a successful
 * video and on destroy. VIP doubles both what is shown and what is granted.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Pop_TheMine : UI_Screen_Base, ISuccessOrFailHandler {

	[SerializeField] AudioPlayerGroup audioGroup;
	[SerializeField] TextMeshProUGUI textBaseAmount;
	[SerializeField] TextMeshProUGUI textBonusAmount;
	[SerializeField] TextMeshProUGUI textAmountToCollect;
	[SerializeField] TextMeshProUGUI textTimeUntilNextGem;
	[SerializeField] TextMeshProUGUI textDebugTime;
	[SerializeField] Button buttonCollect;
	[SerializeField] Button watchVideoButton;
	[SerializeField] TextMeshProUGUI watchVideoText;
	[SerializeField] ParticleSystem collectParticles;
	[SerializeField] Image rainbowFillImage;

	float fillAmount;

	[System.NonSerialized]
	[AdvancedInspector.Inspect]
	long dailyStartTimeBinary = 636329952000000000;

	[AdvancedInspector.Inspect]
	void SetDailyStartTime () {
		GameVars_Bingo gameVars = GameVars.bingo;
		gameVars.saveState.gemMineDailyStartTime.Set(dailyStartTimeBinary);
	}

	[System.NonSerialized]
	[AdvancedInspector.Inspect]
	int dailyGems;

	[AdvancedInspector.Inspect]
	void SetStuff () {
		GameVars_Bingo gameVars = GameVars.bingo;
		gameVars.saveState.bonusDailyGems = dailyGems;
		InitScreen();
		textDebugTime.text = gameVars.GetDateTimeNow().ToString() + " / " + gameVars.GemMine_GetNextGemTime().ToString();
	}

	public override void InitScreen () {
		base.InitScreenBase();
		UIHelper.AddButton(buttonCollect, CollectPressed);
		UIHelper.AddButton(watchVideoButton, WatchVideoPressed);
		if (!AdMediator.CanShowRewardAd()) {
			watchVideoButton.gameObject.SetActive(false);
		}
		watchVideoText.text = "Watch a video for " + GetVideoResult().ToString();
		MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[1], 0.5f);
		AutoPlayer.ScreenHasLoaded(this);
		TNAnalytics.LogScreen(this.name);
		fillAmount = 0f;
		collectParticles.Stop();
	}

	void WatchVideoPressed (GameObject go) {
		if (!AdMediator.CanShowRewardAd()) return;
		AdMediator.ShowRewardAd(this);
	}

	void OnDestroy () {
		SaveData.LocalSaveAll();
	}

	public void CollectPressed (GameObject go) {
		GameVars_Bingo gameVars = GameVars.bingo;
		int numToCollect = NumGemsAvailableToCollect();
		// The collected tally is recorded before the VIP doubling, so it stays in the base units
		// that NumGemsAvailableToCollect subtracts. For example, 7 gems accrued with 4 taken gives
		// 3; a VIP player receives 6, but the tally rises by 3.
		gameVars.GemMine_AddNumDailyGemsColleted(numToCollect);
		if (GameVars.bingo.IsVIPActive()) numToCollect *= 2;
		gameVars.AddGems(numToCollect);
		if (gameVars.GemMine_IsOverADay()) {
			gameVars.GemMine_SetBaseToToday();
		}
		if (numToCollect != 0) {
			collectParticles.Stop();
			collectParticles.Play();
		}
		SaveData.LocalSaveAll();
	}

	/// <summary>
	/// Gems accrued since the day started minus those already collected, in base units without VIP
	/// doubling.
	/// </summary>
	int NumGemsAvailableToCollect () {
		GameVars_Bingo gameVars = GameVars.bingo;
		int numToCollect = gameVars.GemMine_GetNumGemsSinceDayStarted();
		numToCollect -= gameVars.GemMine_GetNumDailyGemsColleted();
		return numToCollect;
	}

	void UpdateText () {
		GameVars_Bingo gameVars = GameVars.bingo;
		System.DateTime nextGemTime = gameVars.GemMine_GetNextGemTime();
		System.DateTime timeNow = gameVars.GetDateTimeNow();
		System.TimeSpan ts = nextGemTime - timeNow;
		int numToCollect = NumGemsAvailableToCollect();
		// VIP doubles only the displayed values here; CollectPressed doubles the granted amount
		// separately.
		int numToCollectMax = (int) gameVars.GemMine_GetNumGemsPerDay();
		int generatedNumGems = gameVars.GemMine_GetBaseDailyGems();
		int extraNumGems = gameVars.saveState.bonusDailyGems;

		if (GameVars.bingo.IsVIPActive()) {
			generatedNumGems *= 2;
			extraNumGems *= 2;
			numToCollect *= 2;
			numToCollectMax *= 2;
		}
		textBaseAmount.text = generatedNumGems.ToString();
		textBonusAmount.text = extraNumGems.ToString();
		textDebugTime.text = gameVars.GetDateTimeNow().ToString() + " / " + gameVars.GemMine_GetNextGemTime().ToString();

		if (gameVars.GemMine_IsOverADay()) {
			textTimeUntilNextGem.text = "----";
		} else {
			textTimeUntilNextGem.text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
		}
		textAmountToCollect.text = numToCollect.ToString() + "/" + numToCollectMax.ToString();

		System.DateTime nextGemTimeNow = GameVars.bingo.GemMine_GetNextGemTime();
		System.DateTime lastGemTime = nextGemTimeNow;
		// The previous gem time is one gem interval before the next one. gemInterval therefore
		// equals the seconds per gem, and the fill target is the fraction of that interval already
		// elapsed.
		lastGemTime = lastGemTime.AddSeconds(-GameVars.bingo.GemMine_GetSecondsPerGem());
		System.DateTime timeTimeNow = GameVars.bingo.GetDateTimeNow();

		System.TimeSpan gemInterval = nextGemTimeNow - lastGemTime;
		System.TimeSpan timeSinceLastGem = timeTimeNow - lastGemTime;

		float gemIntervalSeconds = (float)gemInterval.TotalSeconds;
		float secondsSinceLastGem = (float)timeSinceLastGem.TotalSeconds;
		
		float toFillAmount = TNUtils.ScaleToPreLimit(0f, 1f, 0f, gemIntervalSeconds, secondsSinceLastGem);
		// Eases the fill a tenth of the remaining gap per call. From 0 toward a target of 1 it
		// reads 0.1, 0.19, then 0.271 over three physics steps.
		fillAmount += (toFillAmount - fillAmount) * 0.1f;
		
		rainbowFillImage.fillAmount = fillAmount;
	}

	void FixedUpdate () {
		GameVars_Bingo gameVars = GameVars.bingo;
		// Debug keys outside final builds: B adds 10 bonus gems (100 with left shift), and V
		// removes the same amounts.
		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.B)) {
			gameVars.saveState.bonusDailyGems += 10;
			if (Input.GetKey(KeyCode.LeftShift)) {
				gameVars.saveState.bonusDailyGems += 90;
			}
		}
		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.V)) {
			gameVars.saveState.bonusDailyGems -= 10;
			if (Input.GetKey(KeyCode.LeftShift)) {
				gameVars.saveState.bonusDailyGems -= 90;
			}
		}
		if (Input.GetKeyDown(KeyCode.I)) {
			Debug.Log("Gem start time " + gameVars.GemMine_GetDailyStartTime().ToString());
			Debug.Log("Gems Per Day " + gameVars.GemMine_GetNumGemsPerDay());
			Debug.Log("Seconds Per Gem " + gameVars.GemMine_GetSecondsPerGem());
		}
		if (gameVars.GemMine_IsOverADay()) {
			buttonCollect.interactable = true;
			textAmountToCollect.text = "Day";
		} else {
			buttonCollect.interactable = true;
		}
		UpdateText();
	}

	/// <summary>
	/// Receives the result of the rewarded video started in WatchVideoPressed; only a success
	/// grants the gems_video amount and saves.
	/// </summary>
	public void SuccessOrFailCallback (bool success, string info) {
		int gemsInc = GetVideoResult();
		if (success) {
			Debug.LogError("GEMS ADDED " + gemsInc);
			GameVars.bingo.BuyGems(gemsInc);
			SaveData.LocalSaveAll();
		} else {
			Debug.LogError("GEMS FAILED");
		}
	}

	/// <summary>
	/// Reads the gem count from the gems_video IAP entry, used for both the button label and the
	/// reward.
	/// </summary>
	int GetVideoResult () {
		JsonImport_IAP asset = GameVars.GetIAPDataById("gems_video");
		return asset.Gems;
	}
}
