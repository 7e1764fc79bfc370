/*
 * Taps through settings, credits, the tutorial, the sound switches and the Android back key, then
 * checks the shown panels, stored preferences, the banner and the game state after each step.
 */
using System.Linq;
using Game;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
	/// <summary>Settings, credits, help, sounds, pop-ups and the back key.</summary>
	public class MenuTests
	{
		[Fact]
		public void SettingsSwitchMusicAndSoundEachTapAndOpenTheCredits()
		{
			using var play = new Play();
			play.Run("tap Settings");
			Assert.True(Find("Settings View").activeSelf);
			Assert.False(Find("Title").activeSelf);
			// The banner shows only while settings are open; it is hidden again once they close.
			Assert.True(BannerView.Visible);
			play.Run("tap Music Switch");
			// The switches store -1 for off and 1 for on.
			Assert.Equal(-1, PlayerPrefs.GetInt("isBGMOn"));
			Assert.True(Find("Music Off").activeSelf);
			Assert.True(Find("Game Music Off").activeSelf);
			play.Run("tap Music Switch", "tap Sound Switch");
			Assert.Equal(1, PlayerPrefs.GetInt("isBGMOn"));
			Assert.True(Find("Music On").activeSelf);
			Assert.False(Find("Music Off").activeSelf);
			Assert.Equal(-1, PlayerPrefs.GetInt("isSFXOn"));
			Assert.True(Find("Sound Off").activeSelf);
			play.Run("tap Open Credits");
			Assert.True(Find("Credits View").activeSelf);
			Assert.False(Find("Settings View").activeSelf);
			play.Run("tap Close Credits", "tap Close Settings");
			Assert.True(Find("Title").activeSelf);
			Assert.False(BannerView.Visible);
			play.Run("tap Play");
			// The TOGGLE_SETTING signal opens settings over the setup screen, and closing them
			// returns there rather than to the title.
			Send(GameSignals.TOGGLE_SETTING, ("toggle", true));
			Assert.False(Find("Setup").activeSelf);
			play.Run("tap Close Settings");
			Assert.True(Find("Setup").activeSelf);
			Assert.False(Find("Title").activeSelf);
		}

		[Fact]
		public void TutorialPagesWrapAtBothEnds()
		{
			using var play = new Play();
			play.Run("tap Help");
			Assert.Equal("1/8", Text("Page Number"));
			Assert.StartsWith("Eating guavas is the main goal", Text("Page Text"));
			// Going back from page 1 wraps to page 8, and going forward from 8 wraps to 1.
			play.Run("tap Previous Page");
			Assert.Equal("8/8", Text("Page Number"));
			Assert.Equal("USING UPGRADES", Text("Page Header"));
			// The page sprite is named by its page number.
			Assert.Equal("8", Get<tk2dSprite>("Tutorial Page").spriteName);
			play.Run("tap Next Page");
			Assert.Equal("1/8", Text("Page Number"));
			Assert.Equal("EATING GUAVAS", Text("Page Header"));
		}

		[Fact]
		public void SoundsAndMusicPlayOnRequestOnlyWhileSwitchedOn()
		{
			using var play = new Play();
			// Six seconds of play give time for music and an eating sound.
			play.Run("tap Play", "tap Start", "wait 6");
			AudioSource audio = Get<AudioSource>("SoundManager");
			Assert.True(audio.isPlaying);
			Assert.Equal("ingame", audio.clip.name);
			Assert.Contains("eat", Sounds);
			play.Run("tap Pause", "tap Game Music Switch", "tap Game Sound Switch", "tap Resume");
			Assert.False(audio.isPlaying);
			// Clearing the recorded plays makes the empty check below cover only what follows.
			audio.played.Clear();
			play.Run("wait 6");
			Assert.Empty(Sounds);
			play.Run("tap Pause", "tap Game Music Switch");
			// Switching music back on restarts it even while paused.
			Assert.True(audio.isPlaying);
		}

		[Fact]
		public void TheBackKeyActsOnTheCurrentPanel()
		{
			using var play = new Play(prefs: ("STORED_COINS", 0));
			play.Run("tap Settings", "back");
			Assert.True(Find("Title").activeSelf);
			Assert.False(Find("Settings View").activeSelf);
			play.Run("tap Help", "back");
			Assert.False(Find("Tutorial View").activeSelf);
			// With no stored coins, confirming Iron Stomach brings up the Info Box.
			play.Run("tap Play", "tap Iron Stomach", "tap Yes");
			Assert.True(Find("Info Box").activeSelf);
			// Each back closes one layer: the Info Box, then the confirm window, then setup.
			play.Run("back");
			Assert.False(Find("Info Box").activeSelf);
			Assert.Equal(AndroidSoftKey.Panel.SETUP_PURCHASE, AndroidSoftKey.Instance.GetCurPanel());
			play.Run("back");
			Assert.False(Find("Confirm Window").activeSelf);
			play.Run("back");
			Assert.True(Find("Title").activeSelf);
			// Back during play pauses, and back again resumes.
			play.Run("tap Play", "tap Start", "back");
			Assert.Equal(GameController.GameState.PAUSE, State);
			play.Run("back");
			Assert.Equal(GameController.GameState.PLAYING, State);
			Send(GameSignals.END_GAME);
			// The wait lets the results screen appear after the round ends.
			play.Run("wait 2.1", "tap Leaderboard", "back");
			Assert.True(Find("Results").activeSelf);
			play.Run("back");
			Assert.True(Find("Title").activeSelf);
			play.Run("tap Store", "wait 0.1", "tap Buy City Hall", "back");
			Assert.False(Find("Store Confirm").activeSelf);
			play.Run("back");
			Assert.False(Find("Store View").activeSelf);
			// Back on the title asks whether to exit, and Yes requests a quit.
			play.Run("back");
			Assert.StartsWith("Do you want to Exit", Text("Confirm Text"));
			play.Run("tap Yes");
			Assert.True(Engine.QuitRequested);
		}
	}
}
