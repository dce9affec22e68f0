// The start: registers the scene table, loads the start-up scene, then reads the player's commands
// (screen, click NAME, drag NAME DX DY, key KEY, type NAME TEXT, wait SECONDS, quit) from standard input or from a file named as the argument.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public const string StartupScene = "startup";

	// The scene table: every scene name the code starts, mapped to the classes that serve it,
	// with only the array lengths and listeners that the jobs need.
	public static void RegisterScenes()
	{
		Engine.RegisterScene(StartupScene, typeof(GameVarsLoader), typeof(ThingsToDoAtStartup), typeof(SpecialOfferHandler),
			typeof(FirebaseSplashscreenInit), typeof(FacebookHelper), typeof(MusicController), typeof(ImageLoader),
			typeof(IAP), typeof(Pop_UserScores));

		Type back = typeof(UI_Generic_Screen_BackButton);
		Engine.RegisterScene("pop_scene_level_select", typeof(Pop_LevelSelect), typeof(AutoPlayer), typeof(Pop_DatabaseHolder));
		Engine.RegisterScene("pop_scene_pre_level", typeof(Pop_PreLevel), back, typeof(Pop_ZoneBackgroundLoader));
		Engine.RegisterScene("pop_scene_pre_level_megabingo", typeof(Pop_PreLevel_MegaBingo), back);
		Engine.RegisterScene("pop_scene_powerups", typeof(UI_Powerups), back);
		Engine.RegisterScene("pop_scene_game_traditional", typeof(LevelController_Bingo), typeof(HUDControllerScript), typeof(GameControllerScript), typeof(Pop_ZoneBackgroundLoaderInGame));
		Engine.RegisterScene("pop_scene_level_over", typeof(UI_LevelOver));
		Engine.RegisterScene("pop_scene_picture_revealer", typeof(UI_PictureRevealer), back);
		Engine.RegisterScene("pop_scene_daily_ball_bonus", typeof(Pop_DailyBallBonus), back);
		Engine.RegisterScene("pop_scene_chatroom", typeof(Pop_Chatroom), back);
		Engine.RegisterScene("pop_scene_slot_machine", typeof(UI_SlotMachine), back);
		Engine.RegisterScene("pop_scene_gifts", typeof(UI_Gifts), back);
		Engine.RegisterScene("pop_scene_the_mine", typeof(Pop_TheMine), back);
		Engine.RegisterScene("pop_scene_stickers", typeof(UI_Stickers), back);
		Engine.RegisterScene("pop_scene_treasure", typeof(UI_Treasure), back);
		Engine.RegisterScene("pop_scene_wheeloffortune", typeof(UI_WheelOfFortune), back);
		Engine.RegisterScene("pop_scene_daily_tasks", typeof(Pop_DailyTasks), back);
		Engine.RegisterScene("pop_scene_image_selector", typeof(Pop_ImageSelector));
		Engine.RegisterScene("pop_scene_creature_collection", typeof(UI_CreatureCollection), back);
		Engine.RegisterScene("pop_scene_shop", typeof(UI_Shop), back);
		Engine.RegisterScene("pop_scene_bingo_league", typeof(Pop_BingoHighScoreTable), back);
		Engine.RegisterScene("pop_scene_score_table", typeof(Pop_XPHighScoreTable), back);
		Engine.RegisterScene("pop_scene_buy_coins_overlay", typeof(UI_BuyCoinsOverlay));
		Engine.RegisterScene("pop_scene_buy_gems_overlay", typeof(UI_BuyGemsOverlay));
		Engine.RegisterScene("pop_scene_buy_special_offer_overlay", typeof(UI_BuySpecialOfferOverlay));
		Engine.RegisterScene("pop_scene_subscription_overlay", typeof(UI_SubscriptionOverlay));
		Engine.RegisterScene("UI_HelpOverlay", typeof(UI_HelpOverlay));

		// the database's art: blank, as many as its users index
		Engine.SetArrayLength(typeof(GlobalDatabase), "uiMusicClips", 2);
		Engine.SetArrayLength(typeof(GlobalDatabase), "bingoCallerAnims", 3);
		Engine.SetArrayLength(typeof(GlobalDatabase.BingoCallerAnim), "sprites", 5);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "ballTextSprites", 75);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "numberBallBackTints", 5);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "rainbowColors", 7);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "patternTextures", 1);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "gradientSprites", 1);
		Engine.SetArrayLength(typeof(BingoGlobalDatabase), "callersSFX", 3);
		Engine.SetArrayLength(typeof(CallerSFX), "numbers", 75);
		Engine.SetArrayLength(typeof(CallerSFX), "bingoLetters", 5);
		Engine.SetArrayLength(typeof(CallerSFX), "bingoLettersLengths", 5);
		Engine.SetArrayLength(typeof(CallerSFX), "positives", 1);
		Engine.SetArrayLength(typeof(CallerSFX), "negatives", 1);
		Engine.SetArrayLength(typeof(CallerSFX), "getReadys", 1);

		// the zone background scenes, behind the menus and the game
		for (int i = 1; i <= GlobalDatabase.GetAsset().levelInfo.Count; i++)
		{
			// Numbered from 1 while the hub's zones are level_0 onward, so zone index i pairs with
			// ZoneOverlay_(i+1). GetAsset here loads and imports the data before any scene exists,
			// and the zone count comes from that data.
			Engine.RegisterScene("ZoneOverlay_" + i, typeof(Pop_ZoneOverlay));
		}
		Engine.RegisterScene("ZoneOverlay_MegaBingo", typeof(Pop_ZoneOverlay_MegaBingo));
		// The base name must match the ZoneOverlay_ prefix registered above, or the loaders look
		// for scenes that don't exist.
		Engine.OnCreated<Pop_ZoneBackgroundLoader>(l => SetField(l, "zoneBaseName", "ZoneOverlay_"));
		Engine.OnCreated<Pop_ZoneBackgroundLoaderInGame>(l => SetField(l, "zoneBaseName", "ZoneOverlay_"));
		Engine.OnCreated<Pop_ZoneOverlay>(z => Engine.AddPlaceholder<Canvas>(z, "Canvas"));
		Engine.OnCreated<Pop_ZoneOverlay_MegaBingo>(z => Engine.AddPlaceholder<Canvas>(z, "Canvas"));

		// the scenes' links to the shared assets
		Engine.OnCreated<MonoBehaviour>(c =>
		{
			// Runs for every component created. Only fields declared on its own class, and public
			// inherited ones, are seen. A private field of a base class keeps its value.
			foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.FieldType == typeof(Pop_Buyables)) f.SetValue(c, GlobalDatabase.GetAsset().buyablesDatabase);
				if (f.FieldType == typeof(Pop_TaskController)) f.SetValue(c, GlobalDatabase.GetAsset().taskController);
			}
		});

		// the hub's zones
		Engine.SetArrayLength(typeof(Pop_LevelSelectItem), "pictureImages", 5);
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			for (int i = 0; i < GlobalDatabase.GetAsset().levelInfo.Count; i++)
			{
				// Named level_0, level_1 and so on. The position set for Pop_LevelSelectItem
				// parses that suffix.
				Pop_LevelSelectItem zone = Engine.AddPlaceholder<Pop_LevelSelectItem>(ls, "level_" + i);
				SetField(zone.itemAvailable, "itemType", Pop_UIItemAvailable.ItemType.External); // the hub shows the zone's new pieces
				ls.levelGroup.selectableItems.Add(zone);
			}
		});

		// the bingo round
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards1", 1);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards2", 2);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards4_all", 4);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "bingoCards12", 12);
		Engine.SetArrayLength(typeof(LevelController_Bingo), "pregameCountdownSpriteGOs", 4);
		Engine.SetArrayLength(typeof(BingoPowerupHolder), "segmentSprites", 7);
		Engine.SetArrayLength(typeof(UI_Powerups), "currentDrawList", 3);
		Engine.SetArrayLength(typeof(PowerupSelected), "scarcityGOs", 3);
		Engine.SetArrayLength(typeof(BingoBall), "BINGO_Sprites", 5);
		Engine.SetArrayLength(typeof(BingoCardNumber), "bingoSprites", 2);
		Engine.SetArrayLength(typeof(BingoCard), "columnColorSpriteRenderers", 5);
		Engine.SetArrayLength(typeof(BingoCard), "bingoPopupPrefabs", 4);
		Engine.SetArrayLength(typeof(AllNumbersBoxItem), "textColors", 5);
		Engine.SetArrayLength(typeof(UI_LevelOverStat), "imageSprites", 12);
		Engine.OnCreated<LevelController_Bingo>(lc =>
		{
			// each set of cards sits in its holder
			foreach (BingoCard bc in lc.bingoCards1) bc.transform.SetParent(lc.bingoCardHolder1.transform);
			foreach (BingoCard bc in lc.bingoCards2) bc.transform.SetParent(lc.bingoCardHolder2.transform);
			foreach (BingoCard bc in lc.bingoCards4) bc.transform.SetParent(lc.bingoCardHolder4.transform);
			foreach (BingoCard bc in lc.bingoCards4_all) bc.transform.SetParent(lc.bingoCardHolder4_all.transform);
			foreach (BingoCard bc in lc.bingoCards12) bc.transform.SetParent(lc.bingoCardHolder12.transform);
			// four cards, two on screen: they slide with the scroll controller's holder
			lc.bingoCardHolder4.transform.SetParent(GetField<GameObject>(lc.scrollController, "cardHolderGO").transform);
		});
		// the pause panel holds its resume button
		Engine.OnCreated<GameControllerScript>(gc => GetField<UnityEngine.UI.Button>(gc, "resumeButton").transform.SetParent(GetField<GameObject>(gc, "pausePanelGO").transform));
		// the more-balls offer's panel holds its texts and buttons
		Engine.OnCreated<HUDControllerScript>(h =>
		{
			// Find returns null for a missing child and the call throws, so each of these names
			// must exist directly under the HUD.
			foreach (string part in new[] { "textOffer", "videoButton", "textVideo", "purchaseButton", "textPurchase" }) h.transform.Find(part).SetParent(h.transform.Find("offerGO"));
		});
		// the lucky card: kept on the level-over screen (its button grows under a press), used on the pre-level screen
		Engine.OnCreated<UI_LevelOver>(lo => Engine.AddPlaceholder<ButtonKeepMyLuckyCard>(lo, "keepMyLuckyCard").gameObject.AddComponent<ButtonAnimator>());
		// the level-over stat cards show what they count
		string[] stats = { "gems", "single bingos", "double bingos", "triple bingos", "super bingos", "coins", "xp", "treasure", "puzzle pieces", "stickers", "horseshoes", "mega tokens" };
		Engine.OnCreated<UI_LevelOverStat>(st =>
		{
			// Sprite i takes stats[i], so the order of stats must follow the sprite order, and
			// stats must not be longer than imageSprites (12).
			for (int i = 0; i < stats.Length; i++) GetField<Sprite[]>(st, "imageSprites")[i].name = stats[i];
			// Posted so the rename runs after the component has picked its icon, e.g. a stat
			// showing the "coins" sprite is named coins. With no sprite the name stays.
			// SynchronizationContext.Current must be set here or Post throws.
			System.Threading.SynchronizationContext.Current.Post(_ => st.name = GetField<UnityEngine.UI.Image>(st, "iconImage").sprite?.name ?? st.name, null);
		});
		Engine.OnCreated<Pop_PreLevel>(pl => Engine.AddPlaceholder<ButtonUseMyLuckyCard>(pl, "useMyLuckyCard"));
		// the hub's badges: each button counts what waits behind it
		var badges = new (string button, Pop_UIItemAvailable.ItemType type)[] { ("buttonTreasure", Pop_UIItemAvailable.ItemType.Treasure),
			("buttonTasks", Pop_UIItemAvailable.ItemType.Task), ("buttonShop", Pop_UIItemAvailable.ItemType.Shop), ("buttonStickers", Pop_UIItemAvailable.ItemType.Stickers),
			("buttonMine", Pop_UIItemAvailable.ItemType.Mine), ("buttonCreatures", Pop_UIItemAvailable.ItemType.Creatures),
			("buttonMegaBingo", Pop_UIItemAvailable.ItemType.MegaToken), ("buttonDailyNumber", Pop_UIItemAvailable.ItemType.DailyNumber) };
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			foreach (var badge in badges)
			{
				// The button must be a direct child of the hub named as in badges, or
				// Find/GetComponent returns null and this throws.
				SetField(Engine.AddPlaceholder<Pop_UIItemAvailable>(ls.transform.Find(badge.button).GetComponent<UnityEngine.UI.Button>(), "itemAvailable"), "itemType", badge.type);
			}
		});
		Engine.OnCreated<BingoCard>(bc =>
		{
			bc.gridW = bc.gridH = 5;
			// 5 columns times 15 numbers each gives the 75 balls that ballTextSprites and
			// CallerSFX.numbers are sized for.
			bc.numBallNumbersPerColumnGroup = 15;
			bc.spacingX = bc.spacingY = 1f;
			bc.cardNumberScale = 1f;
			// the card's lines: 5 rows, 5 columns, 2 diagonals
			var lines = new System.Collections.Generic.List<BingoLineDef>();
			// Twelve lines, 5 rows, then 5 columns, then 2 diagonals, so a line's index says its
			// kind.
			for (int i = 0; i < 12; i++)
			{
				var line = new BingoLineDef { name = i < 5 ? "row " + i : i < 10 ? "column " + (i - 5) : "diagonal " + (i - 10), cells = new System.Collections.Generic.List<IntVector2>() };
				for (int j = 0; j < 5; j++)
				{
					line.cells.Add(i < 5 ? new IntVector2(j, i) : i < 10 ? new IntVector2(i - 5, j) : new IntVector2(j, i == 10 ? j : 4 - j));
				}
				lines.Add(line);
			}
			SetField(bc, "bingoLines", lines);
		});
		Engine.OnCreated<AllNumbersBox>(box =>
		{
			SetField(box, "maxNumbers", 75);
			SetField(box, "numGrids", 5);
		});
		Engine.OnCreated<MultiCardScrollController>(sc => SetField(sc, "yPositions", new float[] { 0f, -6f }));
		// a cell and a called ball are named by the number they show, so a player can read and click them
		Engine.OnCreated<BingoCardNumber>(n => System.Threading.SynchronizationContext.Current.Post(_ => n.name = (n.cardNumberIndex + 1).ToString(), null));
		Engine.OnCreated<BingoBall>(b => System.Threading.SynchronizationContext.Current.Post(_ => b.name = "ball_" + b.ballNumber, null));
		Engine.OnCreated<AllNumbersBoxItem>(i => System.Threading.SynchronizationContext.Current.Post(_ => i.name = "called_" + (GetField<int>(i, "numberIndex") + 1), null));
		Engine.OnCreated<Pop_PreLevel_MegaBingo_LevelItem>(item => System.Threading.SynchronizationContext.Current.Post(_ => item.name = "megaLevel_" + item.index, null));
		// Looks up only non-public instance fields declared on the object's runtime class. For a
		// public, inherited-private or misspelt field, GetField returns null and the call throws,
		// so each name used with it must be a non-public field of that exact class.
		static T GetField<T>(object o, string field) => (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

		// side games, tasks, treasure and rewards
		Engine.SetArrayLength(typeof(UI_LevelAndValueBox2), "imageSprites", 5);
		Engine.SetArrayLength(typeof(UI_RewardHolderItem2), "imageSprites", 5);
		Engine.SetArrayLength(typeof(Pop_RewardOverlay), "rewardSpritesUI", 5);
		Engine.SetArrayLength(typeof(Pop_UI_DailyTaskItem), "imageSprites", 5);
		// slot machine: three reels, a payout line per row of the data, the week's six fruits
		Engine.SetArrayLength(typeof(UI_SlotMachine), "slots", 3);
		Engine.SetArrayLength(typeof(UI_SlotMachine), "fruitSprites", 6);
		Engine.SetArrayLength(typeof(UI_SlotMachine), "payoutSprites", 3);
		Engine.SetArrayLength(typeof(Slots_PayoutBox), "lineBoxes", 6);
		Engine.SetArrayLength(typeof(Slots_PayoutLineBox), "fruitImages", 3);
		Engine.SetArrayLength(typeof(Slots_PayoutLineBox), "questionMarkImages", 3);
		Engine.OnCreated<UI_SlotMachine>(s => SetField(s, "maxBetLevel", 5));
		Engine.OnCreated<UI_SlotMachineSlot>(s => s.initialSpinSpeed = 40);
		// wheel of fortune: one wheel of eight segments
		Engine.SetArrayLength(typeof(UI_WheelOfFortune), "wheels", 1);
		Engine.SetArrayLength(typeof(UI_WheelOfFortune), "typeSprites", 5);
		Engine.SetArrayLength(typeof(UI_WheelOfFortune_Wheel), "segmentTexts", 8);
		Engine.SetArrayLength(typeof(UI_WheelOfFortune_Wheel), "segmentImages", 8);
		Engine.OnCreated<UI_WheelOfFortune>(w =>
		{
			var gem = UI_WheelOfFortune.RewardType.Gem; var cash = UI_WheelOfFortune.RewardType.Cash; var star = UI_WheelOfFortune.RewardType.Star;
			w.segRewards = new System.Collections.Generic.List<UI_WheelOfFortune.RewardType> { gem, cash, star, cash, gem, star, cash, star };
			w.preStartVel = 20; w.startVel = 720; w.spinTime = 1; w.spinRandomTime = 1; w.decel = 360; w.minVel = 30;
		});
		// stickers: the week's nine
		Engine.OnCreated<UI_Stickers>(st =>
		{
			var group = GetField<UI_SelectionGroup>(st, "stickersGroup");
			for (int i = 0; i < 9; i++) group.selectableItems.Add(Engine.AddPlaceholder<Pop_StickerItem>(st, "sticker_" + i));
		});
		// unicorn rescue: four footprints
		Engine.SetArrayLength(typeof(UI_CreatureCollection), "footprints", 4);
		foreach (string colors in new[] { "bodyColors", "tailColors", "hoofColors", "hairColors" }) Engine.SetArrayLength(typeof(UI_CreatureItem), colors, 3);
		Engine.SetArrayLength(typeof(UI_CreatureItem), "decalImages", 3);
		// daily egg: a basket and a box of sixteen
		Engine.SetArrayLength(typeof(Pop_DailyBallBonus), "eggs", 16);
		Engine.SetArrayLength(typeof(Pop_DailyBallBonus), "eggBoxEggs", 16);
		Engine.SetArrayLength(typeof(DailyBonus_BingoEgg), "idleAnimators", 1);
		Engine.SetArrayLength(typeof(DailyBonus_BingoEgg), "colors", 3);
		Engine.SetArrayLength(typeof(DailyBonus_BingoEgg), "rewardSpritesUI", 2);
		foreach (Type egg in new[] { typeof(DailyBonus_BingoEgg), typeof(DailyBonus_BingoEggInBox) })
		{
			Engine.SetArrayLength(egg, "topPatterns", 3);
			Engine.SetArrayLength(egg, "bottomPatterns", 3);
		}
		// the egg's open sequence: the reward in front, then the egg reports it opened
		Engine.OnCreated<DailyBonus_BingoEgg>(egg =>
		{
			var seq = GetField<UI_Animator_Sequencer>(egg, "openEggSequencer");
			var list = new System.Collections.Generic.List<UI_AnimSequencer_Item> {
				new UI_AnimSequencer_Item { startTime = 0.5f, unityEvent = new UnityEngine.Events.UnityEvent() },
				new UI_AnimSequencer_Item { startTime = 1.5f, unityEvent = new UnityEngine.Events.UnityEvent() } };
			// Fires at 0.5 s to bring the reward in front, then at 1.5 s to report the egg open.
			// The second must stay later than the first.
			list[0].unityEvent.AddListener(egg.SEQ_SetRewardSorting);
			list[1].unityEvent.AddListener(egg.SEQ_FinishedOpening);
			SetField(seq, "realTimeList", list);
		});
		// tasks: the claim button's badge counts the unclaimed tasks
		Engine.OnCreated<Pop_DailyTasks>(t =>
		{
			var dot = Engine.AddPlaceholder<Pop_UIItemAvailable>(GetField<UnityEngine.UI.Button>(t, "buttonClaim"), "itemAvailable");
			SetField(dot, "itemType", Pop_UIItemAvailable.ItemType.Task);
		});

		// shop and purchases
		Engine.SetArrayLength(typeof(UI_Shop), "tabButtons", 4);
		Engine.SetArrayLength(typeof(UI_Shop), "photoDaubButtons", 3);
		Engine.OnCreated<UI_Shop>(s =>
		{
			foreach (var b in s.GetComponentsInChildren<UnityEngine.UI.Button>(true)) if (b.name.StartsWith("tabButtons")) { b.gameObject.AddComponent<UnityEngine.UI.Image>(); b.gameObject.AddComponent<ButtonAnimatorTab>(); }
		});
		// each shop item is named by its place in the list: shopItem_0, shopItem_1...
		Engine.OnCreated<UI_ShopItem>(item =>
		{
			// FindObjectOfType sees only active objects. With no open shop the item keeps its
			// name. The number is the group's count when the item is created, so names follow the
			// order items join it.
			UI_Shop shop = UnityEngine.Object.FindObjectOfType<UI_Shop>();
			if (shop != null) item.name = "shopItem_" + GetField<UI_SelectionGroup>(shop, "shopItemGroup").NumItems();
		});
		// the buy overlays' packs (coins_1..6, gems_1..6)
		Engine.SetArrayLength(typeof(UI_BuyItem), "iconSprites", 6);
		Engine.OnCreated<UI_BuyOverlayBase>(o =>
		{
			// Read through the runtime type with null checks, so an overlay with no itemsGroup
			// field gets no packs instead of an error.
			var group = o.GetType().GetField("itemsGroup", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(o) as UI_SelectionGroup;
			// Six packs, item_0 to item_5, one per iconSprites entry.
			for (int i = 0; group != null && i < 6; i++) group.selectableItems.Add(Engine.AddPlaceholder<UI_BuyItem>(o, "item_" + i));
		});
		// a footprint, a photo dauber slot and the editor's mask and base buttons are their own buttons (their handlers look for them on the button's object)
		Engine.OnCreated<MonoBehaviour>(c =>
		{
			// Only these four component types get their button replaced.
			if (!(c is UI_CreatureFootprint || c is UI_SelectPhotoDaubItem || c is Pop_ImageSelector_MaskButton || c is Pop_ImageSelector_BaseButton)) return;
			FieldInfo button = c.GetType().GetField("button");
			// Destroy takes effect at the end of the frame, and the field points at the new Button
			// on the component's own object from the next line on.
			UnityEngine.Object.Destroy(((Component)button.GetValue(c)).gameObject);
			button.SetValue(c, c.gameObject.AddComponent<UnityEngine.UI.Button>());
		});
		// the photo dauber editor: masks, base colours and four crop corners on a 256 square (0 top left, 1 top right, 2 bottom left, 3 bottom right)
		Engine.SetArrayLength(typeof(Pop_ImageSelector), "cornerMarkers", 4);
		Engine.SetArrayLength(typeof(Pop_ImageSelector), "splitterLines", 4);
		Engine.SetArrayLength(typeof(Pop_ImageSelector), "maskSprites", 3);
		Engine.SetArrayLength(typeof(Pop_ImageSelector), "maskButtons", 3);
		Engine.SetArrayLength(typeof(Pop_ImageSelector), "baseButtons", 3);
		Engine.OnCreated<Pop_ImageSelectorCorner>(c =>
		{
			SetField(c, "width", 256f);
			SetField(c, "height", 256f);
			// The name's last character must be a digit 0-3. Corner 1 sits at (256, 256) and
			// corner 2 at (0, 0): x is 256 for odd corners, and y is 256 for the top two.
			int corner = c.name[c.name.Length - 1] - '0';
			c.transform.localPosition = new Vector3(corner % 2 * 256, corner < 2 ? 256 : 0, 0);
		});

		// the hub's special-offer timer on its offer button, the become-VIP look on its VIP button, the VIP sign and the gem counter (get more gems)
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			Engine.AddPlaceholder<ButtonSpecialOffer>(ls.transform.Find("buttonSpecialOffer").GetComponent<UnityEngine.UI.Button>(), "specialOffer");
			Engine.AddPlaceholder<UI_VipMemberButton>(ls.transform.Find("buttonVipClubSubscription").GetComponent<UnityEngine.UI.Button>(), "vipMemberButton");
			Engine.AddPlaceholder<UI_VIPMemberSign>(ls, "vipMemberSign");
			Engine.AddPlaceholder<UI_GemBox>(ls, "gemBox");
		});

		// accounts and online
		// the hub holds the Facebook and email log-in, the cloud-save overlay, the server's popups and the Facebook buttons
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			Engine.AddPlaceholder<FacebookLoginButton>(ls, "facebookLogin");
			Engine.AddPlaceholder<FacebookLogoutButton>(ls, "facebookLogout");
			Engine.AddPlaceholder<FirebaseEmailLoginWindow>(ls, "emailLoginWindow");
			Engine.AddPlaceholder<LoadingSaveGameOverlay>(ls, "loadingSaveGameOverlay");
			Engine.AddPlaceholder<NewVersionAvailablePopup>(ls, "newVersionAvailablePopup");
			Engine.AddPlaceholder<CloudNotificationPopup>(ls, "cloudNotificationPopup");
			Engine.AddPlaceholder<FacebookInviteFriends>(ls, "facebookInviteFriends");
			Engine.AddPlaceholder<FacebookAppRequestButton>(ls, "facebookAppRequest");
			Engine.AddPlaceholder<FacebookFeedShareButton>(ls, "facebookFeedShare");
		});
		// the email window's fields sit on their panels (LOGIN_... on loginGO, errorText on errorGO...)
		Engine.OnCreated<FirebaseEmailLoginWindow>(w =>
		{
			foreach (string panel in new[] { "login", "signup", "error", "message" })
			{
				Transform panelGO = w.transform.Find(panel + "GO");
				// ToArray takes the children before any reparenting, so the loop doesn't walk a
				// hierarchy it changes. The panel itself is skipped because loginGO also starts
				// with "login". The match ignores case.
				foreach (Transform t in w.GetComponentsInChildren<Transform>(true).Where(t => t.parent == w.transform && t != panelGO
					&& t.name.StartsWith(panel, StringComparison.OrdinalIgnoreCase)).ToArray())
				{
					t.SetParent(panelGO);
				}
			}
		});
		Engine.OnCreated<CloudNotificationPopup>(p =>
		{
			Transform innerGO = p.transform.Find("innerGO");
			// Every other direct child moves under innerGO. The list is taken with ToArray before
			// the move.
			foreach (Transform t in p.GetComponentsInChildren<Transform>(true).Where(t => t.parent == p.transform && t != innerGO).ToArray())
			{
				t.SetParent(innerGO);
			}
		});
		Engine.OnCreated<UI_Gifts>(g =>
		{
			Engine.AddPlaceholder<FacebookSendGiftButton>(g, "facebookSendGift");
			Engine.AddPlaceholder<FacebookReceiveGiftButton>(g, "facebookReceiveGift");
		});
		Engine.OnCreated<HUDControllerScript>(h => Engine.AddPlaceholder<NewsFeed>(h, "newsFeed"));
		Engine.SetArrayLength(typeof(Pop_Chatroom), "items", 5);
		Engine.OnCreated<Pop_Chatroom>(c =>
		{
			SetField(c, "badWords", new[] { "damn", "crap", "idiot" });
			SetField(c, "badWordReplacement", "****");
		});

		// around the screens
		// the screens' help buttons, in HelpScreen order (the round has its own help overlay), and their help pages
		Type[] helpScreens = { typeof(Pop_LevelSelect), typeof(Pop_PreLevel), null, typeof(UI_Powerups), typeof(UI_Stickers), typeof(UI_SlotMachine),
			typeof(UI_WheelOfFortune), typeof(UI_CreatureCollection), typeof(UI_PictureRevealer), typeof(Pop_TheMine), typeof(Pop_DailyBallBonus),
			typeof(Pop_DailyTasks), typeof(UI_Shop), typeof(Pop_PreLevel_MegaBingo) };
		// the screens that bring a new feature, in NewFeatures order: each shows its popup the first time it opens
		Type[] newFeatureScreens = { null, typeof(UI_Stickers), typeof(UI_SlotMachine), typeof(UI_WheelOfFortune), typeof(UI_CreatureCollection),
			typeof(UI_PictureRevealer), typeof(Pop_PreLevel_MegaBingo), typeof(UI_Treasure), typeof(Pop_TheMine), typeof(Pop_DailyBallBonus),
			typeof(Pop_DailyTasks), typeof(UI_Shop) };
		// The overlays get one page per table entry. Pages are read back by the number after
		// "pages_", so page count and enum order stay tied to these tables.
		Engine.SetArrayLength(typeof(Pop_HelpOverlay), "pages", helpScreens.Length);
		Engine.SetArrayLength(typeof(Pop_NewFeaturesOverlay), "pages", newFeatureScreens.Length);
		// "pages_3" gives HelpScreen 3, the UI_Powerups entry in helpScreens.
		Engine.OnCreated<Pop_HelpOverlayPage>(p => p.screenID = (HelpScreen)int.Parse(p.name.Substring("pages_".Length)));
		Engine.OnCreated<Pop_NewFeaturesOverlayPage>(p => p.screenID = (NewFeatures)int.Parse(p.name.Substring("pages_".Length)));
		Engine.OnCreated<MonoBehaviour>(c =>
		{
			// Exact type match, so a subclass of a listed screen gets no help button or
			// new-features controller.
			int help = Array.IndexOf(helpScreens, c.GetType()), feature = Array.IndexOf(newFeatureScreens, c.GetType());
			if (help >= 0) SetField(Engine.AddPlaceholder<Pop_Scene_HelpButton>(c, "helpButton"), "helpScreen", (HelpScreen)help);
			if (feature >= 0) SetField(Engine.AddPlaceholder<Pop_NewFeaturesController>(c, "newFeatures"), "newFeatures", new[] { (NewFeatures)feature });
		});
		// the pre-level's bet and cards areas unlock at these xp levels
		Engine.OnCreated<UnlockUIAreaAtXpOverlay>(u => u.unlockXpLevel = u.name == "betUnlockPopup" ? 2 : 1);
		// the hub holds the autoplay bot (it stays on through the scenes it loads), its toggle and its stats button
		Engine.OnCreated<Pop_LevelSelect>(ls =>
		{
			Engine.AddPlaceholder<ToggleAutoplayButton>(ls, "toggleAutoplayButton");
			Engine.AddPlaceholder<ShowAutoplayStatsButton>(ls, "showAutoplayStatsButton");
		});
		// the zones lie along the map, and the hub's rainbow sparkles fly along each zone's path to the next in half a second to a second
		Engine.OnCreated<Pop_LevelSelectItem>(z => z.transform.localPosition = new Vector3(300f * int.Parse(z.name.Substring("level_".Length)), 0f, 0f));
		Engine.OnCreated<UI_RainbowEffectSprite>(r => { SetField(r, "speedA", 0.5f); SetField(r, "speedB", 1f); });
		// the Play buttons dip under a press (the lucky card's keep button and the shop's tabs grow, with their wiring above)
		Engine.OnCreated<Pop_PreLevel>(pl => GetField<UnityEngine.UI.Button>(pl, "button_play").gameObject.AddComponent<ButtonAnimatorGame>());
		Engine.OnCreated<UI_Powerups>(p => GetField<UnityEngine.UI.Button>(p, "buttonPlay").gameObject.AddComponent<ButtonAnimatorGame>());
		// Same lookup rule as GetField. A public or misspelt field name gives a null FieldInfo and
		// throws, so a wrong name fails loudly at creation time.
		static void SetField(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	// Loads the start-up scene; its components open the level-select hub.
	public static void Start()
	{
		// Scenes and listeners must be registered before the first load, or the start-up scene's
		// components are created without them.
		RegisterScenes();
		UnityEngine.SceneManagement.SceneManager.LoadScene(StartupScene);
		// One second lets the start-up components run so they can open the hub.
		Engine.Advance(1.0f);
	}

	public static void Main(string[] args)
	{
		Start();
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!RunCommand(line.Trim()))
			{
				break;
			}
		}
	}

	// Runs one command; false on quit.
	public static bool RunCommand(string line)
	{
		// Blank lines and lines starting with # are skipped without being echoed.
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		Console.WriteLine("> " + line);
		// Split at the first space only, so a type command's text keeps its inner spaces.
		string[] parts = line.Split(' ', 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			case "screen":
				Console.Write(Screen());
				break;
			case "click":
				if (!Engine.Click(arg))
				{
					Console.WriteLine("no object named " + arg);
				}
				// Steps even when nothing was clicked, so the command always advances the game by
				// one step.
				Engine.Step();
				break;
			case "drag":
				string[] drag = arg.Split(' ');
				// Numbers are read in the invariant culture, so 0.5 parses the same on every
				// locale. Too few or bad numbers print the usage.
				if (drag.Length < 3 || !float.TryParse(drag[1], System.Globalization.CultureInfo.InvariantCulture, out float dx) || !float.TryParse(drag[2], System.Globalization.CultureInfo.InvariantCulture, out float dy)) goto default;
				if (!Engine.Drag(drag[0], dx, dy))
				{
					Console.WriteLine("no object named " + drag[0]);
				}
				Engine.Step();
				break;
			case "key":
				// Case is ignored, so "space" gives KeyCode.Space. Enum.TryParse also accepts a
				// plain number.
				if (!Enum.TryParse(arg, true, out KeyCode key)) goto default;
				Engine.PressKey(key);
				Engine.Step();
				break;
			case "type":
				string[] field = arg.Split(' ', 2);
				UnityEngine.UI.InputField inputField = Engine.Find(field[0])?.GetComponent<UnityEngine.UI.InputField>();
				if (inputField == null)
				{
					Console.WriteLine("no input field named " + field[0]);
					break;
				}
				// Sets the text without stepping. Missing text sets it empty.
				inputField.text = field.Length > 1 ? field[1] : "";
				break;
			case "wait":
				if (!float.TryParse(arg, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) goto default;
				Engine.Advance(seconds);
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: screen, click NAME, drag NAME DX DY, key KEY, type NAME TEXT, wait SECONDS, quit");
				break;
		}
		return true;
	}

	// The open screens with their visible texts and buttons.
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("coins " + GameVars.GetCash() + ", gems " + GameVars.bingo.GetGems() + ", xp level " + GameVars.bingo.GetXPLevel());
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene scene = SceneManager.GetSceneAt(i);
			sb.AppendLine("[" + scene.name + "]");
			// Only active roots and active children are listed, so a name ending in GO shows up
			// only while it is visible.
			foreach (GameObject root in scene.GetRootGameObjects().Where(go => go.activeInHierarchy))
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					string text = t.GetComponent<TMPro.TMP_Text>()?.text;
					if (!string.IsNullOrEmpty(text))
					{
						sb.AppendLine("  " + Path(t) + ": " + text);
					}
					if (t.name.EndsWith("GO"))
					{
						sb.AppendLine("  (shown) " + Path(t));
					}
					var button = t.GetComponent<UnityEngine.UI.Button>();
					if (button != null && button.interactable)
					{
						sb.AppendLine("  (button) " + Path(t));
					}
				}
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Full path from the root, e.g. Canvas/offerGO/textOffer.
	/// </summary>
	static string Path(Transform t)
	{
		string path = t.name;
		while (t.parent != null)
		{
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
}
