/*
 * Runs the level-select screen, where the player picks a zone from a horizontally scrolling row of
 * level items. InitScreen wires each button to its handler, builds and fills the level group,
 * restores the saved scroll position and then checks for a special-offer overlay.
 * UpdateLevelSelectGroup locks or opens each item by comparing the player's XP level with the
 * level's threshold, fills in its texts and icons, and bends a line toward the next item. Update
 * writes the scroll position back to GameVars every frame and handles the mobile back key.
 * Overlays call OverlayUpdated when they close, which runs the same item refresh again.
 */
using AdvancedInspector;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TNamespace;
using TNamespace.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


public class Pop_LevelSelect : UI_Screen_Base
{
	#region VARS
	[SerializeField] private Canvas canvas;
	[SerializeField] private Pop_LoadServerDataOverlay loadServerDataPrefab;
	[SerializeField] private Pop_FacebookLikeOverlay facebookLikeOverlayPrefab;

	[SerializeField] private Button buttonQuitToTitleScreen;
	[SerializeField] private Button buttonOptions;
	[SerializeField] public UI_SelectionGroup levelGroup = null;
	[SerializeField] private Button buttonShop;
	[SerializeField] private Button buttonTasks;
	[SerializeField] private Button buttonSocalGroup;
    [SerializeField] private Button buttonSpin;
    [SerializeField] private Button buttonTreasure;
    [SerializeField] private Button buttonStickers;
    [SerializeField] private Button buttonMine;
    [SerializeField] private Button buttonGallery;
	[SerializeField] private Button buttonGifts;
	[SerializeField] private Button buttonSlots;
    [SerializeField] private Button buttonReload;
	[SerializeField] private Button buttonFacebookLike;
	[SerializeField] private Button buttonSpecialOffer;
	[SerializeField] private Button buttonHighScores;
	[SerializeField] private Button buttonBingoLeague;
	[SerializeField] private Button buttonCreatures;
	[SerializeField] private Button buttonMegaBingo;
	[SerializeField] private Button buttonChatroom;
	[SerializeField] private Button buttonDailyNumber;
	[SerializeField] private Button buttonVipClubSubscription;
	[SerializeField] private Button buttonTest;

	[SerializeField] private GameObject firstTimeOverlayGO;

	[SerializeField] private ScrollRect levelsScrollRect;

    [SerializeField] private UI_BackToQuitOverlay backToQuitOverlay;

	private int adTestIndex = 0;
	#endregion

	#region METHODS

	/// <summary>
	/// levelIndex must be a valid index into the database's levelInfo list; the item loops pass
	/// indices up to the group's item count.
	/// </summary>
	private int GetLevelXpValue (int levelIndex)
	{
		LevelInfo li = GlobalDatabase.GetAsset().levelInfo[levelIndex];
		return li.XpLevel;
	}

	public override void InitScreen()
	{
		// The group is initialised and its press handlers are added before the first
		// UpdateLevelSelectGroup call fills in each item.
		InitScreenBase();
		GameVars.SetTimeScale();
        backToQuitOverlay.gameObject.SetActive(false);

        UIHelper.AddButton(buttonQuitToTitleScreen, QuitToTitleScreenPressed);
		UIHelper.AddButton(buttonOptions, OptionsPressed);
		UIHelper.AddButton(buttonShop, ShopPressed);
		UIHelper.AddButton(buttonTasks, TasksPressed);
		UIHelper.AddButton(buttonSpin, SpinPressed);
        UIHelper.AddButton(buttonTreasure, TreasurePressed);
        UIHelper.AddButton(buttonStickers, StickersPressed);
        UIHelper.AddButton(buttonMine, MinePressed);
        UIHelper.AddButton(buttonGallery, GalleryPressed);
		UIHelper.AddButton(buttonReload, ReloadPressed);
		UIHelper.AddButton(buttonFacebookLike, FacebookLikePressed);
		UIHelper.AddButton(buttonSpecialOffer, SpecialOfferPressed);
		UIHelper.AddButton(buttonHighScores, HighScoresPressed);
		UIHelper.AddButton(buttonBingoLeague, BingoLeaguePressed);
		UIHelper.AddButton(buttonGifts, GiftsPressed);
		UIHelper.AddButton(buttonSlots, SlotsPressed);
		UIHelper.AddButton(buttonTest, TestPressed);
		UIHelper.AddButton(buttonCreatures, CreaturesPressed);
		UIHelper.AddButton(buttonMegaBingo, MegaBingoPressed);
		UIHelper.AddButton(buttonChatroom, ChatroomPressed);
		UIHelper.AddButton(buttonVipClubSubscription, VIPSubscriptionPressed);
		UIHelper.AddButton(buttonDailyNumber, DailyNumberPressed);

		MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[0], 0.5f);

