/*
 * Checks the store through Play sessions: buying and selecting costumes, buying upgrade levels,
 * choosing backgrounds, what the results screen shows and unlocks by score, and how UpgradeData
 * reads levels from XML. Coins and purchases are read back from PlayerPrefs and from the confirm
 * and info texts. The chosen looks are read from the name of the cloned art under each object.
 */
using Common.Xml;
using Game;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>The store, the chosen looks, and the results that point to it.</summary>
	public class StoreTests
	{
		/// <summary>The placeholder art loaded under the object.</summary>
		static string Art(string name)
		{
			// Returns the name of the first child ending in "(Clone)", or null when the object has
			// no such child.
			Transform parent = Find(name).transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				if (parent.GetChild(i).name.EndsWith("(Clone)"))
				{
					return parent.GetChild(i).name;
				}
			}
			return null;
		}

		static bool Lit(string bar)
		{
			// Compares printed colors, so a bar counts as lit only when its color prints exactly
			// like white.
			return Get<tk2dSprite>(bar).color.ToString() == Color.white.ToString();
		}

		[Fact]
		public void ACostumeIsBoughtAfterAConfirmationWithACoinCheckAndSelected()
		{
			using var play = new Play(prefs: ("STORED_COINS", 700));
			play.Run("tap Store", "tap Buy City Hall");
			Assert.Equal("Unlock Juan's City Hall Costume for 100 Coins?", Text("Store Confirm Text"));
			play.Run("tap Buy");
			// The 100-coin costume takes the 700 stored coins to 600.
			Assert.Equal(600, PlayerPrefs.GetInt("STORED_COINS"));
			Assert.Equal("CITYHALL_COSTUME", PlayerPrefs.GetString("selectedCostume"));
			Assert.True(Find("City Hall In Use").activeSelf);
			Assert.False(Find("Default In Use").activeSelf);
			int selects = 0;
			// Selecting a costume must dispatch SELECT_UPGRADE exactly once.
			GameSignals.SELECT_UPGRADE.AddListener(p => selects++);
			play.Run("tap Select Default");
			Assert.Equal(1, selects);
			Assert.Equal("DEFAULT_COSTUME", PlayerPrefs.GetString("selectedCostume"));
			Assert.True(Find("Select City Hall").activeSelf);
			// With 600 coins the Sentai purchase fails the coin check, so nothing is spent or
			// unlocked.
			play.Run("tap Buy Sentai", "tap Buy");
			Assert.Equal("Not Enough Gold!", Text("Info Message"));
			Assert.Equal(600, PlayerPrefs.GetInt("STORED_COINS"));
			Assert.Equal(0, PlayerPrefs.GetInt("isSentaiPurchase"));
			play.Run("tap OK", "tap Back To Game");
			Assert.False(Find("Store View").activeSelf);
			Assert.True(Find("Title").activeSelf);
		}

		[Fact]
		public void UpgradesAreBoughtALevelAtATimeUpToTheMaximumAndTheirBarsLightUp()
		{
			// Bantay starts at level 4 with 1000 coins: the fifth level costs 550, leaving 450,
			// and reaching the maximum sets upgradeMaxed.
			using var play = new Play(prefs: new (string, object)[] { ("STORED_COINS", 1000), ("Bantay_Level", 4) });
			play.Run("tap Store", "tap Upgrades Tab");
			Assert.True(Find("Upgrade View").activeSelf);
			Assert.False(Find("Costume View").activeSelf);
			Assert.True(Lit("Bantay Bar 4"));
			Assert.False(Lit("Bantay Bar 5"));
			play.Run("tap Upgrade Bantay");
			Assert.Equal("Upgrade Bantay for 550 Coins?", Text("Store Confirm Text"));
			play.Run("tap Buy");
			Assert.Equal(5, PlayerPrefs.GetInt("Bantay_Level"));
			Assert.Equal(450, PlayerPrefs.GetInt("STORED_COINS"));
			Assert.Equal(1, PlayerPrefs.GetInt("upgradeMaxed"));
			Assert.True(Lit("Bantay Bar 5"));
			// At the maximum level the upgrade tap opens no confirm dialog.
			play.Run("tap Upgrade Bantay");
			Assert.False(Find("Store Confirm").activeSelf);
		}

		[Fact]
		public void TheChosenCostumeAndBackgroundShowOnTheNextLoad()
		{
			using var play = new Play(prefs: new (string, object)[] { ("chbg_lock", 1), ("isValentinesPurchase", 1), ("Bantay_Level", 1), ("Flower_Level", 1), ("Palayok_Level", 1) });
			play.Run("tap Store", "wait 0.1", "tap Select Valentines", "tap Backgrounds Tab", "wait 0.1");
			// The locked backdrop's buy button cannot be tapped.
			Assert.False(Tappable("Buy GMA Backdrop"));
			play.Run("tap Select City Hall Backdrop", "tap Back To Game", "wait 0.1");
			// The chosen backdrop also switches the helpers' art to their CityHall clones.
			Assert.Equal("Valentines(Clone)", Art("Juan"));
			Assert.Equal("City Hall(Clone)", Art("Background"));
			Assert.Equal("CityHall(Clone)", Art("Bantay"));
			Assert.Equal("CityHall(Clone)", Art("Sunflower"));
			Assert.Equal("CityHall(Clone)", Art("Bird"));
			play.Run("tap Store", "wait 0.1");
			Assert.True(Find("Valentines In Use").activeSelf);
			Assert.False(Find("Select Valentines").activeSelf);
		}

		[Fact]
		public void BuyingIronStomachLeavesTheWornCostumeSelected()
		{
			using var play = new Play(prefs: new (string, object)[] { ("STORED_COINS", 100), ("selectedCostume", "CITYHALL_COSTUME"), ("isCityHallPurchase", 1), ("isGMAPurchase", 1) });
			play.Run("tap Store", "tap Powerups Tab", "tap Buy Iron Stomach", "tap Buy");
			Assert.Equal(1, PlayerPrefs.GetInt("sg_active"));
			play.Run("tap Costumes Tab", "tap Select GMA");
			Assert.False(Find("City Hall In Use").activeSelf);
			Assert.True(Find("GMA In Use").activeSelf);
		}

		[Theory]
		[InlineData(0, 20, "chbg_lock")]
		[InlineData(1, 40, "gmabg_lock")]
		[InlineData(0, 19, null)]
		public void AScoreAtTheMarkUnlocksTheNextBackgroundAndTheResultsPointToIt(int cityHall, int score, string unlocked)
		{
			using var play = new Play(prefs: ("chbg_lock", cityHall));
			Send(GameSignals.SHOW_RESULTS, ("data", true), ("score", score));
			// Subtracts 1 only when chbg_lock is the one expected to unlock, so the stored value
			// must equal the starting one.
			Assert.Equal(cityHall, PlayerPrefs.GetInt("chbg_lock") - (unlocked == "chbg_lock" ? 1 : 0));
			Assert.Equal(unlocked == "gmabg_lock" ? 1 : 0, PlayerPrefs.GetInt("gmabg_lock"));
			if (unlocked != null)
			{
				play.Run("tap Go To Store", "wait 0.1");
				// Go To Store from the results opens on the background view.
				Assert.True(Find("Background View").activeSelf);
				play.Run("tap Play From Store", "wait 0.1");
				Assert.True(Find("Setup").activeSelf);
			}
		}

		[Fact]
		public void BackFromTheStoreTheResultsJudgeTheStoredScore()
		{
			using var play = new Play();
			Send(GameSignals.SHOW_RESULTS, ("data", true), ("score", 157));
			play.Run("tap Go To Store", "wait 0.1", "tap Back To Game", "wait 0.1");
			// On returning from the store the results show the stored 157 and the top verdict.
			Assert.Equal("157", Text("Score Result"));
			Assert.Equal("MARIE LOVES\nYOU!", Text("Verdict"));
		}

		[Theory]
		[InlineData(79, "MARIE HARDLY\nNOTICES YOU!")]
		[InlineData(80, "MARIE IS\nIMPRESSED!")]
		[InlineData(140, "MARIE LOVES\nYOU!")]
		public void MariesVerdictGoesByTheScore(int score, string verdict)
		{
			using var play = new Play(prefs: ("topScore", 100));
			Send(GameSignals.SHOW_RESULTS, ("data", true), ("score", score));
			Assert.Equal(verdict, Text("Verdict"));
			Assert.Equal(System.Math.Max(score, 100), PlayerPrefs.GetInt("topScore"));
			Assert.Equal(System.Math.Max(score, 100).ToString(), Text("Top Score"));
		}

		[Fact]
		public void UpgradeDataGivesTheNextLevelsPriceAndTextTheCurrentValueAndMax()
		{
			// One upgrade with two levels: at level 0 price and text are level 1's and the value
			// is 20; at level 1 they move to level 2 but the value stays 20; at level 2 the price
			// reads MAX and the value is 15.
			SimpleXmlNode node = new SimpleXmlReader().Read(
				"<Upgrades><Upgrade name='Bird' maxlevel='2' level1value='20' level1price='10' description1='one' level2value='15' level2price='30' description2='two'/></Upgrades>")
				.FindFirstNodeInChildren("Upgrades").Children[0];
			UpgradeData data = new UpgradeData(node);
			Assert.Equal(("10", "one", 20f), (data.GetPriceForLevel(), data.GetDescription(), data.GetValueForLevel()));
			data.UpgradeCurrentLevel = 1;
			Assert.Equal(("30", "two", 20f), (data.GetPriceForLevel(), data.GetDescription(), data.GetValueForLevel()));
			data.UpgradeCurrentLevel = 2;
			Assert.Equal(("MAX", "two", 15f), (data.GetPriceForLevel(), data.GetDescription(), data.GetValueForLevel()));
		}
	}
}
