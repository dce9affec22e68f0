/*
 * Runs the game's online features (accounts, cloud save, remote config, leaderboards, chat, news
 * feed, gifts, version and notification popups) against local Firebase and Facebook services and
 * checks what the screens show and what is written to the database. Helpers play the parts a
 * single test can't: NewProcess clears the statics a fresh app start would not have, NextPerson
 * changes who logs in with Facebook, ServerWrite writes raw JSON as another player or the server
 * would, and NewHourForBoards makes the boards read the server again. xUnit makes a new instance
 * for each test and disposes it afterwards, so Dispose runs after every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Accounts, cloud save, remote config, leaderboards, chat, news, gifts and the server's popups, against the local Firebase and Facebook.
public class OnlineTests : IDisposable
{
	public void Dispose()
	{
		// Facebook keeps its login in the process as the SDK does; the next test starts logged out
		Facebook.Unity.FB.LogOut();
		// The asserts on the player's name expect this default name, so a test that changes it
		// must not carry it over.
		HostSettings.FacebookUser = "Local Player";
	}

	static void FacebookLogin()
	{
		TestGame.Click("facebookLogin/button");
		// Half a second of engine time lets the Facebook and Firebase sign-in finish before it is
		// checked.
		Engine.Advance(0.5f);
		Assert.True(FirebaseHelper.IsLoggedIn());
	}

	// another person logs in with Facebook at the device's next start
	static void NextPerson(string name)
	{
		// The name is changed while logged out, and NewProcess clears the cached Firebase user, so
		// the login after it signs in as the new name.
		Facebook.Unity.FB.LogOut();
		HostSettings.FacebookUser = name;
		NewProcess();
		FacebookLogin();
	}

	static void Type(string input, string text)
	{
		Engine.Find(input).GetComponent<InputField>().text = text;
	}

	static string Text(string path)
	{
		return Engine.Find(path).GetComponent<TMPro.TMP_Text>().text;
	}

	// what another player or the server writes
	static void ServerWrite(string path, string json)
	{
		// The write's task is not awaited; the step after it gives the game a frame to react to
		// the change.
		FirebaseDatabase.DefaultInstance.RootReference.Child(path).SetRawJsonValueAsync(json);
		Engine.Step();
	}

	// the boards read the server once an hour; a new hour for each test
	static void NewHourForBoards()
	{
		// Sets each board's private static last-read time to 0 through reflection; a rename of
		// either field makes GetField return null and this line throw.
		typeof(Pop_BingoHighScoreTable).GetField("lastReadDateTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0L);
		typeof(Pop_XPHighScoreTable).GetField("lastReadDateTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0L);
	}

	static void Open(string hubButton)
	{
		TestGame.Click(hubButton);
		Engine.Advance(1f);
	}

	// the chat's lines, top to bottom
	static string[] ChatLines()
	{
		// Items are ordered by their place among their siblings so the lines come out in display
		// order, top to bottom.
		return TestGame.Screen<Pop_Chatroom>().GetComponentsInChildren<Pop_ChatroomItem>().OrderBy(item => item.transform.GetSiblingIndex())
			.Select(item => item.messageText.text).ToArray();
	}

	// a new start of the app: the game's statics start again
	static void NewProcess()
	{
		// Clears the cached Firebase user, the cloud-save flag (which a completed login sets
		// again) and the server's version entry, which is then read again at the restart.
		typeof(FirebaseHelper).GetField("currentUser", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		FirebaseSplashscreenInit.canDoCloudSave = false;
		GameVars.serverAppVersionControlItem = null;
		TestGame.Restart();
	}

	static string[] Rows(string holder)
	{
		// Each row as its name and score joined by a space, for example "P11 25".
		return Engine.Find(holder).GetComponentsInChildren<Pop_BingoHighScoreItem>().Select(r => r.nameText.text + " " + r.scoreText.text).ToArray();
	}

	[Fact]
	public void FacebookLogin_SignsInToFirebase_LastsAcrossStarts_AndLogoutSignsOut()
	{
		TestGame.Start();
		Assert.False(FirebaseHelper.IsLoggedIn());

		FacebookLogin();
		Assert.Equal("Local Player", FirebaseHelper.GetUserName());
		Assert.Null(Engine.Find("facebookLogin/facebookLoginGO"));
		// Logging in turns cloud saving on.
		Assert.True(FirebaseSplashscreenInit.canDoCloudSave);

		TestGame.Restart();
		// The login persists across a restart, and the logout button ends both the Facebook and
		// the Firebase session.
		Assert.True(FirebaseHelper.IsLoggedIn());
		TestGame.Click("facebookLogout/button");
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.False(FirebaseHelper.IsLoggedIn());
	}

	[Fact]
	public void EmailAccount_SignUpThenLogIn_AndResetPassword()
	{
		TestGame.Start();
		TestGame.Click("LOGIN_buttonSignup");
		Type("SIGNUP_emailInput", "ann@mail.example");
		Type("SIGNUP_passwordInput", "secret123");
		Type("SIGNUP_userNameInput", "Ann B");
		TestGame.Click("SIGNUP_buttonCreateAccount");
		Engine.Advance(0.1f);
		// Creating an account shows a verification message, dismissed before logging in.
		Assert.StartsWith("Verification email sent", Text("messageText"));
		TestGame.Click("messageContinueButton");

		TestGame.Click("LOGIN_buttonLogin");
		Engine.Advance(0.1f);
		Assert.Equal("Logged in successfully.", Text("messageText"));
		TestGame.Click("messageContinueButton");
		Assert.Null(Engine.Find("emailLoginWindow"));
		Assert.Equal("Ann B", FirebaseHelper.GetUserName());

		TestGame.Restart();
		TestGame.Click("LOGIN_buttonResetPassword");
		Engine.Advance(0.1f);
		// Resetting with an empty email field shows an error; with the address filled in, the
		// reset mail is sent.
		Assert.StartsWith("Password reset encountered an error", Text("errorText"));
		Type("LOGIN_emailInput", "ann@mail.example");
		TestGame.Click("errorContinueButton");
		TestGame.Click("LOGIN_buttonResetPassword");
		Engine.Advance(0.1f);
		Assert.Equal("Password reset email has been sent", Text("messageText"));
	}

	[Fact]
	public void EmailLogin_ChecksTheFieldsAndThePassword()
	{
		TestGame.Start();
		(string email, string password, string error)[] cases =
		{
			("ann@", "secret123", "Invalid email address"),
			("ann@mail.example", "short", "Invalid password"),
			("ann@mail.example", "has space1", "Invalid password"),
			("nobody@mail.example", "secret123", "LogIn encountered an error"),
		};
		// Each case is dismissed before the next, so every error text comes from its own attempt:
		// a malformed email, a too-short password, a password with a space, and an account that
		// does not exist.
		foreach (var c in cases)
		{
			Type("LOGIN_emailInput", c.email);
			Type("LOGIN_passwordInput", c.password);
			TestGame.Click("LOGIN_buttonLogin");
			Engine.Advance(0.1f);
			Assert.Contains(c.error, Text("errorText"));
			TestGame.Click("errorContinueButton");
		}
		TestGame.Click("LOGIN_buttonSignup");
		Type("SIGNUP_emailInput", "ann@mail.example");
		Type("SIGNUP_passwordInput", "secret123");
		Type("SIGNUP_userNameInput", "Ann");
		TestGame.Click("SIGNUP_buttonCreateAccount");
		// A single-word user name is rejected at sign-up, where the two-word name in the account
		// test was accepted, and nobody is logged in.
		Assert.StartsWith("Invalid User Name", Text("errorText"));
		Assert.False(FirebaseHelper.IsLoggedIn());
	}

	[Fact]
	public void CloudSave_MadeOnOneStart_LoadsOnAnother()
	{
		TestGame.Start();
		FacebookLogin();
		Assert.Null(Engine.Find("loadingSaveGameOverlay/innerGO"));
		GameVars.SetCash(4321);
		SaveData.LocalSaveAll();
		// A local save made while logged in is also written under SaveStates in the database.
		Assert.Contains("4321", FirebaseDatabase.DefaultInstance.RootReference.Child("SaveStates").GetValueAsync().Result.GetRawJsonValue());

		// the local save is lost (a new phone): the cloud brings it back
		Directory.Delete(SaveData.GetSaveFilePathName(), true);
		NewProcess();
		Assert.Equal(4321, GameVars.GetCash());
		Assert.Null(Engine.Find("loadingSaveGameOverlay/innerGO"));
	}

	[Fact]
	public void RemoteConfig_ServesTheGamesDefaults()
	{
		TestGame.Start();
		Assert.Equal(5, GameVars.bingo.GetMoreBallsNumber_Video(false));
		Assert.Equal(5, GameVars.bingo.GetMoreBallsNumber_Video(true));
		// One more-balls purchase option for each index 0 to 2, giving 5, 10 and 15 balls.
		Assert.Equal(new[] { 5, 10, 15 }, Enumerable.Range(0, 3).Select(i => GameVars.bingo.GetMoreBallsNumber_Purchase(i, false)));
		Assert.Equal(GlobalDatabase.GetAsset().bingoGlobalDatabase.RoundsBetweenAds, FirebaseHelper.GetRemoteConfigValue("ad_frequency").LongValue);
		Assert.False(FirebaseHelper.GetRemoteConfigValue("show_bannerad_slotmachine").BooleanValue);
	}

	[Fact]
	public void BingoLeague_PostsTheDaysBingos_AndShowsThemOnTheBoard()
	{
		TestGame.Start();
		FacebookLogin();
		// A new hour before the first open, so the board reads the server now and not a result
		// read earlier in the process.
		NewHourForBoards();
		Open("buttonBingoLeague");
		Assert.Empty(Rows("itemHolderGO"));
		// the final build has no button that posts a made-up score
		Assert.Null(Engine.Find("postScoreButton"));

		// as a round's end posts the day's bingos; the board shows them an hour later
		Pop_BingoHighScoreTable.PostScore(7, GameVars.bingo.GetUTCDayIndex());
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		// A second new hour, or the board would show its earlier empty read.
		NewHourForBoards();
		Open("buttonBingoLeague");
		Assert.Equal(new[] { "Local Player 7" }, Rows("itemHolderGO"));
		Assert.Equal("Local Player", Text("yourScoreItem/nameText"));
	}

	[Fact]
	public void BingoLeague_ShowsTheTop20InOrder_AndEachPastDaysWinner()
	{
		TestGame.Start();
		FacebookLogin();
		int today = GameVars.bingo.GetUTCDayIndex();
		for (int i = 1; i <= 25; i++)
		{
			// i times 7 mod 26 gives each of the 25 players a different score from 1 to 25, since
			// 7 and 26 share no factor; 25 falls to P11 (77 = 2 × 26 + 25) and 24 to P22.
			ServerWrite("daily_bingo_table_utc/" + today + "/user" + i, "{\"name\":\"P" + i + "\",\"score\":" + (i * 7 % 26) + ",\"imageURL\":\"\"}");
		}
		for (int day = 1; day <= 8; day++)
		{
			// On each past day the winner is the higher of A (score = day) and B (score = 11 −
			// day): B for days 1 to 5, A for days 6 and on.
			ServerWrite("daily_bingo_table_utc/" + (today - day) + "/a", "{\"name\":\"A" + day + "\",\"score\":" + day + "}");
			ServerWrite("daily_bingo_table_utc/" + (today - day) + "/b", "{\"name\":\"B" + day + "\",\"score\":" + (11 - day) + "}");
		}
		NewHourForBoards();
		Open("buttonBingoLeague");

		string[] rows = Rows("itemHolderGO");
		Assert.Equal(20, rows.Length);
		Assert.Equal("P11 25", rows[0]);
		Assert.Equal("P22 24", rows[1]);
		// Only the top 20 are shown, scores 25 down to 6, numbered from 1.
		Assert.Equal(Enumerable.Range(6, 20).Reverse().Select(s => s.ToString()), rows.Select(r => r.Split(' ')[1]));
		Assert.Equal(new[] { "1", "2" }, Engine.Find("itemHolderGO").GetComponentsInChildren<Pop_BingoHighScoreItem>().Take(2).Select(r => r.positionText.text));
		// Seven past days are listed, so day 8's winner is not.
		Assert.Equal(new[] { "B1 10", "B2 9", "B3 8", "B4 7", "B5 6", "A6 6", "A7 7" }, Rows("previousWinners_itemHolderGO"));

		// showing the board again replaces its rows
		TestGame.Screen<Pop_BingoHighScoreTable>().InitScreen();
		Engine.Step();
		Assert.Equal(rows, Rows("itemHolderGO"));
	}

	[Fact]
	public void XPBoard_ShowsTheTop100InOrder_AndThePlayersOwnXP()
	{
		TestGame.Start();
		FacebookLogin();
		for (int i = 1; i <= 105; i++)
		{
			// i times 37 mod 106 gives each of the 105 players a different score from 1 to 105,
			// since 37 and 106 share no factor, so the top 100 run from 105 down to 6.
			ServerWrite("highscores_xp/user" + i, "{\"name\":\"P" + i + "\",\"score\":" + (i * 37 % 106) + ",\"imageURL\":\"\"}");
		}
		GameVars.bingo.saveState.xp = 1234;
		NewHourForBoards();
		Open("buttonHighScores");

		var rows = Engine.Find("itemHolderGO").GetComponentsInChildren<Pop_HighScoreItem>();
		Assert.Equal(100, rows.Length);
		Assert.Equal(Enumerable.Range(6, 100).Reverse().Select(s => s.ToString()), rows.Select(r => r.scoreText.text));
		Assert.Equal(new[] { "1", "2" }, rows.Take(2).Select(r => r.positionText.text));
		Assert.Equal("Local Player", Text("yourScoreItem/nameText"));
		// The player's own row shows the saved xp, not a board entry.
		Assert.Equal("1234", Text("yourScoreItem/scoreText"));
	}

	[Fact]
	public void Chatroom_SendsAMessage_AndShowsItFiltered()
	{
		TestGame.Start();
		FacebookLogin();
		Open("buttonChatroom");
		Type("yourInput/input", "what a CRAP round");
		TestGame.Click("yourInput/sendMessageButton");
		Engine.Step();

		// The bad word is replaced before the message is shown and before it is written to the
		// database.
		Assert.Equal("what a **** round", ChatLines().Last());
		Assert.Contains("what a **** round", FirebaseDatabase.DefaultInstance.RootReference.Child("ChatRoom").GetValueAsync().Result.GetRawJsonValue());
	}

	[Fact]
	public void Chatroom_FiltersEveryBadWord_AndKeepsTheLastFiveMessages()
	{
		TestGame.Start();
		Open("buttonChatroom");

		// logged out, a message is only shown here, filtered too
		Type("yourInput/input", "Damn it");
		TestGame.Click("yourInput/sendMessageButton");
		// Every listed bad word becomes four stars whatever its length or case.
		Assert.Equal("**** it", ChatLines().Last());

		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		FacebookLogin();
		Open("buttonChatroom");
		for (int i = 1; i <= 6; i++)
		{
			ServerWrite("ChatRoom/m" + i, "{\"userID\":\"u\",\"name\":\"Bob\",\"message\":\"" + i + " you idiot, crap, DAMN\",\"imageURL\":\"\",\"date\":\"\"}");
		}
		// Of six messages only the last five (2 to 6) are listed, and the message shown while
		// logged out is no longer among them.
		Assert.Equal(Enumerable.Range(2, 5).Select(i => i + " you ****, ****, ****"), ChatLines());
	}

	[Fact]
	public void NewsFeed_ShowsTheServersNewsInTheRound_WithThePlayersOwn()
	{
		TestGame.Start();
		FacebookLogin();
		// The player's own news item is posted before the round; the feed shows it with the
		// player's name in front.
		GameVars.bingo.SendNewsFeedItem("got 8 Single Bingos in Candy Town");
		Engine.Step();
		TestGame.Click("level_0/button");
		Engine.Advance(1f);
		TestGame.Click("button_play");
		Engine.Advance(1f);
		TestGame.Click("buttonPlay");
		Engine.Advance(0.5f);

		Assert.Equal("Welcome to the bingo hall!", Text("newsFeed/feedText"));
		Assert.Null(Engine.Find("newsFeed/testButton"));
		// The welcome line shows first, the player's item four seconds later, and after another
		// three and a half seconds the feed is empty.
		Engine.Advance(4f);
		Assert.Equal("Local Player got 8 Single Bingos in Candy Town", Text("newsFeed/feedText"));
		Engine.Advance(3.5f);
		Assert.Equal("", Text("newsFeed/feedText"));
	}

	[Fact]
	public void Gifts_InvitesAndTheLikePrompt_AnswerAsFacebookWithNoFriends()
	{
		TestGame.Start();
		FacebookLogin();
		// The last gift was sent two hours ago so the send button is offered; with no friends
		// sending shows no result.
		GameVars.bingo.saveState.lastGiftSentTime = (SerializableDateTime)DateTime.Now.AddHours(-2);
		Open("buttonGifts");
		Assert.NotNull(Engine.Find("sendGiftGO"));
		Assert.Null(Engine.Find("receiveGiftGO"));
		TestGame.Click("buttonSendGift");
		Engine.Step();
		Assert.Null(Engine.Find("sendGiftResultGO"));

		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		TestGame.Click("facebookInviteFriends/button");
		TestGame.Click("facebookAppRequest/button");
		Engine.Step();
		// With no friends the app request comes back cancelled.
		Assert.Contains("cancelled", Text("facebookAppRequest/debugText"));
		TestGame.Click("buttonFacebookLike");
		Assert.NotNull(TestGame.Screen<Pop_FacebookLikeOverlay>());
		TestGame.Click("buttonYes");
		Engine.Step();
		Assert.Null(TestGame.Screen<Pop_FacebookLikeOverlay>());
		// Answering yes to the like prompt closes it and logs a LikePressed analytics event.
		Assert.Contains(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e.Contains("LikePressed"));
	}

	[Fact]
	public void Gifts_AGiftToAFriend_IsReceivedByTheSendersName_PaysItsReward_AndIsGoneAtTheNextVisit()
	{
		TestGame.Start();
		HostSettings.FacebookUser = "Ann Example";
		FacebookLogin();
		// The first login creates the receiver's account; the sender then logs in on the next
		// start and sends the gift.
		NextPerson("Ben Example");
		GameVars.bingo.saveState.lastGiftSentTime = (SerializableDateTime)DateTime.Now.AddHours(-2);
		Open("buttonGifts");
		TestGame.Click("buttonSendGift");
		Assert.NotNull(Engine.Find("sendGiftResultGO"));

		NextPerson("Ann Example");
		int coins = GameVars.GetCash();
		Open("buttonGifts");
		Assert.Equal("You've received a gift from Ben Example", Text("receiveGiftTitleText"));
		TestGame.Click("buttonReceiveGift");
		// The gift's reward comes in two overlays, each closed in turn, and the coins grow by 100.
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		Engine.Advance(2.5f);
		TestGame.Click("rewardOverlayPrefab(Clone)/closeButton");
		Engine.Advance(2.5f);
		Assert.Equal(coins + 100, GameVars.GetCash());
		Assert.NotNull(Engine.Find("sendGiftGO"));
		TestGame.Click("UI_Generic_Screen_BackButton/button");
		Engine.Advance(1f);
		Open("buttonGifts");
		// Once received, the gift is gone at the next visit and only sending is offered.
		Assert.Null(Engine.Find("receiveGiftGO"));
		Assert.NotNull(Engine.Find("sendGiftGO"));
	}

	[Fact]
	public void NewVersionPopup_ShowsOnlyWhenTheServerHasANewerVersion()
	{
		TestGame.Start();
		FacebookLogin();
		NewProcess();
		// With no newer version on the server no popup shows.
		Assert.Null(TestGame.Screen<NewVersionAvailablePopup>());

		ServerWrite("AppVersionControl/version", "\"1.1\"");
		NewProcess();
		// A server version of 1.1 is newer, so the next start shows the popup with the server's
		// text, and closing it removes it.
		Assert.Equal("A new version of the game is available.", Text("newVersionAvailablePopup/textFromServer"));
		TestGame.Click("newVersionAvailablePopup/closeButton");
		Engine.Step();
		Assert.Null(TestGame.Screen<NewVersionAvailablePopup>());

		// versions compare part by part: 1.0.1 is newer than this 1.0
		ServerWrite("AppVersionControl/version", "\"1.0.1\"");
		NewProcess();
		Assert.NotNull(TestGame.Screen<NewVersionAvailablePopup>());
	}

	[Fact]
	public void CloudNotification_ASentMessageShowsOnce_AndGivesItsCoinsAndGems()
	{
		TestGame.Start();
		FacebookLogin();
		NewProcess();
		// the device's token is sent with the user's id
		Assert.False(string.IsNullOrEmpty(GameVars.messageToken));
		Assert.Contains("\"messageID\":\"" + GameVars.messageToken + "\"", FirebaseDatabase.DefaultInstance.RootReference.Child("UserIDHelper").GetValueAsync().Result.GetRawJsonValue());
		int coins = GameVars.GetCash();
		int gems = GameVars.bingo.GetGems();
		// A line appended to this file arrives as a cloud message; the popup shows its text and
		// pays its bonus at once.
		File.AppendAllText(Path.Combine(HostSettings.DataFolder, "fcm_messages.jsonl"), "{\"message\": \"Happy holidays!\", \"bonus_gems\": \"5\", \"bonus_coins\": \"500\"}\n");
		Engine.Advance(0.1f);

		Assert.Equal("Happy holidays!", Text("cloudNotificationPopup/innerGO/messageText"));
		Assert.Equal("5 Gems and 500 Coins", Text("cloudNotificationPopup/innerGO/receivedText"));
		Assert.Equal(coins + 500, GameVars.GetCash());
		Assert.Equal(gems + 5, GameVars.bingo.GetGems());
		TestGame.Click("cloudNotificationPopup/innerGO/acceptButton");
		Assert.Null(Engine.Find("cloudNotificationPopup/innerGO"));
		// After it is accepted the message does not show again, not even at the next start.
		NewProcess();
		Assert.Null(Engine.Find("cloudNotificationPopup/innerGO"));
	}
}
