/*
 * Scripted runs of the game, driven by command strings, check that scene components answer signals
 * and scene loads, and that the Play button pulses and the credits scroll by dragging. Tests that
 * do not run the game check that the WWW-Authenticate header parser, the SimpleXml reader and
 * pattern data read their input. Each game test declares its own Play with using, so it is
 * disposed when the test ends.
 */
using System.Linq;
using BestHTTP.Extensions;
using Common.Xml;
using Game;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>The generic components of the scene, the header parser, SimpleXml and the patterns.</summary>
	public class ComponentTests
	{
		[Fact]
		public void SignalAndTriggerComponentsActInTheRound()
		{
			using var play = new Play();
			int landed = 0;
			// landed counts every SEND_COIN_DATA dispatch during the round.
			GameSignals.SEND_COIN_DATA.AddListener(p => landed++);
			play.Run("tap Play", "tap Start");
			Assert.True(Find("Hint").activeSelf);
			Assert.Equal("Evening Sky", RenderSettings.skybox.name);
			// WaitFor gives false if no coin data is sent within its limit of 15.
			Assert.True(play.WaitFor(() => landed > 0, 15));
			Send(GameSignals.END_GAME);
			Assert.False(Find("Hint").activeSelf);
		}

		[Fact]
		public void ALoadKeepsTheBootObjectsAndTheCoinBoxRefreshesOneFrameLater()
		{
			using var play = new Play();
			GameObject sound = Find("SoundManager");
			int refreshes = 0, listeners = Listeners;
			play.Run("tap Store", "wait 0.1", "tap Upgrades Tab", "wait 0.1");
			// The listener is added only once the store is open, so only refreshes caused by going
			// back are counted.
			GameSignals.REFRESH_COIN_VIEW.AddListener(p => refreshes++);
			play.Run("tap Back To Game");
			Assert.Equal(0, refreshes);
			play.Run("wait 0.02");
			// The tap alone gives no refresh; two arrive after the next 0.02 of waiting.
			Assert.Equal(2, refreshes);
			// The same instance shows the SoundManager survived the load rather than being made
			// again.
			Assert.Same(sound, Find("SoundManager"));
			// The count rises only by the listener this test added.
			Assert.Equal(listeners + 1, Listeners);
		}

		[Fact]
		public void TheCostumePreviewShowsTheWornCostumeWithItsSelectButtonHidden()
		{
			// The worn costume and the City Hall purchase are stored before the game starts.
			using var play = new Play(prefs: new (string, object)[] { ("selectedCostume", "CITYHALL_COSTUME"), ("isCityHallPurchase", 1) });
			play.Run("tap Store", "wait 0.1");
			Assert.Equal("Default", Text("Costume Name"));
			Assert.Equal("Selected", Text("Costume Description"));
			Assert.False(Find("Select Preview").activeSelf);
		}

		[Fact]
		public void ThePlayButtonPulsatesAndADragScrollsTheCredits()
		{
			using var play = new Play();
			play.Run("wait 0.5");
			// After 0.5 of waiting, the scale lies strictly between its rest size and its peak.
			Assert.InRange(Find("Play").transform.localScale.x, 1.01f, 1.24f);
			play.Run("tap Settings", "tap Open Credits", "wait 0.1");
			// No log line may come from inside DragScroll, such as an exception trace.
			Assert.DoesNotContain(play.Log, line => line.Contains("(in DragScroll."));
			// A drag of 100 pixels up the screen, at a fixed x.
			play.Run("touch 320 300", "touch 320 400");
			float dragged = Get<tk2dUIScrollableArea>("Credit Content").Value;
			Assert.True(dragged > 0);
			play.Run("release", "wait 0.1");
			// The value keeps growing after release.
			Assert.True(Get<tk2dUIScrollableArea>("Credit Content").Value > dragged);
			play.Run("tap Close Credits", "tap Open Credits");
			Assert.Equal(0, Get<tk2dUIScrollableArea>("Credit Content").Value);
		}

		[Fact]
		public void TheAuthenticateHeaderParsesIntoSchemeAndParameters()
		{
			WWWAuthenticateHeaderParser parser = new WWWAuthenticateHeaderParser("Digest realm=\"a b\", nonce=x");
			// The scheme comes first, lower-cased with no value, and the quotes are stripped from
			// "a b".
			Assert.Equal(new[] { ("digest", (string)null), ("realm", "a b"), ("nonce", "x") }, parser.Values.Select(v => (v.Key, v.Value)));
		}

		[Fact]
		public void SimpleXmlGivesElementChildrenAndAttributes()
		{
			// The comment is skipped, so a has exactly two children.
			SimpleXmlNode root = new SimpleXmlReader().Read("<a><!-- note --><b x='1' y='2.5'/><b/></a>").FindFirstNodeInChildren("a");
			Assert.Equal(2, root.Children.Count);
			Assert.Equal(1, root.Children[0].GetAttributeAsInt("x"));
			Assert.Equal(2.5f, root.Children[0].GetAttributeAsFloat("y"));
			Assert.Equal("", root.Children[1].GetAttribute("x"));
			Assert.Null(root.FindFirstNodeInChildren("c"));
		}

		/// <summary>
		/// Builds a two-guava pattern with the given low, mid and high spawn marks.
		/// </summary>
		static PatternData Pattern(int low, int mid, int high)
		{
			return new PatternData(new SimpleXmlReader().Read(
				"<Pattern><Info name='P' lowSpawnRate='" + low + "' midSpawnRate='" + mid + "' highSpawnRate='" + high + "' limit='-1'/>" +
				"<Guava type='fresh' speed='3' swerve='0' fade='1' feint='0' spawnDelay='0.5'/>" +
				"<Guava type='rotten' speed='2' swerve='1' fade='0' feint='8' spawnDelay='0.7'/></Pattern>").FindFirstNodeInChildren("Pattern"));
		}

		[Fact]
		public void APatternReadsItsGuavas()
		{
			PatternData pattern = Pattern(0, 20, 40);
			Assert.Equal(("P", 2), (pattern.GetName(), pattern.NumberOfGuavaInPattern()));
			GuavaData first = pattern.GetPattern(0), second = pattern.GetPattern(1);
			// fade='1' gives isFading and feint='0' gives no feint.
			Assert.Equal((GuavaData.GuavaType.NORMAL, 3f, true, false), (first.guavaType, first.fallSpeed, first.isFading, first.isFeinting));
			// swerve='1' gives isSwerving, and feint='8' both sets isFeinting and gives the feint
			// speed.
			Assert.Equal((GuavaData.GuavaType.ROTTEN, true, true, 8f, 0.7f), (second.guavaType, second.isSwerving, second.isFeinting, second.feintSpeed, second.delay));
		}

		/// <summary>
		/// The highest mark the score reaches wins, and -1 turns a mark off. For example, with
		/// marks 0, 40 and 20, a score of 25 reaches high's 20 and gives "high". With marks 20, 40
		/// and 80, a score of 10 reaches none and gives "false".
		/// </summary>
		[Theory]
		[InlineData(0, 20, 40, 25, "mid")]
		[InlineData(0, 40, 20, 25, "high")]
		[InlineData(0, -1, -1, 100, "low")]
		[InlineData(20, 40, 80, 10, "false")]
		[InlineData(-1, -1, -1, 100, "false")]
		public void APatternsRateIsThatOfTheMarkReached(int low, int mid, int high, int score, string rate)
		{
			Assert.Equal(rate, Pattern(low, mid, high).GetSpawningRate(score));
		}
	}
}
