/*
 * Checks a single round through Play sessions: starting it, the guava types and what each does,
 * opening and closing the mouth by touch, hunger and game over, coins, the helpers enabled through
 * prefs, power-ups and pausing. Drop places a guava by hand and Falling and FallingCoin search
 * Engine.Objects, so a test need not wait for the game's own patterns. Each session starts from
 * the prefs it is given, and timing comes from wait commands or from WaitFor, which steps one
 * frame at a time until its condition holds or the limit runs out.
 */
using System.Linq;
using Game;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>A round: start, guavas, the mouth, hunger, coins, helpers, power-ups, pause.</summary>
	public class RoundTests
	{
		static void StartRound(Play play)
		{
			// Title to Setup to a running round, the order every round test goes through.
			play.Run("tap Play", "tap Start");
		}

		/// <summary>Puts a guava of that type above Juan's mouth; the patterns start later.</summary>
		static Guava Drop(GuavaData.GuavaType type, float y = 0)
		{
			// Reuses the first inactive pooled guava; First throws if every pooled guava is
			// already in use.
			GameObject guava = Engine.Objects.First(o => o.GetComponent<Guava>() && !o.activeSelf);
			guava.SetActive(true);
			// The fixed x lines the guava up with the mouth; callers pass a higher y, such as 4,
			// to keep it falling longer.
			guava.transform.position = new Vector3(-0.25f, y, 0);
			guava.GetComponent<Guava>().Set(new GuavaData { guavaType = type, fallSpeed = 3 });
			return guava.GetComponent<Guava>();
		}

		static int Falling(string clip)
		{
			// Counts active guavas whose animator plays the named clip, so the clip name stands
			// for the guava type.
			return Engine.Objects.Count(o => o.activeInHierarchy && o.GetComponent<Guava>() && o.GetComponent<tk2dSpriteAnimator>().CurrentClip.name == clip);
		}

		static GameObject FallingCoin()
		{
			// Only coins below y 4 count, so a coin held higher up is skipped.
			return Engine.Objects.FirstOrDefault(o => o.GetComponent<Coin>() && o.activeInHierarchy && o.transform.position.y < 4);
		}

		[Fact]
		public void TitleLeadsToSetupAndStartBeginsTheRound()
		{
			using var play = new Play();
			play.Run("tap Play");
			Assert.True(Find("Setup").activeSelf);
			Assert.False(Find("Title").activeSelf);
			play.Run("tap Start");
			Assert.Equal(GameController.GameState.PLAYING, State);
			Assert.False(Find("Setup").activeSelf);
			Assert.True(Find("HUD").activeSelf);
			Assert.True(TamadController.Instance.IsMouthOpen());
			Assert.True(play.WaitFor(() => Falling("NORMAL") > 0, 3));
		}

		[Fact]
		public void PatternGuavasFallAndTheOpenMouthEatsThem()
		{
			using var play = new Play();
			StartRound(play);
			// After twenty seconds of pattern guavas the score must equal the number of eat
			// sounds, and at least one rotten guava must have been eaten as well.
			play.Run("wait 20");
			int eaten = Sounds.Count(s => s == "eat");
			Assert.True(eaten > 5);
			Assert.Equal(eaten.ToString(), Text("Score"));
			Assert.Contains("eatrotten", Sounds);
		}

		[Theory]
		[InlineData(0, 10)]
		[InlineData(1, 3)]
		public void RottenGuavaShakesJuanAndCostsHungerLessWithIronStomach(int ironStomach, int cost)
		{
			using var play = new Play(prefs: ("sg_active", ironStomach));
			StartRound(play);
			Drop(GuavaData.GuavaType.ROTTEN);
			play.Run("wait 0.5");
			Assert.Contains("eatrotten", Sounds);
			Assert.Equal("0", Text("Score"));
			// An iTween component on the character shows that the shake started.
			Assert.NotEmpty(Find("Juan").GetComponents<iTween>());
			Assert.InRange(Hunger, (54f - cost) / 55, (55f - cost) / 55);
		}

		[Fact]
		public void BlackGuavaBringsARottenWave()
		{
			using var play = new Play();
			StartRound(play);
			Drop(GuavaData.GuavaType.BLACK);
			play.Run("wait 1.2");
			Assert.Contains("eatblack", Sounds);
			// The black guava's wave must have at least three rotten guavas falling.
			Assert.True(Falling("ROTTEN") >= 3);
		}

		[Fact]
		public void GoldenGuavaSweepsRottenOnesBringsAFreshWaveAndIsCounted()
		{
			using var play = new Play();
			StartRound(play);
			// The rotten guava starts at y 4, so it is still falling when the golden one is eaten;
			// an iTween on it shows it being swept away.
			Guava rotten = Drop(GuavaData.GuavaType.ROTTEN, 4);
			Drop(GuavaData.GuavaType.GOLDEN);
			play.Run("wait 1");
			Assert.Contains("eatgolden", Sounds);
			Assert.Equal(1, PlayerPrefs.GetInt("goldguavaEater_prefname"));
			Assert.NotEmpty(rotten.gameObject.GetComponents<iTween>());
			Assert.True(Falling("NORMAL") >= 2);
		}

		[Fact]
		public void GuavaStormTurnsGuavasFresh()
		{
			using var play = new Play(prefs: ("ggs_active", 1));
			StartRound(play);
			for (int i = 0; i < 10; i++)
			{
				Drop(GuavaData.GuavaType.ROTTEN, 4);
			}
			// Storm turns some, but not all, of the ten rotten guavas fresh, so the count lies
			// between 1 and 9.
			Assert.InRange(Falling("NORMAL"), 1, 9);
		}

		[Fact]
		public void TouchingTheLowerHalfClosesTheMouthAndASwipeTakesACoin()
		{
			using var play = new Play();
			StartRound(play);
			// A touch at (320, 200) is in the lower half and closes the mouth; releasing it and
			// touching at (320, 800) leaves the mouth open.
			play.Run("touch 320 200");
			Assert.False(TamadController.Instance.IsMouthOpen());
			play.Run("release", "touch 320 800");
			Assert.True(TamadController.Instance.IsMouthOpen());
			play.Run("release");
			Assert.True(play.WaitFor(() => FallingCoin() != null, 10));
			// The coin's world position is turned into screen coordinates so that the swipe lands
			// on it.
			Vector2 at = Get<Camera>("Main Camera").WorldToScreenPoint(FallingCoin().transform.position);
			play.Run("touch " + at.x + " " + at.y, "release");
			Assert.Equal("51", Text("Coins"));
		}

		[Fact]
		public void HungerEndsTheRoundAndTheResultsComeTwoSecondsLater()
		{
			using var play = new Play(prefs: ("STORED_COINS", 30));
			StartRound(play);
			// Holding the mouth closed lets hunger run down and end the round.
			play.Run("touch 320 200");
			Assert.True(play.WaitFor(() => FallingCoin() != null, 10));
			play.Run("tap " + FallingCoin().name);
			Assert.True(play.WaitFor(() => State == GameController.GameState.GAMEOVER, 60));
			// Results stay hidden at 1.9 seconds and show by 2.1, the two-second delay.
			play.Run("wait 1.9");
			Assert.False(Find("Results").activeSelf);
			play.Run("wait 0.2");
			Assert.True(Find("Results").activeSelf);
			// On a first round the score is also the top score.
			Assert.Equal(Text("Score Result"), Text("Top Score"));
			Assert.Equal("MARIE HARDLY\nNOTICES YOU!", Text("Verdict"));
			// One tapped coin takes the 30 stored coins to 31.
			Assert.Equal(31, PlayerPrefs.GetInt("STORED_COINS"));
		}

		[Fact]
		public void HungerIsCappedAtItsMaximumAndTheRoundEndsAtTenPercent()
		{
			using var play = new Play();
			StartRound(play);
			// Adding 2 would overflow the bar, so hunger is capped at its maximum of 1.
			Send(GameSignals.INCREASE_HUNGER, ("data", 2f));
			play.Run("wait 0.05");
			Assert.InRange(Hunger, 0.99f, 1f);
			// From a full bar four shakes keep the round going and the fifth ends it.
			for (int i = 0; i < 4; i++)
			{
				Send(GameSignals.SHAKE_JUAN);
			}
			play.Run("wait 0.05");
			Assert.Equal(GameController.GameState.PLAYING, State);
			Send(GameSignals.SHAKE_JUAN);
			play.Run("wait 0.05");
			Assert.Equal(GameController.GameState.GAMEOVER, State);
		}

		[Fact]
		public void TheBirdsAbilityDoublesPointsAndEachTenPointsIsAMark()
		{
			using var play = new Play(prefs: ("Palayok_Level", 1));
			int marks = 0;
			// The listener counts ON_MARK_REACH dispatches; Play's teardown clears it when the
			// session ends.
			GameSignals.ON_MARK_REACH.AddListener(p => marks++);
			StartRound(play);
			Assert.True(play.WaitFor(() => Tappable("Bird"), 5));
			int score = int.Parse(Text("Score"));
			// Pausing and resuming right after using the bird checks that its ability survives a
			// pause.
			play.Run("tap Bird", "tap Pause", "tap Resume");
			Assert.False(Tappable("Bird"));
			// With the ability on, 5 points score 10 and cross one ten-point mark; after 5.1
			// seconds it has worn off and 5 points score 5.
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 5));
			Assert.Equal(score + 10, int.Parse(Text("Score")));
			Assert.Equal(1, marks);
			play.Run("wait 5.1");
			score = int.Parse(Text("Score"));
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 5));
			Assert.Equal(score + 5, int.Parse(Text("Score")));
		}

		[Fact]
		public void TheRoundsEndTurnsTheLandedBirdsTapBoxOff()
		{
			using var play = new Play(prefs: ("Palayok_Level", 1));
			StartRound(play);
			Assert.True(play.WaitFor(() => Tappable("Bird"), 5));
			Send(GameSignals.END_GAME);
			// The landed bird's collider is off straight after the round ends, with no wait in
			// between.
			Assert.False(Get<BoxCollider>("Bird").enabled);
		}

		[Fact]
		public void GuappleRefillsHungerAndComesBackAfterItsUpgradedCooldown()
		{
			using var play = new Play(prefs: ("Gwapple_Level", 5));
			StartRound(play);
			// One shake first leaves room in the bar for the guapple to refill.
			Send(GameSignals.SHAKE_JUAN);
			play.Run("wait 0.05");
			float before = Hunger;
			play.Run("tap Guapple", "wait 0.05");
			// At level 5 the guapple refills between 13 and 16 percent of the bar.
			Assert.InRange(Hunger - before, 0.13f, 0.16f);
			// At level 5 the guapple is still cooling down after 13 seconds and ready again by
			// 14.5.
			play.Run("wait 13");
			Assert.False(Tappable("Guapple"));
			play.Run("wait 1.5");
			Assert.True(Tappable("Guapple"));
		}

		[Fact]
		public void CoinsAreTappedAndTheAdBirdPaysFive()
		{
			using var play = new Play();
			StartRound(play);
			Assert.True(play.WaitFor(() => FallingCoin() != null, 10));
			play.Run("tap " + FallingCoin().name);
			Assert.True(play.WaitFor(() => Tappable("Ad Bird"), 15));
			// The tapped coin shows 51 and the ad bird adds five, giving 56.
			play.Run("tap Ad Bird");
			Assert.Equal("56", Text("Coins"));
		}

		[Fact]
		public void BantayFetchesFallingCoins()
		{
			using var play = new Play(prefs: ("Bantay_Level", 1));
			StartRound(play);
			Assert.True(play.WaitFor(() => Sounds.Contains("getcoin"), 30));
			Assert.Equal("51", Text("Coins"));
			// After leaving mid-round and starting again, Bantay's child animator must not be left
			// paused.
			play.Run("tap Pause", "tap Leave", "tap Play", "tap Start");
			Assert.False(Find("Bantay").transform.GetChild(0).GetComponent<tk2dSpriteAnimator>().Paused);
		}

		[Fact]
		public void TheSunflowerSpewsCoinsAtAMark()
		{
			using var play = new Play(prefs: ("Flower_Level", 5));
			StartRound(play);
			// Ten points reach a mark, which at Flower_Level 5 makes the sunflower spew coins.
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 10));
			play.Run("wait 0.1");
			Assert.Contains("flowerspew", Sounds);
			Assert.Contains(Engine.Objects, o => o.GetComponent<FlowerCoin>() && o.activeInHierarchy);
			// The three tapped flower coins add three to the counter, giving 53.
			play.Run("wait 1.4", "tap Flower Coins 1", "tap Flower Coins 2", "tap Flower Coins 3", "wait 0.5");
			Assert.Equal("53", Text("Coins"));
			Send(GameSignals.GUAVA_EATEN_SCORE, ("data", 10));
			play.Run("wait 3");
			// A second mark soon after must put no line with this text in the log.
			Assert.DoesNotContain(play.Log, line => line.Contains("(in Plawer"));
		}

		[Fact]
		public void APowerUpCostsFiftyCoinsShowsInTheHudAndIsCountedAtTheEnd()
		{
			using var play = new Play(prefs: ("STORED_COINS", 50));
			// Iron Stomach takes all fifty coins, so Super Guava then fails the coin check and
			// stays inactive.
			play.Run("tap Play", "tap Iron Stomach", "tap Yes");
			Assert.Equal(1, PlayerPrefs.GetInt("sg_active"));
			Assert.Equal(0, PlayerPrefs.GetInt("STORED_COINS"));
			Assert.True(Find("Iron Stomach Bought").activeSelf);
			play.Run("tap Super Guava", "tap Yes");
			Assert.Equal("Not Enough Gold!", Text("Info Message"));
			Assert.Equal(0, PlayerPrefs.GetInt("is_active"));
			play.Run("tap OK", "tap No", "tap Start");
			Assert.True(Find("Iron Stomach Icon").activeSelf);
			Assert.False(Find("Super Guava Icon").activeSelf);
			play.Run("touch 320 200");
			Assert.True(play.WaitFor(() => State == GameController.GameState.GAMEOVER, 60));
			// At game over the used power-up is switched off and counted in powerupused.
			Assert.Equal(0, PlayerPrefs.GetInt("sg_active"));
			Assert.Equal(1, PlayerPrefs.GetInt("powerupused"));
		}

		[Fact]
		public void PauseByButtonFocusAndPhoneThenRestartAndLeave()
		{
			using var play = new Play();
			StartRound(play);
			play.Run("tap Pause");
			Assert.Equal(GameController.GameState.PAUSE, State);
			Assert.True(Find("Pause Menu").activeSelf);
			// The banner ad shows only while the game is paused.
			Assert.True(BannerView.Visible);
			play.Run("tap Resume");
			Assert.Equal(GameController.GameState.PLAYING, State);
			Assert.False(BannerView.Visible);
			play.Run("focus off", "focus on");
			Assert.Equal(GameController.GameState.PAUSE, State);
			// Back resumes a paused round.
			play.Run("back");
			Assert.Equal(GameController.GameState.PLAYING, State);
			// The 1.5-second wait lets the phone ring pause the round.
			play.Run("phone ring", "wait 1.5");
			Assert.Equal(GameController.GameState.PAUSE, State);
			play.Run("phone idle", "tap Restart");
			Assert.True(Find("Setup").activeSelf);
			// Leaving from the pause menu returns to Title and leaves the state at GAMEOVER.
			play.Run("tap Start", "tap Pause", "tap Leave");
			Assert.True(Find("Title").activeSelf);
			Assert.Equal(GameController.GameState.GAMEOVER, State);
		}
	}
}
