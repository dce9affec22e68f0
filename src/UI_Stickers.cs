/*
 * Shows the collected count for each sticker of the current sticker group, turns collected
 * stickers into score and reward progress when the button is pressed, and shows a countdown to the
 * end of the sticker event. InitScreen wires the button and builds and fills the sticker items.
 * Update runs every frame to catch a change of sticker group and to redraw the countdown. Counts,
 * total score and group index all live in GameVars.bingo.saveState, which Refresh reads back into
 * the items and the level box after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;

public class UI_Stickers : UI_Screen_Base
{
	[SerializeField]
	AudioPlayerGroup audioGroup;
	[SerializeField]
	UI_StickerCollect stickerCollectPrefab;
	[SerializeField]
	Pop_TaskController taskController;
	[SerializeField]
	UI_SelectionGroup 		    stickersGroup;
	[SerializeField]
	UnityEngine.UI.Button 		buttonAddScores;
	[SerializeField]
	TMPro.TextMeshProUGUI 		textTotalScore;
	[SerializeField]
	UI_LevelAndValueBox2 		levelAndValueBox;
	[SerializeField]
	Pop_RewardOverlay 			rewardOverlayPrefab;
	[SerializeField]
	Canvas 						canvas;
	[SerializeField]
	GameObject 					stickerHolderGO;
	[SerializeField]
	TMPro.TextMeshProUGUI 		timeText;

	[SerializeField]
	Transform 					stickerBoardCornerA;
	[SerializeField]
	Transform 					stickerBoardCornerB;


	List<int> scores;

	public override void InitScreen()
	{
		base.InitScreenBase ();

		UIHelper.AddButton (buttonAddScores, AddScoresPressed, false);

		RewardGroup rewardGroup = GetRewardGroup ();
		levelAndValueBox.InitRewardHolder (rewardGroup, string.Empty);

		buttonAddScores.interactable = true;
		if (GameVars.bingo.Stickers_levelAndValue.IsComplete (rewardGroup)) {
			buttonAddScores.interactable = false;
		}

		InitStickers ();

		Refresh ();


		AutoPlayer.ScreenHasLoaded (this);

		TNAnalytics.LogScreen (name);
	}

	/// <summary>
	/// Picks a random world point inside the rectangle spanned by the two corner transforms. The
	/// swaps let the corners sit in any order, e.g. A.x = 5 and B.x = -3 give a range of -3 to 5,
	/// and z is always 0.
	/// </summary>
	Vector3 GetStickerBoardPos(){
		float minX = stickerBoardCornerA.position.x;
		float maxX = stickerBoardCornerB.position.x;

		float minY = stickerBoardCornerA.position.y;
		float maxY = stickerBoardCornerB.position.y;

		TNUtils.SwapFloatIfOutOfOrder (ref minX, ref maxX);
		TNUtils.SwapFloatIfOutOfOrder (ref minY, ref maxY);



		float x = TNRandom.RandBetweenFloat (minX, maxX);
		float y = TNRandom.RandBetweenFloat (minY, maxY);

		return new Vector3 (x, y, 0);
	}

	RewardGroup GetRewardGroup(){
		int index = GameVars.bingo.GetStickerGroupIndex ();
		RewardGroup rewardGroup = GlobalDatabase.GetAsset().stickersDatabase.rewardGroups [index];
		return rewardGroup;
	}

	void UpdateWeekly(){
		int groupIndex = GameVars.bingo.GetStickerGroupIndex ();
		// Runs every frame but acts only when the group index differs from the saved one. Storing
		// the new index first makes the reset happen once per change; slot machine progress,
		// sticker progress and total score all start over before saving.
		if (GameVars.bingo.saveState.previousStickerGroupIndex != groupIndex) {
			Debug.Log ("Stickers group index changed");
			GameVars.bingo.saveState.previousStickerGroupIndex = groupIndex;
		
			GameVars.bingo.SlotMachine_levelAndValue.Reset ();
			GameVars.bingo.Stickers_levelAndValue.Reset ();
			GameVars.bingo.saveState.totalScore = 0;

			InitStickers ();
			Refresh ();

			SaveData.LocalSaveAll ();
		}
	}

	void Update()
	{
		UpdateWeekly ();


		System.TimeSpan timeSpan = GameVars.bingo.GetTimeUntilStickersEventFinishes ();
		// Each field is padded to two digits, e.g. 1 day 5 h 3 min 9 s shows as 01:05:03:09.
		string text = timeSpan.Days.ToString ("#00") + ":" + timeSpan.Hours.ToString ("#00") + ":" + timeSpan.Minutes.ToString ("#00") + ":" + timeSpan.Seconds.ToString ("#00");
		timeText.text = "Time Left " + text;
	



		// Key R, skipped when SKUHelper.IsFinal() is true, clears sticker progress and score. Key
		// S adds a random 20 to 25 to each of the first nine counts and re-enables the button.
		if (!SKUHelper.IsFinal () && UnityEngine.Input.GetKeyDown (KeyCode.R)) {
			GameVars.bingo.Stickers_levelAndValue.Reset ();
			GameVars.bingo.saveState.totalScore = 0;
			Refresh ();
		}
		if (UnityEngine.Input.GetKeyDown (KeyCode.S)) {
			for (int i = 0; i < 9; i++) {
				GameVars.bingo.saveState.stickersCollected [i] += TNRandom.RandBetweenInt (20, 25);
			}
			buttonAddScores.interactable = true;
			Refresh ();
		}
	


		UpdateScore ();
	}

	void UpdateScore(){
	}

	public void AddScoresPressed(GameObject go)
	{
		buttonAddScores.interactable = false;


		int score = GameVars.bingo.GetNumStickersToAddScore();
		// With nothing to add it returns with the button still disabled, and nothing is saved.
		if (score == 0) {
			return;
		}

		audioGroup.Play ("CollectStickers");


		// Started before ResetCollectedStickers because the coroutine copies the counts
		// synchronously up to its first yield; if it started after the reset, it would find zeros
		// and show no icons.
		StartCoroutine (AddScoreCollects ());

		GameVars.bingo.saveState.totalScore += score;
		Debug.Log ("adding " + score);

		

		RewardGroup rewardGroup = GetRewardGroup ();
		List<RewardItem> rewards = GameVars.bingo.AdvanceStickerRewardItems (score, rewardGroup);
		foreach (RewardItem rewardItem in rewards) {
			Pop_RewardOverlay screen = Instantiate (rewardOverlayPrefab);
			screen.InitFromButton (canvas.transform, "Sticker Award!", rewardItem);

		}

		GameVars.bingo.ResetCollectedStickers ();

		SaveData.LocalSaveAll ();

		Refresh ();
	}

	IEnumerator AddScoreCollects() {
		scores = new List<int> ();
		for (int i = 0; i < 9; i++) {
			int s = GameVars.bingo.saveState.stickersCollected [i];
			// Each sticker sends at most ten icons, e.g. a count of 23 flies 10.
			if(s > 10){
				s = 10;
			}
			scores.Add (s);
		}


		WaitForSeconds wait = new WaitForSeconds (0.02f);
		List<IntVector2> toDoList = new List<IntVector2> ();
		for (int i = 0; i < 9; i++) {
			int numScores = scores [i];
			for (int j = 0; j < numScores; j++) {
				toDoList.Add (new IntVector2 (i, j));
			}
		}
		// The (sticker, copy) pairs are shuffled so icons from different stickers interleave; at
		// 0.02 s per icon, the full 90 take about 1.8 seconds.
		toDoList.Shuffle (1000);

		foreach (IntVector2 toDo in toDoList) {
			int i = toDo.x;
			int j = toDo.y;
			// Add a score mark.
			Pop_StickerItem stickerItem = (Pop_StickerItem)stickersGroup.GetItem (i);

			StickersDatabaseItem dbItem = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), i);

			UI_StickerCollect item = Instantiate (stickerCollectPrefab);
			// The icon is reparented first, then placed at the source sticker's world position
			// with unit scale, and given a random board point as its target.
			item.transform.parent = stickerHolderGO.transform;
			item.transform.position = stickerItem.transform.position;
			item.transform.localScale = Vector3.one;
			Vector3 toPos = GetStickerBoardPos ();
			item.InitFromController (dbItem.iconSprite, toPos);

			yield return wait;
		}
	}

	void Refresh(){
		UpdateStickers ();
		UpdateRewardGroupAndValueBox ();
	}

	void UpdateRewardGroupAndValueBox(){
		LevelAndValue levelAndValue =  GameVars.bingo.Stickers_levelAndValue;
		RewardGroup rewardGroup = GetRewardGroup ();
		levelAndValueBox.InitFromController ("Stickers", levelAndValue, rewardGroup, false);

		levelAndValueBox.UpdateRewardHolder (levelAndValue);
	}

	void InitStickers()
	{
		stickersGroup.Init ();
		stickersGroup.SetSelection (0);
		for (int i = 0; i < stickersGroup.NumItems (); i++) {
			Pop_StickerItem item = (Pop_StickerItem)(stickersGroup.GetItem (i));
			item.index = i;
		}
	}

	void UpdateStickers(){
		for (int i = 0; i < stickersGroup.NumItems (); i++) {
			StickersDatabaseItem item = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(),i);
			Pop_StickerItem stickerItem = (Pop_StickerItem)(stickersGroup.GetItem (i));
			stickerItem.stickerImage.sprite = item.iconSprite;
			stickerItem.textValue.text = item.value + " points";

			int numCollected = GameVars.bingo.saveState.stickersCollected[i];
			stickerItem.textAmt.text = numCollected.ToString ();
		}
	}
}
