/*
 * Tests the online features against the account records in Title.Accounts. These cover Facebook
 * login and its error paths, PlayFab device login and account linking, user data and statistics,
 * the friend leaderboard and friend panels, sharing and inviting, and the store. Each test checks
 * the game's side (FacebookHandler, PlayFabDataStore, the screen and the log) together with the
 * records that the Account helper looks up by PlayFab id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using UnityEngine;
using Xunit;

public class OnlineTests
{
	static Account Account(string playFabId) => Title.Accounts.Find(a => a.PlayFabId == playFabId);

	[Fact]
	public void J5_FacebookLogin()
	{
		Play.Start();
		Play.Do("click Login", "wait 0.1");
		Assert.Equal(("Dana Cohen", "10001", "dana@mail.example"), (FacebookHandler.fullName, FacebookHandler.facebookID, FacebookHandler.email));
		Assert.NotNull(FacebookHandler.profilePic);
		Assert.True(PlayFabDataStore.isLoggedInToPlayFab);
		Account me = Account(PlayFabDataStore.PlayFabId);
		Assert.Equal("dana@mail.example", me.Data["email"].Value);
		Assert.Equal(UserDataPermission.Private, me.Data["email"].Permission);
		// A new account starts with HighestLevel 1 and HighScore 0.
		Assert.Equal(new Dictionary<string, int> { ["HighestLevel"] = 1, ["HighScore"] = 0 }, me.Statistics);
		// Friends carry their level and score from their accounts' statistics. PF000001 holds
		// HighestLevel 2 and HighScore 4200, as J6 checks.
		Assert.Equal(new[] { ("Avi Levi", 2, 4200), ("Noa Bar", 2, 1800) },
			PlayFabDataStore.current.friends.Select(f => (f.name, f.highestLevel, f.highestScore)));
		string screen = Play.Screen();
		Assert.Contains("Greeter Text: Good to see you Dana Cohen!", screen);
		Assert.DoesNotContain("[Login]", screen);
	}

	[Fact]
	public void LoginErrorPaths()
	{
		// No Facebook account to sign in: the login error notification.
		Play.Start(facebookAccount: Path.Combine(Path.GetTempPath(), "no-such-account.json"));
		Play.Do("click Login");
		Assert.True(Play.Shown("Login Error Notification"));
		Assert.False(PlayFabDataStore.isLoggedInToPlayFab);

		// An account without an email cancels the login flow before PlayFab.
		string noEmail = Path.Combine(Path.GetTempPath(), "account-without-email.json");
		File.WriteAllText(noEmail, "{\"id\":\"20001\",\"name\":\"Ori\",\"picture\":\"p.png\",\"friends\":[]}");
		Play.Start(facebookAccount: noEmail);
		Play.Do("click Login");
		Assert.True(Play.Shown("Login Error Notification"));
		Assert.False(PlayFabDataStore.isLoggedInToPlayFab);
		// PlayFab is never reached, as no Connecting to PlayFab line is logged.
		Assert.DoesNotContain("Connecting to PlayFab", Play.Log.ToString());
	}

	[Fact]
	public void J6_DeviceLoginAndLinking()
	{
		Play.Start();
		PlayFabDataStore.current.LoginPlayFabUsingDeviceID("unknown-device");
		Assert.False(PlayFabDataStore.isLoggedInToPlayFab);
		// An unknown device id fails with User not found, which is shown in the Login Error Panel.
		Assert.Equal("User not found", LoginRegPanel.current.LoginErrorText.text);
		Assert.True(Play.Shown("Login Error Panel"));

		Play.Do("click Login", "wait 0.1");
		string dana = PlayFabDataStore.PlayFabId;
		Assert.False(Play.Shown("Login Error Panel"));
		PlayFabDataStore.current.LinkAndroidDeviceIDToPlayFabAccount("dana-phone");
		// android-avi is already linked to another account, so only the first link succeeds and an
		// error is logged.
		PlayFabDataStore.current.LinkAndroidDeviceIDToPlayFabAccount("android-avi");
		Assert.Contains("Android device ID already linked to another Accout", Play.Log.ToString());
		Assert.Equal(new[] { "dana-phone" }, Account(dana).DeviceIds);

		PlayFabDataStore.current.LoginPlayFabUsingDeviceID("android-avi");
		Assert.Equal("PF000001", PlayFabDataStore.PlayFabId);
		Assert.Equal(new Dictionary<string, int> { ["HighestLevel"] = 2, ["HighScore"] = 4200 }, Account("PF000001").Statistics);
		// Logging in by device alone brings no email into that account's data.
		Assert.False(Account("PF000001").Data.ContainsKey("email"));
		// The signed-in Facebook profile, 10001, is already on the first account, so linking
		// fails. PF000001 keeps FacebookId 10002 and no error panel opens.
		PlayFabDataStore.current.LinkFacebookToPlayFabAccount();
		Assert.Contains("Facebook profile already linked to another Accout", Play.Log.ToString());
		Assert.False(Play.Shown("Login Error Panel"));
		Assert.Equal("10002", Account("PF000001").FacebookId);
	}

	[Fact]
	public void J7_PlayerDataAndStatistics()
	{
		Play.Start(savedLevel: "2");
		bool answered = false;
		PlayFabDataStore.current.UpdateUserData(new Dictionary<string, string> { ["color"] = "pink" });
		PlayFabDataStore.current.GetUserData(new GetUserDataRequest(), data => answered = true);
		// Before login neither call reaches the account, so the callback never runs.
		Assert.False(answered);

		Play.Do("click Login", "wait 0.1");
		PlayFabDataStore.current.UpdateUserData(new Dictionary<string, string> { ["color"] = "pink" });
		PlayFabDataStore.current.GetUserData(new GetUserDataRequest(), data => answered = data["color"].Value == "pink");
		Assert.True(answered);

		// The saved level 2 is continued and 5000 points are added. Leaving without saving still
		// puts them on the HighScore statistic.
		Play.Do("click Continue", "wait 2", "click Start", "wait 0.1");
		Manager.current.AddPoint(5000, Manager.PointsMakers.Pickup);
		Play.Do("wait 0.1", "click Pause", "click Exit Without Saving");
		List<PlayerLeaderboardEntry> board = null;
		PlayFabClientAPI.GetFriendLeaderboard(new GetFriendLeaderboardRequest { StatisticName = "HighScore", IncludeFacebookFriends = true },
			r => board = r.Leaderboard, e => { });
		// The entries run from highest to lowest: 5000, 4200, 1800.
		Assert.Equal(new[] { (PlayFabDataStore.PlayFabId, 5000), ("PF000001", 4200), ("PF000002", 1800) }, board.Select(b => (b.PlayFabId, b.StatValue)));
		Assert.Equal(2, Account(PlayFabDataStore.PlayFabId).Statistics["HighestLevel"]);
	}

	[Fact]
	public void FriendLeaderboardMerge()
	{
		Play.Start();
		// With PF000002's HighScore removed, only the other friend is listed and the friend setup
		// still finishes.
		Account("PF000002").Statistics.Remove("HighScore");
		Play.Do("click Login", "wait 0.1");
		Assert.Equal(new[] { "Avi Levi" }, PlayFabDataStore.current.friends.Select(f => f.name));
		Assert.False(PlayFabDataStore.current.settingUpFriends);
	}

	[Fact]
	public void J8_ShareAndInvite()
	{
		Play.Start();
		Play.NewGame();
		Manager.current.Share();
		Assert.Contains("Not logged to FB", Play.Log.ToString());

		Play.Start();
		Play.Do("click Login", "wait 0.1");
		Play.NewGame();
		Manager.current.Share();
		Manager.current.Invite();
		Assert.Contains("Share successes", Play.Log.ToString());
		Assert.Contains("Invite successes", Play.Log.ToString());
	}

	[Fact]
	public void J9_Store()
	{
		Play.Start();
		// This item has no catalog entry, and only two Store Item clones appear.
		Title.Store.Add(new StoreItem { ItemId = "not-in-catalog", VirtualCurrencyPrices = new Dictionary<string, uint> { ["GO"] = 5 } });
		Play.Do("click Login", "wait 0.1", "click Upgrade", "wait 0.1");
		Assert.Equal(Scenes.Store, Play.Scene);
		Assert.Equal(2, Play.Count("Store Item(Clone)"));
		string screen = Play.Screen();
		Assert.Contains("Item Name: Sugar Shield\nItem Description: Blocks one hit\n[Buy: Buy for 100 Gold]", screen);
		Assert.Contains("Item Name: Ring Charge\nItem Description: One more ring super power\n[Buy: Buy for 250 Gold]", screen);
	}

	[Fact]
	public void J12_FriendPanels()
	{
		Play.Start();
		Play.Do("click Login", "wait 0.1", "click New Game", "wait 1");
		// Friend Panel 1 stays hidden while Friend Panel 2 shows a friend with a picture and a
		// running animator.
		Assert.False(Play.Shown("Friend Panel 1"));
		FriendPanel panel = Play.Find<FriendPanel>("Friend Panel 2");
		Assert.True(panel.gameObject.activeInHierarchy);
		Assert.True(panel.GetComponent<Animator>().enabled);
		Assert.NotNull(panel.profilePic.sprite);
		Assert.Equal("4200", panel.highScore.text);
		// Each call moves to the next friend and wraps around: 4200, then 1800, then 4200 again.
		panel.UpdateDisplayedFriend();
		Assert.Equal("1800", panel.highScore.text);
		panel.UpdateDisplayedFriend();
		Assert.Equal("4200", panel.highScore.text);
	}
}
