/*
 * Drives the game through its UI with TestGame clicks and Engine time advances, then checks cash,
 * gems, ownership and save state through GameVars and through reflection on private fields. The
 * asserts assume a fresh TestGame.Start() holds 10000 coins and 100 gems. A purchase through
 * AppStore.BillingService credits nothing unless PayNextPurchase was called first. Dispose resets
 * the billing service and clears HostSettings.GalleryPicture, so neither a queued payment nor a
 * picked picture carries into the next test. PlayRoundDaubs walks from the hub into a round and
 * returns every number cell's daub sprite, which lets tests compare the daub against what was
 * bought or made.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The shop, the photo dauber, the buy overlays, the special offer and VIP.
public class ShopTests : IDisposable
{
	public void Dispose()
	{
		AppStore.BillingService.Reset();
		HostSettings.GalleryPicture = null;
	}

	/// <summary>
	/// Reads an instance field by name, public or not, through reflection. A wrong name makes
	/// GetField return null, and the GetValue call then throws, so a renamed field fails the test
	/// rather than passing unnoticed.
	/// </summary>
	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	static string Text(string path)
	{
		// Compares against the string the TMP_Text component actually displays, not a model value.
		return Engine.Find(path).GetComponent<TMPro.TMP_Text>().text;
	}

	static void OpenShop()
	{
		TestGame.Click("Pop_LevelSelect/buttonShop");
		// Half a second of game time lets the shop come up before its items are clicked.
		Engine.Advance(0.5f);
	}

	// from the hub through the pre-level and powerup screens into a round; the round's numbers then show its dauber
	static Sprite[] PlayRoundDaubs()
	{
		TestGame.Click("Pop_LevelSelect/level_0/button");
		// Each click is followed by an Advance so the next screen exists before its button is
		// clicked.
		Engine.Advance(0.5f);
		TestGame.Click("Pop_PreLevel/button_play");
		Engine.Advance(0.5f);
		TestGame.Click("UI_Powerups/buttonPlay");
		Engine.Advance(1f);
		Assert.NotNull(TestGame.Screen<LevelController_Bingo>());
		// Only Number-type cells are kept, and each one's private checkSpriteRenderer sprite is
		// the daub drawn on it.
		return UnityEngine.Object.FindObjectsOfType<BingoCardNumber>().Where(n => n.type == BingoCardNumber.Type.Number)
			.Select(n => Field<SpriteRenderer>(n, "checkSpriteRenderer").sprite).ToArray();
	}

	[Fact]
	public void Shop_BuysADauberWithCoins_AndTheNextRoundUsesIt()
	{
		TestGame.Start();
		// Def 5 is the sixth buyable, shown as shopItem_5 and named "Dauber 6"; its price sets the
		// expected cash.
		Pop_BuyableDef dauber6 = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(5);
		OpenShop();

		Assert.Equal("Dauber 6", Text("shopItem_5/textItemName"));
		// One click both buys and selects: cash drops by the price from 10000, item 5 is owned,
		// and its selected marker is on screen.
		TestGame.Click("shopItem_5/button");

		Assert.Equal(10000 - dauber6.price, GameVars.GetCash());
		Assert.True(GameVars.bingo.GetOwnedShopItem(5));
		Assert.Contains("shopItem_5/shopSelectedGO", Program.Screen());
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(0.5f);

		Sprite[] daubs = PlayRoundDaubs();
		// NotEmpty is needed because Assert.All passes on an empty array.
		Assert.NotEmpty(daubs);
		Assert.All(daubs, s => Assert.Same(dauber6.gameSprite, s));
	}

	[Fact]
	public void Shop_OwnershipAndSelectionArePerCategory()
	{
		TestGame.Start();
		OpenShop();

		// a card skin bought is selected in its category only: the dauber and the caller stay
		TestGame.Click("UI_Shop/tabButtons_1");
		// On tab 1, item 1 is id 31 and item 0 is id 30, and buying it leaves 8000 coins, as the
		// asserts below rely on.
		TestGame.Click("shopItem_1/button");
		Assert.True(GameVars.bingo.GetOwnedShopItem(31) && GameVars.bingo.GetSelectedShopItem(31));
		Assert.False(GameVars.bingo.GetSelectedShopItem(30));
		// Ids 0 and 36 stay selected, so choosing a card skin leaves the other categories' choices
		// alone.
		Assert.True(GameVars.bingo.GetSelectedShopItem(0) && GameVars.bingo.GetSelectedShopItem(36));

		// an owned item is selected again for nothing
		TestGame.Click("shopItem_0/button");
		// Cash is still the 8000 left after the card skin, so reselecting an owned item charged
		// nothing.
		Assert.Equal(8000, GameVars.GetCash());
		Assert.True(GameVars.bingo.GetSelectedShopItem(30));
		Assert.False(GameVars.bingo.GetSelectedShopItem(31));

		// a reward-only item and an XP-locked one are not sold
		TestGame.Click("UI_Shop/tabButtons_0");
		TestGame.Click("shopItem_1/button");
		TestGame.Click("shopItem_6/button");
		Assert.False(GameVars.bingo.GetOwnedShopItem(1) || GameVars.bingo.GetOwnedShopItem(6));
		// Unchanged cash proves neither refused click charged anything.
		Assert.Equal(8000, GameVars.GetCash());

		// choosing a shop dauber leaves the photo dauber
		GameVars.bingo.saveState.usingMyDauber = true;
		TestGame.Click("shopItem_0/button");
		Assert.False(GameVars.bingo.saveState.usingMyDauber);

		// ownership and selection are saved
		TestGame.Restart();
		// After Restart, these read what was saved rather than the live state.
		Assert.True(GameVars.bingo.GetOwnedShopItem(31));
		Assert.True(GameVars.bingo.GetSelectedShopItem(30));
		Assert.Equal(8000, GameVars.GetCash());
	}

	[Fact]
	public void PhotoDauber_PickCropMaskSave_AndTheNextRoundUsesIt()
	{
		TestGame.Start();
		string picture = Path.Combine(HostSettings.DataFolder, "picture.png");
		// A 40 by 20 PNG is written to the data folder and set as the picture that buttonPickImage
		// loads.
		File.WriteAllBytes(picture, new Texture2D(40, 20).EncodeToPNG());
		HostSettings.GalleryPicture = picture;
		OpenShop();
		TestGame.Click("UI_Shop/tabButtons_3");
		TestGame.Click("UI_Shop/photoDaubButtons_0");
		Engine.Advance(0.5f);
		var selector = TestGame.Screen<Pop_ImageSelector>();

		TestGame.Click("Pop_ImageSelector/buttonPickImage");
		// A width of 40 shows the picked file reached the selector's photoImage.
		Assert.Equal(40, Field<UnityEngine.UI.RawImage>(selector, "photoImage").texture.width);

		// drag the top-left corner to the middle: the picked image is cropped to its right half
		Assert.True(Engine.Drag("Pop_ImageSelector/cornerMarkers_0", 128, 0));
		Texture cropped = Field<UnityEngine.UI.RawImage>(selector, "daubImage").texture;
		// The crop is square: the 20-pixel-high picture yields a 20 by 20 daub from its right
		// half.
		Assert.Equal(20, cropped.width);
		Assert.Equal(20, cropped.height);

		TestGame.Click("Pop_ImageSelector/maskButtons_1");
		Assert.Same(Field<Sprite[]>(selector, "maskSprites")[1], Field<UnityEngine.UI.Image>(selector, "maskImage").sprite);
		// Unity's overloaded == reports a destroyed object as null, so this tests destruction
		// where Assert.Null would see a live reference.
		Assert.True(cropped == null); // released when the mask's crop replaces it
		TestGame.Click("Pop_ImageSelector/buttonOK");
		Engine.Advance(0.5f);

		// OK writes the daub to slot 0's file and turns usingMyDauber on, which the next round
		// reads.
		Assert.True(File.Exists(GameVars.GetMyDauberFullPath(0)));
		Assert.True(GameVars.bingo.saveState.usingMyDauber);
		Assert.True(Field<UI_SelectPhotoDaubItem[]>(TestGame.Screen<UI_Shop>(), "photoDaubButtons")[0].HasImage());
		Assert.Contains("photoDaubButtons_0/selectedGO", Program.Screen());
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(0.5f);

		Sprite[] daubs = PlayRoundDaubs();
		Assert.All(daubs, s => Assert.Same(LevelController_Bingo.Inst().GetMyDauberSprite(), s));
		// The round's daub texture is 256 wide, not the 20 of the crop.
		Assert.Equal(256, daubs[0].texture.width);
	}

	[Fact]
	public void BuyCoinsAndGems_UnpaidPacksCreditNothing_VideosPay()
	{
		TestGame.Start();

		TestGame.Click("Pop_LevelSelect/gemBox/getMoreGemsButton");
		// With no payment queued, the pack credits nothing and gems stay at 100; the video then
		// pays 5.
		TestGame.Click("UI_BuyGemsOverlay/item_0/button");
		Assert.Equal(100, GameVars.bingo.GetGems());
		TestGame.Click("UI_BuyGemsOverlay/watchVideoButton");
		Assert.Equal(105, GameVars.bingo.GetGems());
		Assert.Equal("5", Text("UI_BuyGemsOverlay/boughtOverlayText"));

		// The swap button closes the gems overlay and opens the coins one; the unpaid coin pack
		// leaves 10000, and the video adds 500.
		TestGame.Click("UI_BuyGemsOverlay/swapBuyScreenButton");
		Assert.Null(TestGame.Screen<UI_BuyGemsOverlay>());
		TestGame.Click("UI_BuyCoinsOverlay/item_5/button");
		Assert.Equal(10000, GameVars.GetCash());
		TestGame.Click("UI_BuyCoinsOverlay/watchVideoButton");
		Assert.Equal(10500, GameVars.GetCash());
	}

	[Fact]
	public void PackBonus_FollowsTheXpTier()
	{
		TestGame.Start();

		// Each pair is an XP level and its bonus percent. Item 0's 50 gems get bonus * 50 / 100 in
		// integer math: 50 at level 3, 55 at level 4, 60 at level 9.
		foreach (var (xpLevel, bonus) in new[] { (3, 0), (4, 10), (9, 20) })
		{
			// XP is set to exactly the level's threshold, the lowest value that reaches the tier.
			GameVars.bingo.saveState.xp = GameVars.bingo.GetXpForXpLevel(xpLevel);
			int gems = GameVars.bingo.GetGems();
			TestGame.Click("Pop_LevelSelect/gemBox/getMoreGemsButton");
			Assert.Equal("You currently receive " + bonus + "% bonus gems.", Text("UI_BuyGemsOverlay/bonusText1"));
			Assert.Equal((50 + bonus * 50 / 100).ToString(), Text("UI_BuyGemsOverlay/item_0/textAmount"));

			// Without a queued payment, the purchase would credit nothing and the gem check would
			// fail.
			AppStore.BillingService.PayNextPurchase();
			TestGame.Click("UI_BuyGemsOverlay/item_0/button");
			Assert.Equal(gems + 50 + bonus * 50 / 100, GameVars.bingo.GetGems());
			// Closing the overlay makes the next iteration open a new one that reads the new tier.
			TestGame.Click("UI_BuyGemsOverlay/backButton");
		}
	}

	[Fact]
	public void SpecialOffer_PopsUpWithItsTimer_AndIsBoughtOnlyWhenPaid()
	{
		TestGame.Start();
		// One second after start, the special offer pops up by itself.
		Engine.Advance(1f);

		Assert.NotNull(TestGame.Screen<UI_BuySpecialOfferOverlay>());
		// The popup and the hub button both show 2:59 and some seconds, the same remaining time.
		Assert.StartsWith("Offer ends in 2:59:", Text("UI_BuySpecialOfferOverlay/offerEndsInText"));
		Assert.StartsWith("2:59:", Text("buttonSpecialOffer/specialOffer/timeText"));
		Assert.Equal("20000", Text("UI_BuySpecialOfferOverlay/coinsText"));

		// The unpaid click leaves cash at 10000.
		TestGame.Click("UI_BuySpecialOfferOverlay/buyOfferButton");
		Assert.Equal(10000, GameVars.GetCash());

		AppStore.BillingService.PayNextPurchase();
		TestGame.Click("UI_BuySpecialOfferOverlay/buyOfferButton");
		// The paid offer adds its 20000 coins to 10000 and takes gems from 100 to 300.
		Assert.Equal(30000, GameVars.GetCash());
		Assert.Equal(300, GameVars.bingo.GetGems());
		Assert.Contains("(shown) UI_BuySpecialOfferOverlay/boughtOverlayGO", Program.Screen());
	}

	[Fact]
	public void SpecialOffer_TimerRunsOutIntoAGap_ThenANewOfferComes()
	{
		TestGame.Start();
		Engine.Advance(1f);
		SaveState_GameVars ss = GameVars.bingo.saveState;
		// Offer type 0 is the first offer, and its automatic popup has already shown, so
		// TestShowAutomatic refuses it again.
		Assert.Equal(0, ss.currentSpecialOffer.offerType);
		Assert.True(ss.currentSpecialOffer.hasShownAutomaticPopup);
		Assert.False(SpecialOfferHandler.TestShowAutomatic());

		// the offer ends: a gap of 7 hours with no offer and the button off
		ss.currentSpecialOffer.StartTimerSeconds(0.1f, true);
		Thread.Sleep(200);
		Engine.Step();
		Assert.False(SpecialOfferHandler.IsOfferAvailable());
		// The remaining time is just under 7 hours because the gap has only just begun.
		Assert.InRange(SpecialOfferHandler.GetTimeSpanRemaining().TotalHours, 6.9, 7);
		// A second Step lets the hub button show the gap before it is checked.
		Engine.Step();
		Assert.False(Engine.Find("Pop_LevelSelect/buttonSpecialOffer").GetComponent<UnityEngine.UI.Button>().interactable);

		// the gap ends: a new offer of type 1 to 3 for 5 hours, shown automatically once
		ss.currentSpecialOffer.StartTimerSeconds(0.1f, false);
		Thread.Sleep(200);
		Engine.Step();
		Assert.True(SpecialOfferHandler.IsOfferAvailable());
		Assert.InRange(ss.currentSpecialOffer.offerType, 1, 3);
		Assert.InRange(SpecialOfferHandler.GetTimeSpanRemaining().TotalHours, 4.9, 5);
		// The second call returns false, so the new offer pops up automatically only once.
		Assert.True(SpecialOfferHandler.TestShowAutomatic());
		Assert.False(SpecialOfferHandler.TestShowAutomatic());
	}

	[Fact]
	public void Vip_UnpaidSubscriptionDoesNothing_PaidShowsTheSignsAndDoublesTheMine()
	{
		TestGame.Start();
		TestGame.Click("Pop_LevelSelect/buttonVipClubSubscription");
		TestGame.Click("UI_SubscriptionOverlay/startSubscriptionButton");
		// A Step lets the hub redraw the VIP sign and button after the purchase attempt.
		Engine.Step();
		Assert.False(GameVars.bingo.IsVIPActive());
		Assert.DoesNotContain("vipMemberSign/innerGO", Program.Screen());
		Assert.Contains("vipMemberButton/innerGO", Program.Screen());

		AppStore.BillingService.PayNextPurchase();
		TestGame.Click("UI_SubscriptionOverlay/startSubscriptionButton");
		Engine.Step();
		Assert.True(GameVars.bingo.IsVIPActive());
		// Program.Screen lists visible objects with a "(shown)" prefix.
		Assert.Contains("(shown) Pop_LevelSelect/vipMemberSign/innerGO", Program.Screen());
		Assert.DoesNotContain("vipMemberButton/innerGO", Program.Screen());

		// After Restart, VIP still holds, and the mine's base amount reads twice
		// GemMine_GetBaseDailyGems().
		TestGame.Restart();
		TestGame.Click("Pop_LevelSelect/buttonMine");
		Engine.Advance(0.5f);
		Assert.Equal((2 * GameVars.bingo.GemMine_GetBaseDailyGems()).ToString(), Text("Pop_TheMine/textBaseAmount"));
		// back to the hub: the mine saves when it closes, and the next test's start would close it in another data folder
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(0.5f);
	}
}
