/*
 * Checks the game services flows through the menus: sign-in and sign-out from the scores hub,
 * score submission at race end, the splash waiting on pending loads, the ready states, the new
 * record panel, rival markers on the road, store events and the panel-based scores UI.
 * GooglePlayStandIn's lists of opened views, submitted scores and events are what the asserts
 * compare against. SignIn, Race and Until chain presses and waits, polling the screen text until
 * the expected state shows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// The leaderboard id that every submitted score and opened board is expected to use.
	/// </summary>
	private const string BOARD = "LEADERBOARD_ID_PLACEHOLDER";

	[Fact]
	public void ScoresHubSignsInOpensTheViewsSignsOutAndGoesBack()
	{
		PlayerPrefsElite.SetInt("raceCount", 11);
		Boot();
		Assert.Contains("RateAppButton", Do("press UIPanelStart.OnButtonPressRateGame"));
		Do("press UIPanelStart.OnButtonPressLeaderboard");
		Do("press UIPanelStart.OnButtonPressAchievements");
		Do("press UIPanelStart.OnButtonPressGameServices");
		// While signed out, the hub's leaderboard and achievements buttons show pulsing alerts.
		Assert.Contains("LeaderboardAlert (pulsing)", Do("press UIPanelScoresRoot.OnLeaderboardButtonPress"));
		Assert.Contains("AchievementsAlert (pulsing)", Do("press UIPanelScoresRoot.OnAchievementsButtonPress"));

		GooglePlayStandIn.connectFails = true;
		// With connecting set to fail, sign-in shows an error dialog, and Yes leaves the hub
		// signed out.
		Assert.Contains("Failed to sign in. Error: SIGN_IN_REQUIRED", Do("press UIPanelScoresRoot.OnSignInButtonPress"));
		Assert.Contains("SignInText: You are not signed in", Do("press UIPanelDialog.OnButtonPressYes"));

		// The stand-in answers on the next frame, so the pending text shows before any frame runs.
		((UIPanelScoresRoot)Host.Find("UIPanelScoresRoot")).OnSignInButtonPress();
		Assert.Contains("SignInText: Signing in...", Host.Screen());
		string signedIn = Do("wait 0.1");
		// Once signed in, the invite button shows and no alert is left on screen.
		Assert.Contains("SignInText: You are signed in to Google Play", signedIn);
		Assert.Contains("InviteFriendsButton", signedIn);
		Assert.DoesNotContain("Alert", signedIn);
		Do("press UIPanelScoresRoot.OnLeaderboardButtonPress");
		Do("press UIPanelScoresRoot.OnAchievementsButtonPress");
		Assert.StartsWith("rating page market://details?id=", GooglePlayStandIn.opened[0]);
		// The rating page is opened first, then four views in the order they were asked for.
		Assert.Equal(new[] { "leaderboard " + BOARD, "achievements", "leaderboard " + BOARD, "achievements" }, GooglePlayStandIn.opened.Skip(1));

		// Pressing sign-in while signed in signs out.
		Assert.Contains("SignInText: You are not signed in", Do("press UIPanelScoresRoot.OnSignInButtonPress"));
		Assert.False(GameServicesManager.instance.loggedIn);
		Do("back");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
	}

	[Fact]
	public void RaceEndSubmitsTheDistanceInHundredthsWhenSignedIn()
	{
		Boot();
		SignIn();
		Race();
		// One score is submitted: the best distance times 100, truncated to long, so 123.45 m
		// gives 12345.
		Assert.Equal(new[] { (BOARD, (long)(GameSession.instance.bestDistance * 100)) }, GooglePlayStandIn.submitted);
	}

	[Fact]
	public void SplashWaitsWhileTheLoadsArePendingThenTheLoadedBestIsKeptAndOnlyABetterOneSubmitted()
	{
		// The player is still signed in from before, with 123.6 m on the board; no load has
		// reported yet, so the backend is Pending.
		SA_Singleton<GooglePlayConnection>.Instance.Connect();
		// Lets the connection complete before submitting 12360, which is 123.6 m in hundredths;
		// clearing the list keeps only what the new boot submits.
		EngineLoop.Run(0.1f);
		SA_Singleton<GooglePlayManager>.Instance.SubmitScoreById(BOARD, 12360);
		GooglePlayStandIn.submitted.Clear();
		host = new Host();
		Do("wait 8");
		Assert.Equal(UIPanelHandle.SplashScreen, InterfaceManager.instance.state);
		// While the services block, the splash screen stays up even after 8 s.
		Assert.True(GameServicesManager.instance.blocking);

		// Completing the login lets the splash move on to the start menu with ready set True.
		GameServicesManager.instance.Login(null);
		Do("wait 0.1");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.Equal(DeferredBool.True, GameServicesManager.instance.ready);
		Race();
		// The race falls short of the loaded 123.6 m, so nothing is submitted and the panel keeps
		// the loaded best.
		Assert.Empty(GooglePlayStandIn.submitted);
		Assert.Contains("GroupServices: 123.6m", Do("press UIPanelGameOver.OnButtonPressRetry"));
	}

	[Fact]
	public void ReadyIsFalseSignedOutPendingWhileLoadingAndTrueOnceLoadedOnEverySignIn()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressGameServices");
		// Two rounds show the same sequence on every sign-in: False while signed out, Pending
		// right after sign-in, True 0.1 s later; the last press signs out for the next round.
		for(int i = 0; i < 2; i++)
		{
			Assert.Equal(DeferredBool.False, GameServicesManager.instance.ready);
			Do("press UIPanelScoresRoot.OnSignInButtonPress");
			Assert.True(GameServicesManager.instance.loggedIn);
			Assert.Equal(DeferredBool.Pending, GameServicesManager.instance.ready);
			Do("wait 0.1");
			Assert.Equal(DeferredBool.True, GameServicesManager.instance.ready);
			Do("press UIPanelScoresRoot.OnSignInButtonPress");
		}
	}

	[Fact]
	public void NewRecordSignsInReportsTheDistanceAndShowsTheBoard()
	{
		GooglePlayStandIn.AddFriendScore("Ann", 1000);
		Boot();
		Race();
		// Signed out: nothing submitted and no rival laid on the road.
		Assert.Empty(GooglePlayStandIn.submitted);
		// Signed out, all three rivals are still available in their pool.
		Assert.Equal(3, Scene.Get<ObjectPool>(EffectsManager.instance, "m_RivalPool").available);
		float best = GameSession.instance.bestDistance;
		Assert.Contains("DistanceText: " + best.ToString("F1") + "m", Do("press UIPanelGameOver.OnButtonPressRetry"));
		Assert.Equal(UIPanelHandle.NewRecord, InterfaceManager.instance.state);

		// Viewing the leaderboard from the new record panel signs in, submits the best in
		// hundredths and opens the board once.
		Do("press UIPanelNewRecord.OnViewLeaderboard");
		Assert.True(GameServicesManager.instance.loggedIn);
		Assert.Equal(new[] { (BOARD, (long)(best * 100)) }, GooglePlayStandIn.submitted);
		Assert.Equal("leaderboard " + BOARD, GooglePlayStandIn.opened.Single());
	}

	[Fact]
	public void NewRecordFailedSignInShowsTheDialogThenTheStartMenu()
	{
		Boot();
		Race();
		Do("press UIPanelGameOver.OnButtonPressRetry");
		GooglePlayStandIn.connectFails = true;
		// A failed sign-in from the new record panel shows the error dialog, and Yes goes to the
		// start menu without opening anything.
		Assert.Contains("Failed to sign in. Error: SIGN_IN_REQUIRED", Do("press UIPanelNewRecord.OnViewLeaderboard"));
		Do("press UIPanelDialog.OnButtonPressYes");
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.Empty(GooglePlayStandIn.opened);
	}

	[Fact]
	public void RivalsAreLaidNearestFirstAndEachPassedOneIsAnnounced()
	{
		// Friend scores are in hundredths of a metre, so the nearest, 1000, is laid first at 10 m
		// and the next, 2000, at 20 m; ranks count down from the highest, making them #3 and #2.
		GooglePlayStandIn.AddFriendScore("Cid", 90000);
		GooglePlayStandIn.AddFriendScore("Bob", 2000);
		GooglePlayStandIn.AddFriendScore("Ann", 1000);
		Boot();
		SignIn();
		Do("press UIPanelStart.OnButtonPressRun");
		Do("wait 0.1");
		RivalMarker marker = (RivalMarker)Host.Find("RivalMarker");
		Assert.Equal("Ann", marker.playerName);
		Assert.Equal(10f, marker.distance, 3);

		string screen = Until("You beat");
		Assert.Contains("BeatRivalGroup: You beat Ann, #3 of your friends!", screen);
		Assert.True(PlayerController.instance.progress > 10f);
		// Passing a rival announces it and starts both of the marker's particle systems.
		Assert.True(Scene.Get<ParticleSystem>(marker, "m_ParticlesLeft").isPlaying);
		Assert.True(Scene.Get<ParticleSystem>(marker, "m_ParticlesRight").isPlaying);
		Assert.Contains("BeatRivalGroup: You beat Bob, #2 of your friends!", Until("Bob"));
		Assert.True(PlayerController.instance.progress > 20f);
	}

	[Fact]
	public void StorePurchasesReportTheirEventsAndInvitesOpenTheDialog()
	{
		PlayerPrefsElite.SetInt("coinage", 500);
		Boot();
		SignIn();
		Do("press UIPanelStart.OnButtonPressGameServices");
		Do("press UIPanelScoresRoot.OnInviteFriendsButtonPress");
		Assert.StartsWith("invitation dialog \"Invite your friends\"", GooglePlayStandIn.opened.Single());
		Do("back");
		Do("press UIPanelStart.OnButtonPressStore");
		Do("press UIPanelStore.OnButtonPressPurchase");
		// Seven presses to the right move the store's selection before the paid purchase.
		for(int i = 0; i < 7; i++)
		{
			Do("press UIPanelStore.OnButtonPressSelectRight");
		}
		PurchasingStandIn.payNextPurchase = true;
		Do("press UIPanelStore.OnButtonPressPurchase");
		Do("wait 0.1");
		// Events are recorded by id with the amounts reported, compared as a whole dictionary.
		Assert.Equal(new Dictionary<string, int> { { "EVENT_ID_PLACEHOLDER_1", 1 }, { "EVENT_ID_PLACEHOLDER_8", 750 } }, GooglePlayStandIn.events);
	}

	[Fact]
	public void PanelBasedUIShowsTheBoardAndAchievementsAndItsLoginPanelsSignIn()
	{
		Boot();
		GameServicesUI ui = GameServicesManager.instance.ui;
		ui.ShowLeaderboard(Entries(2), true);
		string board = Do("screen");
		Assert.Equal(UIPanelHandle.ScoresLeaderboard, InterfaceManager.instance.state);
		// Two entries fill rows 1 and 2; row 2 reads rank 2 at 9.75 + 2 * 0.25 = 10.25 m and row 3
		// is left blank; carriage returns are dropped so the check holds whatever line ending the
		// screen text uses.
		Assert.Contains("Row2: P2: #2: 10.25m", board);
		Assert.Contains("Row3: : \n", board.Replace("\r", string.Empty));
		Assert.Contains("== ScoresRoot ==", Do("back"));
		ui.ShowAchievements(new bool[] { false, true, false, false, false, false, false });
		string achievements = Do("screen");
		Assert.Equal(UIPanelHandle.ScoresAchievements, InterfaceManager.instance.state);
		// Each achievement shows done or not yet by its flag in the array.
		Assert.Contains("Achievement1: Achievement 1: not yet <>", achievements);
		Assert.Contains("Achievement2: Achievement 2: done <>", achievements);
		Assert.Contains("== ScoresRoot ==", Do("press UIPanelScoresAchievements.OnCancel"));

		Do("press InterfaceManager.SetState ScoresLogin");
		// Back from the login panel returns to the scores root.
		Assert.Contains("== ScoresRoot ==", Do("back"));
		Do("press InterfaceManager.SetState ScoresLogin");
		Do("type UsernameText bob");
		Do("type PasswordText pass");
		Do("press UIPanelScoresLogin.OnLoginButton");
		Assert.True(GameServicesManager.instance.loggedIn);
		// A valid login signs in and moves on to the leaderboard panel.
		Assert.Equal(UIPanelHandle.ScoresLeaderboard, InterfaceManager.instance.state);

		bool created = false;
		// The static callback reports whether creating the user succeeded.
		UIPanelScoresCreateUser.callback = (success, error) => created = success;
		Do("press InterfaceManager.SetState ScoresCreateUser");
		Do("type UsernameText bob");
		Do("type PasswordText pass");
		Do("type VerifyPwdText pass");
		Do("press UIPanelScoresCreateUser.OnCreateUserButton");
		Assert.True(created);
	}

	[Fact]
	public void LeaderboardPanelTakesAtMostTenEntriesAndClearsTheRest()
	{
		Boot();
		GameServicesUI ui = GameServicesManager.instance.ui;
		ui.ShowLeaderboard(Entries(10), false);
		// Ten entries fill all ten rows; row 10 reads 9.75 + 10 * 0.25 = 12.25 m.
		Assert.Contains("Row10: P10: #10: 12.25m", Do("screen"));
		List<LeaderboardEntryInfo> eleven = Entries(11);
		eleven.Reverse();
		ui.ShowLeaderboard(eleven, false);
		// With eleven entries given in reverse, row 1 still shows rank 1 at 10.00 m.
		Assert.Contains("Row1: P1: #1: 10.00m", Do("screen"));
		ui.ShowLeaderboard(Entries(1), false);
		string screen = Do("screen").Replace("\r", string.Empty);
		Assert.Contains("Row1: P1: #1: 10.00m", screen);
		// A single entry clears rows 2 to 10 that the earlier call had filled.
		Assert.Contains("Row2: : \n", screen);
		Assert.Contains("Row10: : \n", screen);
	}

	/// <summary>
	/// Names shorter than 3 or passwords shorter than 4 fail on both panels; create user also needs
	/// a non-empty, exactly matching verify, case included.
	/// </summary>
	[Theory]
	[InlineData("ScoresLogin", "bo", "pass", null, "Username must be at least 3 characters long")]
	[InlineData("ScoresLogin", "bob", "pas", null, "Password must be at least 4 characters long")]
	[InlineData("ScoresCreateUser", "bo", "pass", "pass", "Username must be at least 3 characters long")]
	[InlineData("ScoresCreateUser", "bob", "pas", "pas", "Password must be at least 4 characters long")]
	[InlineData("ScoresCreateUser", "bob", "pass", "", "Please verify your password")]
	[InlineData("ScoresCreateUser", "bob", "pass", "pasS", "Passwords do not match")]
	public void LoginAndCreateUserPanelsCheckTheirFieldsWithADialog(string panel, string user, string password, string verify, string message)
	{
		Boot();
		Do("press InterfaceManager.SetState " + panel);
		Do("type UsernameText " + user);
		Do("type PasswordText " + password);
		// Login has no verify field, so its cases pass null and skip typing it.
		if(verify != null)
		{
			Do("type VerifyPwdText " + verify);
		}
		string button = panel == "ScoresLogin" ? "UIPanelScoresLogin.OnLoginButton" : "UIPanelScoresCreateUser.OnCreateUserButton";
		Assert.Contains("Description: " + message, Do("press " + button));
		// Yes closes the dialog back onto the same panel with the typed name kept, still signed
		// out.
		Assert.Contains("UsernameText: [" + user + "]", Do("press UIPanelDialog.OnButtonPressYes"));
		Assert.Equal(panel, InterfaceManager.instance.state.ToString());
		Assert.False(GameServicesManager.instance.loggedIn);
	}

	//---------------------------------------------------------------------

	private void SignIn()
	{
		// Waits 0.1 s for the load to report, so ready is True on return to the start menu.
		Do("press UIPanelStart.OnButtonPressGameServices");
		Do("press UIPanelScoresRoot.OnSignInButtonPress");
		Do("wait 0.1");
		Do("back");
		Assert.Equal(DeferredBool.True, GameServicesManager.instance.ready);
	}

	/// <summary>
	/// Runs a race until the zombies catch the runner and the game over panel shows.
	/// </summary>
	private void Race()
	{
		Do("press UIPanelStart.OnButtonPressRun");
		Until("== GameOverMenu ==");
	}

	private string Until(string text)
	{
		// Polls up to 600 times at 0.1 s, 60 s of game time, before failing.
		for(int i = 0; i < 600; i++)
		{
			string screen = Do("wait 0.1");
			if(screen.Contains(text))
			{
				return screen;
			}
		}
		throw new Xunit.Sdk.XunitException("never showed " + text);
	}

	/// <summary>
	/// Rows P1, P2... at 10 m, 10.25 m...
	/// </summary>
	private static List<LeaderboardEntryInfo> Entries(int count)
	{
		// Rank equals i and distance is 9.75 + 0.25 * i, so entry 1 is at 10.00 m and entry 3 at
		// 10.50 m.
		return Enumerable.Range(1, count).Select(i => new LeaderboardEntryInfo { name = "P" + i, rank = i, distance = 9.75f + i * 0.25f }).ToList();
	}
}
