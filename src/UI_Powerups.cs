/*
 * Runs the powerup screen, where the player pays cash for standard (index 0) or premium (index 1)
 * powerup draws and browses the draws bought on this visit. Each new draw is appended to
 * powerupDraws and becomes current. currentDraw is -1 until the first draw, which blanks the slots
 * and disables browsing. PlayPressed copies the current draw's indices into
 * GameVars.bingo.levelPowerups, then loads the game screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Powerups : UI_Screen_Base {

	[SerializeField]
	AudioPlayerGroup audioGroup;

	[SerializeField]
	Button buttonPlay;

	[SerializeField]
	Button buttonDraw1;

	[SerializeField]
	Button buttonDraw2;

	[SerializeField]
	Button buttonPrevSet;

	[SerializeField]
	Button buttonNextSet;

	[SerializeField]
	TextMeshProUGUI draw1CostText;

	[SerializeField]
	TextMeshProUGUI draw2CostText;

	[SerializeField]
	TextMeshProUGUI textCurrentDraw;

	[SerializeField]
	List<PowerupSelected> currentDrawList;

	List<PowerupDraw> powerupDraws;

	int currentDraw;
	int maxDraws;

	public override void InitScreen() {
		base.InitScreenBase ();
		UIHelper.AddButton (buttonPlay, PlayPressed, false);
		UIHelper.AddButton (buttonDraw1, Draw1Pressed, false);
		UIHelper.AddButton (buttonDraw2, Draw2Pressed, false);
		UIHelper.AddButton (buttonPrevSet, PrevSetPressed, true);
		UIHelper.AddButton (buttonNextSet, NextSetPressed, true);

		draw1CostText.text = GameVars.bingo.GetPowerupDrawCost (0).ToString ();
		draw2CostText.text = GameVars.bingo.GetPowerupDrawCost (1).ToString ();


		maxDraws = 3;
		currentDraw = -1;
		powerupDraws = new List<PowerupDraw> ();
		Refresh ();

		AutoPlayer.ScreenHasLoaded(this);

		TNAnalytics.LogScreen(name);

		// The per-level powerup spending total starts from zero on each visit, and DoDraw adds
		// every cost to it.
		GameVars.bingo.amtSpentForLevel_Powerups = 0;
	}

	/// <summary>
	/// Staggers the slot animations by 0.15 s each, giving 0, 0.15 and 0.3 s for three slots.
	/// </summary>
	void BringOnDraw(List<PowerupSelected> list) {
		float delay = 0f;
		foreach (PowerupSelected ps in list) {
			ps.MoveOn (delay);
			delay += .15f;
		}
	}

	void PrevSetPressed(GameObject go) {
		// Browsing is ignored until a draw exists, and the index is clamped at the first draw.
		if (currentDraw == -1) {
			return;
		}
		--currentDraw;
		if (currentDraw < 0) {
			currentDraw = 0;
		}
		Refresh ();
		BringOnDraw (currentDrawList);
	}

	void NextSetPressed(GameObject go) {
		if (currentDraw == -1) {
			return;
		}
		++currentDraw;
		// Clamped at the last draw.
		if (currentDraw >= powerupDraws.Count) {
			currentDraw = powerupDraws.Count - 1;
		}
		Refresh ();
		BringOnDraw (currentDrawList);
	}

	public void Draw1Pressed(GameObject go) {
		if (GameVars.GetCash () >= GameVars.bingo.GetPowerupDrawCost (0)) {
			DoDraw (0);
			audioGroup.Play ("DoDraw1");
			Refresh ();
		} else {
			// Without enough cash, the coin purchase overlay opens instead of a draw.
			StartOverlay ("pop_scene_buy_coins_overlay");
		}
	}

	public void ChooseBestDraw() {
		if (powerupDraws.Count == 0) {
			currentDraw = -1;
			return;
		}
		// Keeps the first highest score, so scores 3, 11, 11 select index 1; if every score is 0,
		// the first draw is chosen.
		int maxScore = 0;
		int bestDraw = 0;
		for (int i = 0; i < powerupDraws.Count; ++i) {
			PowerupDraw pd = powerupDraws [i];
			int score = pd.GetScore ();
			if (score > maxScore) {
				maxScore = score;
				bestDraw = i;
			}
		}
		currentDraw = bestDraw;
		Refresh ();
	}

	public bool CanDoDraw(int index) {
		return (GameVars.GetCash () >= GameVars.bingo.GetPowerupDrawCost(index));
	}

	public void Draw2Pressed(GameObject go) {
		if (GameVars.GetCash () >= GameVars.bingo.GetPowerupDrawCost (1)) {
			DoDraw (1);
			audioGroup.Play ("DoDraw2");
			Refresh ();
		} else {
			StartOverlay ("pop_scene_buy_coins_overlay");
		}
	}

	void UpdatePowerups() {
	}

	void Refresh() {
		UpdateDrawDisplay ();
	}

	void DoDraw(int levelIndex) {
		if (levelIndex == 0) {
			GameVars.bingo.AddStat (GlobalStat.StandardDraws, 1);
		}
		if (levelIndex == 1) {
			GameVars.bingo.AddStat (GlobalStat.PremuimDraws, 1);
		}
		// The new draw becomes the current one before its cost is charged.
		PowerupDraw pd = GameVars.bingo.GetPowerupDraw (levelIndex);
		powerupDraws.Add (pd);
		currentDraw = powerupDraws.Count - 1;
		GameVars.SpendCash (GameVars.bingo.GetPowerupDrawCost(levelIndex));
		GameVars.bingo.amtSpentForLevel_Powerups += GameVars.bingo.GetPowerupDrawCost (levelIndex);
		string powerupName = "Powerup_Standard";
		if (levelIndex == 1) {
			powerupName = "Powerup_Premium";
		}

		TNAnalytics.SpendCurrency (TNAnaltyicsCurrency.Tokens, powerupName, GameVars.bingo.GetPowerupDrawCost (levelIndex));

		BringOnDraw (currentDrawList);
	}

	/// <summary>
	/// Builds a shuffled pool in which scarcity i contributes scarcityTable[i] entries from its
	/// shuffled active items. j % items.Count repeats items when more are asked for than exist, so
	/// 2 items and a count of 5 give A, B, A, B, A.
	/// </summary>
	List<int> GetPossibleList(int[] scarcityTable) {
		List<int> possibleList = new List<int> ();
		for (int i = 0; i < 3; ++i) { // this is the scarcity enum
			List<PowerupDatabaseItem> items = GlobalDatabase.GetAsset ().powerupDatabase.GetActiveScarcityItemsList(i);
			TNUtils.Shuffle (items, 300);
			for (int j = 0; j < scarcityTable[i]; ++j) { // how much to add of this scarcity
				possibleList.Add (GlobalDatabase.GetAsset ().powerupDatabase.GetItemIndex( items[j % items.Count] ));
			}
		}
		TNUtils.Shuffle (possibleList, 1000);
		return possibleList;
	}

	void UpdateDrawDisplay() {
		if (currentDraw == -1) {
			buttonPrevSet.interactable = false;
			buttonNextSet.interactable = false;
			textCurrentDraw.text = "Draw a set of powerups.";
			foreach (PowerupSelected ps in currentDrawList) {
				ps.SetBlank ();
			}
			return;
		}
		textCurrentDraw.text = "Draw " + (currentDraw+1).ToString() + "/" + powerupDraws.Count.ToString();
		PowerupDraw pd = powerupDraws [currentDraw];
		// Each slot reads the matching index of the draw, so currentDrawList must not be longer
		// than the draw's index list.
		for (int i = 0; i < currentDrawList.Count; ++i) {
			PowerupSelected psel = currentDrawList [i];
			psel.SetPowerup (pd.powerupIndices [i]);
		}
		buttonPrevSet.interactable = true;
		buttonNextSet.interactable = true;
		// Prev is disabled on the first draw and Next on the last, so with a single draw both are
		// off.
		if (currentDraw == 0) {
			buttonPrevSet.interactable = false;
		}
		if (currentDraw == (powerupDraws.Count - 1)) {
			buttonNextSet.interactable = false;
		}
	}

	public void PlayPressed(GameObject go) {
		SaveData.LocalSaveAll();

		GameVars.hasComeFromUI = true;
		// A fresh list is assigned even with no draw, so the game then starts with no powerups
		// rather than an earlier selection.
		GameVars.bingo.levelPowerups = new List<int> ();
		if (currentDraw != -1) {
			PowerupDraw pd = powerupDraws [currentDraw];
			foreach (int index in pd.powerupIndices) {
				GameVars.bingo.levelPowerups.Add (index);
			}
		}
		GlobalUIController.StartScreen ("pop_scene_game_traditional", .3f, true);
	}

	void Update() {
		UpdatePowerups ();
	}
}
