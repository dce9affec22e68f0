/*
 * Drives the picture-reveal screen, where the current zone's saved tokens uncover tiles of a
 * puzzle picture one at a time. Setup picks the picture and its tile count from the zone's reward
 * group and level progress. Refresh then redraws the image, name, token count, earned tiles and
 * reward box. The token button starts a coroutine that spends every token, showing a reward
 * overlay and re-running Setup whenever a picture completes, then zeroes the zone's tokens. All
 * progress is read from and written to the zone-indexed entries of GameVars.bingo.saveState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class UI_PictureRevealer : UI_Screen_Base {

	[Group("Settings")]
	[SerializeField]
	public float perImageTime;
	[Group("Settings")]
	[SerializeField]
	public float revealSpeed;
	[Group("Settings")]
	[SerializeField]
	public AnimationCurve scaleCurve;
	[Group("Settings")]
	[SerializeField]
	public List<IntVector2> possibleSizes;

	[Group("Links")]
	[SerializeField]
	UI_PictureRevealBox revealerBox;
	[Group("Links")]
	[SerializeField]
	Pop_RewardOverlay rewardOverlayPrefab;
	[Group("Links")]
	[SerializeField]
	Canvas canvas;

	[Group("Links")]
	[SerializeField]
	UI_LevelAndValueBox2 levelAndValueBox;

	[Group("Links")]
	[SerializeField]
	Button useTokensButton;

	[Group("Links")]
	[SerializeField]
	Button backButton;

	[Group("Links")]
	[SerializeField]
	TextMeshProUGUI textPictureName;

	[Group("Links")]
	[SerializeField]
	TextMeshProUGUI textNumTokensOnButton;

	[Group("Links")]
	[SerializeField]
	PictureRevealerSharer pictureRevealerSharer;

	List<UI_PictureRevealItem> items;


	/// <summary>
	/// Returns the first configured size whose area equals size, so 12 matches (3,4) or (4,3)
	/// depending on list order; returns (0,0) when nothing matches.
	/// </summary>
	IntVector2 GetDimensionsFromSize(int size) {
		foreach (IntVector2 iv in possibleSizes) {
			int tempSize = iv.x * iv.y;
			if (tempSize == size) {
				return iv;
			}
		}
		return new IntVector2(0,0);
	}

	public override void InitScreen() {
		base.InitScreenBase (); 
		// Non-final builds grant 10 extra tokens for the current zone every time the screen
		// initializes.
		if(!SKUHelper.IsFinal())
		{
		// add some coins for testing
		GameVars.bingo.saveState.levelNewPiecesToReveal[GameVars.bingo.saveState.zoneIndex] += 10;
		}

		UIHelper.AddButton(useTokensButton, UseTokensClicked, true);

		pictureRevealerSharer.InitFromController ();

		Setup();

		AutoPlayer.ScreenHasLoaded(this);
		isAwardingTiles = false;

		TNAnalytics.LogScreen(this.name);
	}

	int pictureIndex;
	void Setup() {
		RewardGroup rg = GetRewardGroup ();
		LevelAndValue lv = GetLevelAndValue ();

		// A completed level shows the previous picture (level - 1) fully uncovered; otherwise the
		// current level's picture is shown and InitReveals later uncovers the tiles already
		// earned.
		if (lv.IsComplete (rg)) {
			pictureIndex = lv.level - 1;
			int numTiles = rg.GetItem (pictureIndex).valueNeeded;
			revealerBox.SetupPic (pictureIndex, numTiles);
			revealerBox.SetInitialReveals (numTiles);
		} else {
			pictureIndex = lv.level;
			int numTiles = rg.GetItem (lv.level).valueNeeded;
			revealerBox.SetupPic (pictureIndex, numTiles);
		}

		// set it as interactable
		SetUseButtonInteractable (true);

		levelAndValueBox.InitRewardHolder (rg, string.Empty);

		Refresh ();
	}

	RewardGroup GetRewardGroup() {
		RewardGroup rg = GlobalDatabase.GetAsset ().levelInfo [GameVars.bingo.saveState.zoneIndex].rewardGroup;
		return rg;
	}

	LevelAndValue GetLevelAndValue() {
		// make sure the levelNumPuzzlePieces entries exist
		if (GameVars.bingo.saveState.levelNumPuzzlePieces [0] == null) {
			GameVars.bingo.InitLevelNumPuzzlePieces ();
		}
		LevelAndValue lv = GameVars.bingo.saveState.levelNumPuzzlePieces [GameVars.bingo.saveState.zoneIndex];
		return lv;
	}

	void Update() {
		// In non-final builds only, R resets this zone's progress, A adds 3 tokens and Shift+A
		// adds 30.
		if (!SKUHelper.IsFinal () && Input.GetKeyDown (KeyCode.R)) {
			GetLevelAndValue ().Reset ();
			Setup ();
		}
		if (!SKUHelper.IsFinal () && Input.GetKeyDown (KeyCode.A)) {
			if (Input.GetKey (KeyCode.LeftShift)) {
				GameVars.bingo.saveState.levelNewPiecesToReveal [GameVars.bingo.saveState.zoneIndex] += 30;
			} else {
				GameVars.bingo.saveState.levelNewPiecesToReveal [GameVars.bingo.saveState.zoneIndex] += 3;
			}
			Refresh ();
		}
	}

	void Refresh() {
		RefreshInfo ();
		InitReveals ();
		RefreshRewardGroupAndValueBox ();
	}

	void RefreshRewardGroupAndValueBox() {
		LevelAndValue lv = GetLevelAndValue ();
		RewardGroup rg = GetRewardGroup ();
		levelAndValueBox.InitFromController ("Tokens", lv, rg, true);
		levelAndValueBox.UpdateRewardHolder (lv);
	}

	void RefreshInfo() {
		revealerBox.SetImage ();
		textPictureName.text = GetImageName ();
		int numTokens = GameVars.bingo.saveState.levelNewPiecesToReveal [GameVars.bingo.saveState.zoneIndex];
		textNumTokensOnButton.text = numTokens.ToString ();
	}

	string GetImageName() {
		string name = GlobalDatabase.GetAsset ().levelInfo [GameVars.bingo.saveState.zoneIndex].imageNames [pictureIndex];
		return name;
	}

	void InitReveals() {
		RewardGroup rg = GetRewardGroup ();
		LevelAndValue lv = GetLevelAndValue ();
		// A completed picture was already fully revealed by Setup, so progress is not applied
		// again.
		if (lv.IsComplete (rg)) {
			return;
		}
		int numRevealed = lv.value;
		revealerBox.SetInitialReveals (numRevealed);
	}

	public void UseTokensClicked(GameObject go) {
		int numTokens = GameVars.bingo.saveState.levelNewPiecesToReveal [GameVars.bingo.saveState.zoneIndex];
		// With no tokens the press does nothing and the button stays enabled.
		if (numTokens == 0) {
			return;
		}
		SetUseButtonInteractable (false);
		StartCoroutine (UseTokensCR (numTokens));
		SaveData.LocalSaveAll ();
	}

	public bool isAwardingTiles;
	/// <summary>
	/// Each pass uncovers the first still-covered item in the box's order and adds one to progress,
	/// pausing 0.1 s between tokens. For example, 3 tokens with 8 of 10 tiles done complete the
	/// picture on the second token. The third is spent after Setup has re-read the progress.
	/// </summary>
	IEnumerator UseTokensCR(int numToReveal) {
		isAwardingTiles = true;
		for (int i = 0; i < numToReveal; ++i) {
			List<UI_PictureRevealItem> itemsToDo = new List<UI_PictureRevealItem> ();
			List<UI_PictureRevealItem> itemsOrder = revealerBox.GetItemsOrder ();
			foreach (UI_PictureRevealItem item in itemsOrder) {
				if (!item.uncovered) {
					itemsToDo.Add (item);
				}
			}

			if (itemsToDo.Count > 0) {
				UI_PictureRevealItem item = itemsToDo [0];
				item.StartReveal (this);
			}

			LevelAndValue lv = GetLevelAndValue();
			RewardGroup rg = GetRewardGroup ();
			bool hasCompleted = false;
			// A true result marks that this token completed the picture.
			if (lv.AddValueWithRewardGroup (1, rg, true)) {
				hasCompleted = true;
			}

			RefreshInfo ();
			RefreshRewardGroupAndValueBox ();
			yield return new WaitForSeconds (0.1f);

			if (hasCompleted) {
				yield return new WaitForSeconds (1f);
				// The reward and the shared picture use lv.level - 1, the same index Setup uses
				// for a completed picture.
				RewardItem ri = rg.items [lv.level - 1];
				Pop_RewardOverlay overlay = Instantiate (rewardOverlayPrefab);
				overlay.InitFromButton (canvas.transform, "Revealed A Picture!", ri);

				// share it
				pictureRevealerSharer.InitPicture(lv.level-1);

				Pop_RewardOverlay testOverlay = FindObjectOfType<Pop_RewardOverlay> ();
				if (testOverlay != null && testOverlay.isActiveAndEnabled) {
					// give little time to share and see that it worked
					yield return new WaitForSeconds (.1f);
				}

				// Re-running Setup makes the remaining tokens apply to whichever picture the
				// updated progress now selects.
				Setup ();
			}
		}
		// put the zero'd values in the game var
		GameVars.bingo.saveState.levelNewPiecesToReveal [GameVars.bingo.saveState.zoneIndex] = 0;
		RefreshInfo ();
		RefreshRewardGroupAndValueBox ();
		SetUseButtonInteractable (true);
		isAwardingTiles = false;
	}

	void SetUseButtonInteractable(bool interactable) {
		useTokensButton.interactable = interactable;
		// Enabling is overridden when the level is already complete, so a finished picture cannot
		// take more tokens; disabling always applies.
		if (interactable) {
			RewardGroup rg = GetRewardGroup ();
			LevelAndValue lv = GetLevelAndValue ();
			if (lv.IsComplete (rg)) {
				useTokensButton.interactable = false;
			}
		}
	}

}