		InitLevelSelectGroup();
		UpdateLevelSelectGroup();

		// Restores the value that Update copies into GameVars every frame, so coming back to this
		// screen shows the same part of the row.
		levelsScrollRect.horizontalNormalizedPosition = GameVars.bingo.lastLevelSelectScrollPosition;

		AutoPlayer.ScreenHasLoaded(this);

		TNAnalytics.LogScreen(name);

		firstTimeOverlayGO.SetActive(false);
		// The help overlay appears only on the first visit. The flag is set in the save state
		// here, but this method does not write it to disk itself.
		if (!GameVars.bingo.saveState.hasShownLevelSelectHelp)
		{
			firstTimeOverlayGO.SetActive(true);

			GameVars.bingo.saveState.hasShownLevelSelectHelp = true;
		}

		// Started last, so the special-offer check runs one second after the screen has finished
		// setting itself up.
		StartCoroutine(ShowOverlayCR());
	}

	private IEnumerator ShowOverlayCR()
	{
		yield return new WaitForSeconds(1f);

		if (SpecialOfferHandler.TestShowAutomatic())
		{
			StartOverlay("pop_scene_buy_special_offer_overlay");
		}
	}

	/// <summary>
	/// Pop_LoadServerDataOverlay calls this from its close handler, so the items show any data that
	/// was reloaded.
	/// </summary>
	public override void OverlayUpdated()
	{
		Refresh();
	}

	private void Update()
    {
        // Unity reports the Android back button as KeyCode.Escape. The first press shows the quit
        // overlay, and a second press while it is visible quits. The return skips the rest of that
        // frame, including the scroll-position save.
        if (SKUHelper.IsMobile())
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (backToQuitOverlay.gameObject.activeSelf)
                {
                    TNAnalytics.LogEvent("PressedBackToQuitGame");
                    Application.Quit();
                }
                else
                {
                    backToQuitOverlay.Show();
                }
                return;
            }
        }

        GameVars.bingo.lastLevelSelectScrollPosition = levelsScrollRect.horizontalNormalizedPosition;

		UpdateMarkers();

		// J and R are keyboard shortcuts. J calls Test on the treasure save state, and R opens the
		// server-data loader the same way the Reload button does.
		if (Input.GetKeyDown(KeyCode.J))
		{
			GameVars.bingo.saveState.treasure.Test();
		}

		if (Input.GetKeyDown(KeyCode.R))
		{
			ReloadPressed(null);
		}
	}

	/// <summary>
	/// The GameObject argument is not read, so Update can pass null.
	/// </summary>
	private void ReloadPressed(GameObject go)
	{
		ShowLoadServerDataPopup();
    }

	private void ShowLoadServerDataPopup()
	{
		// Each call creates a new overlay under this screen's canvas and passes itself in, so the
		// overlay can call OverlayUpdated on close.
		Pop_LoadServerDataOverlay loadServerData = Instantiate(loadServerDataPrefab);
		loadServerData.InitFromController(this, canvas.transform);
    }

	private void Refresh()
	{
		UpdateLevelSelectGroup();
	}

	#region LEVEL_SELECT_GROUP

	private void InitLevelSelectGroup()
	{
		levelGroup.Init();
		levelGroup.SetSelection(0);

		for (int i = 0; i < levelGroup.NumItems(); i++)
		{
			// The cast assumes every item in the group is a Pop_LevelSelectItem.
			Pop_LevelSelectItem item = (Pop_LevelSelectItem)levelGroup.GetItem(i);
			item.AddButton(LevelPressed, null);
			UIHelper.AddButton(item.pictureButton, PicturePressed);
		}
	}

	/// <summary>
	/// Uses the same open test as UpdateLevelSelectGroup and returns the last open index, or 0 if
	/// none is open. Example: at XP level 4 with thresholds 1, 3, 5, 9 the comparisons are 4&gt;=0,
	/// 4&gt;=2, 4&gt;=4 and 4&gt;=8, so the result is 2.
	/// </summary>
	public int GetGighestAvailableIndex()
	{
		int xpLevel = GameVars.bingo.GetXPLevel();
		int available = 0;
		for (int i = 0; i < levelGroup.NumItems(); i++)
		{
			// The threshold is lowered by one before the comparison, so a level with XpLevel 5
			// opens at XP level 4.
			int xp = GetLevelXpValue(i) - 1;
			bool open = xpLevel >= xp;


			if (open)
			{
				available = i;
			}
		}

		return available;
	}

	private void UpdateLevelSelectGroup()
	{
		int xpLevel = GameVars.bingo.GetXPLevel();
		int numItems = levelGroup.NumItems();
		for (int i = 0; i < numItems; i++)
		{
			Pop_LevelSelectItem item = (Pop_LevelSelectItem)levelGroup.GetItem(i);

			int xp = GetLevelXpValue(i) - 1;
			bool open = xpLevel >= xp;

			item.isAvailable = open;
			item.zoneIndex = i;

			// The locked and owned visuals are always set to opposite states.
			item.SetLockedActive(!open);
			item.SetOwnedActive(open);

			item.puzzlePieceGO.SetActive(open);
			RewardGroup rewardGroup = GetRewardGroup(i);
			LevelAndValue lav = GetLevelAndValue(i);

			// Shows the count of new pieces left to reveal, and forces it to 0 once the zone's
			// puzzle is complete for its reward group. Both save-state arrays are indexed by item,
			// so they need at least as many entries as there are items.
			item.itemAvailable.ShowExternal(GameVars.bingo.saveState.levelNewPiecesToReveal[i]);
			if (GameVars.bingo.saveState.levelNumPuzzlePieces[i].IsComplete(rewardGroup))
			{
				item.itemAvailable.ShowExternal(0);
			}

			// Adding back the one removed above displays the raw XpLevel from the database.
			item.xpRequiredText.text = (xp + 1).ToString();

			item.levelNameText.text = GlobalDatabase.GetAsset().levelInfo[i].levelName;

			item.flagImage.sprite = GlobalDatabase.GetAsset().levelInfo[i].uiSprite;

			int lvl = lav.level;
			// Turns on the first lav.level of the five picture icons; for example, level 3 shows
			// icons 0 to 2, and anything above 5 shows all five. pictureImages needs at least five
			// entries.
			for (int j = 0; j < 5; j++)
			{
				item.pictureImages[j].enabled = false;

				if (lvl > j)
				{
					item.pictureImages[j].enabled = true;
				}
			}

			// draw line
			if (i < (numItems - 1))
			{
				item.lineRenderer.enabled = true;

				int next = i + 1;
				Pop_LevelSelectItem nextItem = (Pop_LevelSelectItem)levelGroup.GetItem(next);

				// With a null camera these calls return the x and y of the local positions, so p1
				// - p0 is the offset between the two items.
				Vector2 p0 = RectTransformUtility.WorldToScreenPoint(null, item.transform.localPosition);
				Vector2 p1 = RectTransformUtility.WorldToScreenPoint(null, nextItem.transform.localPosition);

				List<Vector2> points = new List<Vector2>();
				// The line starts at the item's origin and forms a step. For v = (200, 80) the
				// points are (0,0), (100,0), (100,80) and (200,80): halfway across, the full
				// height up, then the rest of the way across.
				Vector2 v = new Vector2(p1.x - p0.x, p1.y - p0.y);
				points.Add(new Vector2(Mathf.Lerp(0, v.x, 0f), Mathf.Lerp(0, v.y, 0f)));
				points.Add(new Vector2(Mathf.Lerp(0, v.x, 0.5f), Mathf.Lerp(0, v.y, 0f)));
				points.Add(new Vector2(Mathf.Lerp(0, v.x, 0.5f), Mathf.Lerp(0, v.y, 1f)));
				points.Add(new Vector2(Mathf.Lerp(0, v.x, 1f), Mathf.Lerp(0, v.y, 1f)));

				item.lineRenderer.Points = points.ToArray();
			}
			else
			{
				// The last item has no next item, so its line is hidden.
				item.lineRenderer.enabled = false;
			}
		}
	}
	#endregion

	/// <summary>
	/// Maps an XP amount to a point on the line of the level segment that contains it, and outputs
	/// the item transform the line belongs to. saveState.xp is overwritten with pos during the call
	/// and restored before the return.
	/// </summary>
	public Vector2 GetPositionOnLine(int pos, out Transform t)
	{
		GlobalDatabase db = GlobalDatabase.GetAsset();
		GameVars_Bingo gameVars = GameVars.bingo;

		int numItems = levelGroup.NumItems();

		int prevPos = GameVars.bingo.saveState.xp;
		GameVars.bingo.saveState.xp = pos;
		int levelAtPos = GameVars.bingo.GetXPLevel(pos);

		// find which line we are on
		int insertPoint = -1;
		int currXP=0, nextXP=0;
		// Looks for the consecutive pair of levels whose XP-level range, start inclusive and end
		// exclusive, contains levelAtPos. If more than one pair matches, the last one wins.
		for (int i = 0; i < db.levelInfo.Count - 1; i++)
		{
			LevelInfo currLI = db.levelInfo[i];
			LevelInfo nextLI = db.levelInfo[i + 1];

			if (levelAtPos >= currLI.GetXpLevelIndex() && levelAtPos < nextLI.GetXpLevelIndex())
			{
				insertPoint = i;
				currXP = currLI.GetXpLevelIndex();
				nextXP = nextLI.GetXpLevelIndex();
			}
		}

		// special case: levelAtPos is not inside any line, so at the end of the last one
		if (insertPoint == -1)
		{
			// Falls back to the last segment with equal start and end levels, which covers an XP
			// level past the final threshold.
			insertPoint = db.levelInfo.Count - 2;
			LevelInfo lastLI = db.levelInfo[db.levelInfo.Count - 1];
			currXP = nextXP = lastLI.GetXpLevelIndex();
		}

		int xp0 = gameVars.GetXpForXpLevel(currXP);
		int xp1 = gameVars.GetXpForXpLevel(nextXP);
		// The first call places the XP amount within the segment's range from 0 to 1. The second
		// call narrows that to 0.16 to 0.84, so the point never lands on the line's ends.
		float t1 = TNUtils.ScaleTo(0f, 1f, xp0, xp1, GameVars.bingo.saveState.xp);

		t1 = TNUtils.ScaleTo(0.16f, 0.84f, 0f, 1f, t1);
		GameVars.bingo.saveState.xp = prevPos;

		// The segment's start item owns the line that runs to the next item, so the point is
		// measured along that item's line.
		Pop_LevelSelectItem item = (Pop_LevelSelectItem)levelGroup.GetItem(insertPoint);
		Vector2 p = GetPosOnLine(item, t1);

		t = item.transform;

		return p;
	}

	private void UpdateMarkers()
	{
	}

	private Vector2 GetPosOnLine(Pop_LevelSelectItem item, float t)
	{
		Vector2 p = item.lineRenderer.GetPositionAlongLine(t);
		return p;
	}
	#endregion

	private RewardGroup GetRewardGroup(int zoneIndex)
	{
		RewardGroup rg = GlobalDatabase.GetAsset().levelInfo[zoneIndex].rewardGroup;
		return rg;
	}

	private LevelAndValue GetLevelAndValue(int zoneIndex)
	{
		return GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(zoneIndex);
	}

	/// <summary>
	/// The item is searched for in the parents because the handler receives the picture button.
	/// Unlike LevelPressed, this does not check isAvailable before opening the picture revealer.
	/// </summary>
	private void PicturePressed(GameObject go)
	{
		Pop_LevelSelectItem item = go.GetComponentInParent<Pop_LevelSelectItem>();
		Debug.Log("Pressed picture " + item.zoneIndex + "   Available:" + item.isAvailable);

		GameVars.bingo.saveState.zoneIndex = item.zoneIndex;
		SaveData.LocalSaveAll();

		GameVars.hasComeFromUI = true;
		GlobalUIController.StartScreen("pop_scene_picture_revealer", 0.3f, true);
	}

	public void LevelPressed(GameObject go)
	{
		// GetComponent is called on go itself because item.AddButton registers on the item's own
		// object. The zone index is saved to disk before the screen changes.
		Pop_LevelSelectItem item = go.GetComponent<Pop_LevelSelectItem>();
		Debug.Log("Pressed Level " + item.zoneIndex + "   Available:" + item.isAvailable);
		if (item.isAvailable)
		{
			GameVars.bingo.saveState.zoneIndex = item.zoneIndex;
			SaveData.LocalSaveAll();

			GameVars.hasComeFromUI = true;
			GlobalUIController.StartScreen("pop_scene_pre_level", 0.3f, true);
		}
	}

	/// <summary>
	/// From here on, each handler either starts an overlay by scene name or switches screen with
	/// StartScreen, always passing 0.3f and true.
	/// </summary>
	private void VIPSubscriptionPressed()
	{
		StartOverlay("pop_scene_subscription_overlay");
	}

	private void DailyNumberPressed()
	{
		GlobalUIController.StartScreen("pop_scene_daily_ball_bonus", 0.3f, true);
	}

	private void ChatroomPressed()
	{
		GlobalUIController.StartScreen("pop_scene_chatroom", 0.3f, true);
	}

	private void SlotsPressed()
	{
		GlobalUIController.StartScreen("pop_scene_slot_machine", 0.3f, true);
	}

	private void GiftsPressed()
	{
		GlobalUIController.StartScreen("pop_scene_gifts", 0.3f, true);
	}

    private void GalleryPressed()
    {
        GlobalUIController.StartScreen("pop_scene_gallery", 0.3f, true);
    }

	public void MinePressed()
	{
		GlobalUIController.StartScreen("pop_scene_the_mine", 0.3f, true);
	}

	public void StickersPressed()
	{
		GlobalUIController.StartScreen("pop_scene_stickers", 0.3f, true);
	}

	public void TreasurePressed()
	{
		GlobalUIController.StartScreen("pop_scene_treasure", 0.3f, true);
	}

	private void SpinPressed()
    {
        GlobalUIController.StartScreen("pop_scene_wheeloffortune", 0.3f, true);
    }

	public void TasksPressed()
	{
		GlobalUIController.StartScreen("pop_scene_daily_tasks", 0.3f, true);
	}

	private void ImagePickerPressed()
	{
		GlobalUIController.StartScreen("pop_scene_image_selector", 0.3f, true);
	}

	private void MegaBingoPressed()
	{
		GlobalUIController.StartScreen("pop_scene_pre_level_megabingo", 0.3f, true);
	}

	private void CreaturesPressed()
	{
		GlobalUIController.StartScreen("pop_scene_creature_collection", 0.3f, true);
	}

	private void ShopPressed()
	{
		GlobalUIController.StartScreen("pop_scene_shop", 0.3f, true);
	}

	private void QuitToTitleScreenPressed()
	{
		// Goes back with PopScreen instead of starting a named scene.
		GlobalUIController.PopScreen(0.3f);
	}

	private void BingoLeaguePressed()
	{
		GlobalUIController.StartScreen("pop_scene_bingo_league", 0.3f, true);
	}

	private void HighScoresPressed()
	{
		GlobalUIController.StartScreen("pop_scene_score_table", 0.3f, true);
	}

	private void SpecialOfferPressed()
	{
		StartOverlay("pop_scene_buy_special_offer_overlay");
	}

	private void OptionsPressed()
	{
		StartOverlay("pop_scene_controls_overlay");
	}
	private void FacebookLikePressed()
	{
		// The analytics event is logged before the overlay is created on this screen's canvas.
		TNAnalytics.LogEvent("Facebook", "LikeButtonPressed", "true");

		Pop_FacebookLikeOverlay facebookOverlay = Instantiate(facebookLikeOverlayPrefab);
		facebookOverlay.InitFromController(this, canvas.transform);

		return;
	}

    /// <summary>
    /// These are static, so they keep their values across instances of this screen. The native
    /// resolution is captured once, and scaler continues from where it stopped.
    /// </summary>
    private static int scaler = 0;
    private static bool gotNative = false;
    private static int nativeW;
    private static int nativeH;

	/// <summary>
	/// Each press divides the native resolution by the next divisor, cycling through 1 to 7. The
	/// first press uses 1; for example, 1920x1080 with scaler 3 gives 640x360, always fullscreen.
	/// </summary>
	private void TestPressed(GameObject go)
	{
		if (!gotNative)
		{
			gotNative = true;
			nativeW = Screen.width;
			nativeH = Screen.height;
		}

		scaler++;
		if (scaler >= 8)
			scaler = 1;

		int newW = nativeW / scaler;
		int newH = nativeH / scaler;
		Screen.SetResolution(newW, newH, true);

		Debug.Log(scaler + "  " + nativeW + "," + nativeH + "    " + newW + "," + newH);
	}

	private void Test()
	{
		// h is about 0.293. On the 3x3 grid built below, the corner terms shrink by h while edge
		// points stay at length 1; for example, (1,1) becomes about (0.707, 0.707).
		float h = 1f - (Mathf.Sqrt(2f) / 2f);

		List<Vector2> points = new List<Vector2>();
		for (int j = -1; j <= 1; j++)
		{
			for (int i = -1; i <= 1; i++)
			{
				float x = 1f* (1f-Mathf.Abs(j * h)) * i;
				float y = 1f*(1f-Mathf.Abs(i * h)) * j;

				Debug.Log(i + ":" + j + "   ->   " + x + "  " + y);

				points.Add(new Vector2(x, y));
			}
		}

		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				// The first loop stored points with j in the outer loop, so each index is 4 +
				// 3*row + column and the centre (0,0) sits at index 4.
				int index = 4 + (i * 3) + j;
				Vector2 p = points[index];
				float x = p.x;

				float y = points[index].y;

				Debug.Log("tab: " + j + ":" + i + "   ->   " + x + "  " + y);
			}
		}

		Vector2 v = new Vector2();
		int x2 = 0;
		int y2 = 0;
		v += points[4 + (y2 * 3) + x2] * 1;

	}
}
