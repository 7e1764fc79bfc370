/*
 * Drives the game through Play sessions to check its online features: the video offer on the third
 * results screen, the daily ad counter, saving to and loading from the local server, achievements,
 * the Facebook leaderboard, score sharing and the Play Games test screen. Tests sign in by setting
 * environment variables, which Play's teardown clears. Ask reads the server's stored data
 * directly. Online sessions use the server that Play.Server starts; the others get an address
 * where nothing listens, so their requests fail at once.
 */
using System;
using System.Net.Http;
using Game;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>Ads, cloud save, achievements, the leaderboard, sharing and the Play Games screen.</summary>
	public class OnlineTests
	{
		/// <summary>
		/// Posts the JSON body to a route under Play.Server and blocks on both the response and its
		/// body, returning the raw text; reading Play.Server first starts the server if no earlier
		/// test has.
		/// </summary>
		static string Ask(string path, string json)
		{
			using HttpClient client = new HttpClient();
			return client.PostAsync(Play.Server + path, new StringContent(json)).Result.Content.ReadAsStringAsync().Result;
		}

		static void SignIn(string playId)
		{
			// Play's teardown sets this variable back to null, so a sign-in lasts only for the
			// current session; the second session in the save test signs in again for that reason.
			Environment.SetEnvironmentVariable("GUAVA_PLAY_ID", playId);
		}

		[Fact]
		public void TheThirdResultsOfferAVideoWhoseClaimPaysFifty()
		{
			// Ten stored coins plus the fifty paid by the claim give the 60 checked at the end.
			using var play = new Play(prefs: ("STORED_COINS", 10));
			play.Run("tap Play");
			for (int round = 1; round <= 3; round++)
			{
				play.Run("tap Start");
				Send(GameSignals.END_GAME);
				// Results open two seconds after a round ends, so 2.1 seconds is just enough for
				// them to appear.
				play.Run("wait 2.1");
				// The offer panel must stay hidden on the first two results screens and show only
				// on the third.
				Assert.Equal(round == 3, Find("Free Coins").activeSelf);
				if (round < 3)
				{
					play.Run("tap Retry");
				}
			}
			play.Run("tap Watch Video");
			Assert.True(Find("Claim Window").activeSelf);
			play.Run("tap Claim");
			Assert.Equal(60, PlayerPrefs.GetInt("STORED_COINS"));
			// One watched video leaves 14, one below the 15 that the daily reset sets in the next
			// test.
			Assert.Equal(14, PlayerPrefs.GetInt("adleftperday"));
			Assert.False(Find("Claim Window").activeSelf);
		}

		/// <summary>
		/// A reset stamp far in the past counts as an earlier day, so the counter goes back to 15;
		/// one far in the future does not, so the stored 3 stays.
		/// </summary>
		[Theory]
		[InlineData("2000-01-01 10:00:00 AM", 15)]
		[InlineData("2999-01-01 10:00:00 AM", 3)]
		public void TheDailyAdCounterResetsWhenTheServerDateIsANewDay(string lastReset, int adsLeft)
		{
			using var play = new Play(online: true, prefs: new (string, object)[] { ("adleftperday", 3), ("AdCounterReset", lastReset) });
			play.Run("wait 0.1");
			Assert.Equal(adsLeft, PlayerPrefs.GetInt("adleftperday"));
		}

		[Fact]
		public void ARoundEndSavesToTheServerAndSigningInLoadsItBackBehindTheBlocker()
		{
			const string gmail = "saver@example.com";
			// This session only builds the state to save; the round's end is what sends it to the
			// server.
			using (var play = new Play(online: true, prefs: new (string, object)[] { ("STORED_COINS", 120), ("Bantay_Level", 2), ("Palayok_Level", 1), ("isGMAPurchase", 1) }))
			{
				SignIn(gmail);
				play.Run("tap Achievements", "wait 1", "tap Play", "tap Start");
				Send(GameSignals.END_GAME);
				play.Run("wait 2.2");
			}
			// Queries the server's record for the account from outside the game, showing that the
			// save reached it.
			Assert.Contains("Coin:120", Ask("players/googledata", "{\"gmail\":\"" + gmail + "\",\"action\":\"get\"}"));

			// The second session sets no prefs of its own, so the coins and levels checked below
			// must come from the server.
			using (var play = new Play(online: true))
			{
				SignIn(gmail);
				// Bantay stays hidden until the loaded level arrives.
				Assert.False(Find("Bantay").activeSelf);
				play.Run("tap Achievements", "wait 2");
				Assert.Equal(120, PlayerPrefs.GetInt("STORED_COINS"));
				Assert.Equal(2, PlayerPrefs.GetInt("Bantay_Level"));
				Assert.Equal(1, PlayerPrefs.GetInt("isGMAPurchase"));
				Assert.True(Find("Bantay").activeSelf);
				Assert.True(Find("Bird").activeSelf);
				Assert.DoesNotContain(play.Log, line => line.Contains("Palayok"));
				// The blocker still shows its syncing text here and hides only after three more
				// seconds.
				Assert.StartsWith("Syncing Data", Text("Blocker Text"));
				play.Run("wait 3");
				Assert.False(Find("Blocker").activeSelf);
			}
		}

		[Fact]
		public void WithNothingSavedTheBlockerEndsOnAConnectionError()
		{
			using var play = new Play(online: true);
			SignIn("nobody@example.com");
			// No save exists for this account, so the load runs its full course; 41 seconds lets
			// it end on the error, and the blocker closes two seconds later.
			play.Run("tap Achievements", "wait 41");
			Assert.StartsWith("Connection Error!", Text("Blocker Text"));
			play.Run("wait 2");
			Assert.False(Find("Blocker").activeSelf);
		}

		[Fact]
		public void AchievementsAreReportedWhenSignedInAndShown()
		{
			// With 19 eaten, one more reaches 20, which must report the 20-eaten achievement.
			using var play = new Play(prefs: ("guavaEater_prefname", 19));
			SignIn("eater@example.com");
			play.Run("tap Achievements", "wait 1");
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 1));
			play.Run("tap Achievements", "wait 1");
			Assert.Contains("Achievements: ACHIEVEMENT_ID_EATEN_20", play.Log);
		}

		[Fact]
		public void TheLeaderboardLogsInShowsTheServerRowsAndTakesANewTopScore()
		{
			using var play = new Play(online: true);
			// Play's teardown clears the Facebook id and name again.
			Environment.SetEnvironmentVariable("GUAVA_FB_ID", "fb-17");
			Environment.SetEnvironmentVariable("GUAVA_FB_NAME", "Juan Tamad");
			play.Run("tap Play", "tap Start");
			Send(GameSignals.END_GAME);
			play.Run("wait 2.1", "tap Leaderboard", "tap Log In With Facebook", "wait 0.1");
			Assert.Equal("fb-17", FacebookManager.Instance.FB_ID);
			// After a successful login the Facebook button's tap item is disabled.
			Assert.False(Get<tk2dUIItem>("Facebook").enabled);
			play.Run("tap Close Leaderboard", "tap Retry", "tap Start");
			// Seven points make a new top score, which then shows in the player's rank row under
			// the Facebook name.
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 7));
			Send(GameSignals.END_GAME);
			play.Run("wait 2.2", "tap Leaderboard", "wait 0.1");
			Assert.True(Find("Your Rank").activeSelf);
			Assert.Equal("Juan Tamad", Text("Name"));
			Assert.Equal("7", Text("Rank Score"));
		}

		[Fact]
		public void ALogInWithoutAFacebookUserShowsAConnectionError()
		{
			using var play = new Play(online: true);
			// No Facebook variables are set, so the login below has no user to find.
			play.Run("tap Facebook", "tap OK");
			Send(GameSignals.SHOW_RESULTS, ("data", true), ("score", 1));
			play.Run("tap Leaderboard");
			Assert.True(Tappable("Log In With Facebook"));
			play.Run("tap Log In With Facebook");
			Assert.Equal("Connection Error!", Text("Info Message"));
			// The id keeps its "0" value after the failed login.
			Assert.Equal("0", FacebookManager.Instance.FB_ID);
		}

		[Fact]
		public void SharingTheScoreNeedsTheNetworkAndGreysTheShareButton()
		{
			using var play = new Play();
			Send(GameSignals.SHOW_RESULTS, ("data", true), ("score", 12));
			// With the network off, Share only opens the No Connection panel; back closes it.
			play.Run("net off", "tap Share");
			Assert.True(Find("No Connection").activeSelf);
			play.Run("back", "net on");
			Assert.False(Find("No Connection").activeSelf);
			play.Run("tap Share");
			Assert.Contains("[facebook] shared: I caught 12 guavas!", play.Log);
			// After one share the button cannot be tapped again and its sprite is greyed to 105 of
			// 255 on each channel.
			Assert.False(Tappable("Share"));
			Assert.Equal(new Color(0.4117647f, 0.4117647f, 0.4117647f).ToString(), Get<tk2dSprite>("Share").color.ToString());
		}

		[Fact]
		public void ThePlayGamesTestScreenSignsInReportsAndShows()
		{
			using var play = new Play(Player.Scene.GPSTest);
			play.Run("tap Authenticate");
			// The first Authenticate runs before any id is set and must log the failing line;
			// after SignIn the same line must log True.
			Assert.Contains("[error] False<><<<<<<<<<<<<<<<<", play.Log);
			SignIn("tester");
			play.Run("tap Authenticate", "tap NoviceEater", "tap Show Achievements");
			Assert.Contains("[error] True<><<<<<<<<<<<<<<<<", play.Log);
			Assert.Contains("Achievements: YOUR_ACHIEVEMENT_ID_NOVICE_EATER", play.Log);
			// Signing in on this screen leaves the Play Games platform as Social.Active.
			Assert.IsType<GooglePlayGames.PlayGamesPlatform>(Social.Active);
		}
	}
}
