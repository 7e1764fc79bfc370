/*
 * Holds the game's named Signal instances as static fields, so any component can dispatch or
 * listen without a reference to another object. Callers can also resolve a signal by name, for
 * example scripts configured in the inspector. The first read of StringToSignalMapping fills a
 * dictionary from a fixed list, and GetSignal and Dispatch read from it. Only the signals in that
 * list can be found by name; the rest, such as GAME_START or SHOW_ADVERTISMENT, are reachable only
 * through their fields.
 */
using UnityEngine;
using System.Collections.Generic;
using Common.Signal;
using Game;

namespace Game
{
	public static class GameSignals
	{
		/// <summary>
		/// Each field is created once during the class's static initialization and is shared by
		/// every listener and dispatcher.
		/// </summary>
		public readonly static Signal GAME_START = new Signal("GameStart");
		public readonly static Signal SETUP_GAME = new Signal("SetupGame");
		public readonly static Signal START_GAME = new Signal("StartGame");
		public readonly static Signal PAUSE_GAME = new Signal("PauseGame");
		public readonly static Signal END_GAME = new Signal("EndGame");
		public readonly static Signal SHOW_RESULTS = new Signal("ShowResults");
		public readonly static Signal CLOSE_STORE = new Signal("CloseStore");
		public readonly static Signal OPEN_STORE = new Signal("OpenStore");
		public readonly static Signal OPEN_UPGRADE_TAB = new Signal("OpenUpgradeTab");
		public readonly static Signal OPEN_COSTUME_TAB = new Signal("OpenCostumeTab");
		public readonly static Signal OPEN_POWERUP_TAB = new Signal("OpenPowerUpTab");
		public readonly static Signal OPEN_BACKGROUND_TAB = new Signal("OpenBackgroundTab");
		public readonly static Signal TOGGLE_IAP_STORE = new Signal("OnToggleIAPStore");
		public readonly static Signal LEAVE_GAME = new Signal("LeaveGame");
		public readonly static Signal RESTART_GAME = new Signal("RestartGame");
		public readonly static Signal TOGGLE_TITLE = new Signal("ToggleTitle");

		//Signals for User Interaction
		public readonly static Signal INFORM_PLAYER = new Signal("InformPlayer");
		public readonly static Signal CLOSE_INFO = new Signal("CloseInfo");

		//Signals for RunningGuava Activity
		public readonly static Signal ON_MARK_REACH = new Signal("OnMarkReached");
		public readonly static Signal SHAKE_TREE = new Signal("ShakeTree");
		public readonly static Signal SHAKE_JUAN = new Signal("ShakeJuan");
		public readonly static Signal REMOVE_ROTTEN_GUAVAS = new Signal("RemoveRottenGuava");
		public readonly static Signal TOGGLE_PALAYOK_ABILITY = new Signal("TogglePalayokAbility");
		public readonly static Signal TOGGLE_GWAPPLE_ABILITY = new Signal("ToggleGwappleAbility");

		//Signals for Characters, Scoring, Coins
		public readonly static Signal OPEN_MOUTH = new Signal("OpenMouth");
		public readonly static Signal CLOSE_MOUTH = new Signal("CloseMouth");
		public readonly static Signal GUAVA_EATEN_SCORE = new Signal("AddScore");
		public readonly static Signal ADD_COINS = new Signal("AddCoins");
		public readonly static Signal SPAWN_COINS = new Signal("SpawnCoins");
		public readonly static Signal UPDATE_SCORE = new Signal("UpdateScore");
		public readonly static Signal UPDATE_COINS = new Signal("UpdateCoins");
		public readonly static Signal REFRESH_COIN_VIEW = new Signal("RefreshCoinView");
		public readonly static Signal BUY_WITH_COIN = new Signal("BuyWithCoin");
		public readonly static Signal VIRTUAL_PURCHASE_CALLBACK = new Signal("VirtualPurchaseCallback");
		public readonly static Signal STORE_COINS = new Signal("StoreCoins");
		public readonly static Signal INCREASE_HUNGER = new Signal("IncreaseHunger");
		public readonly static Signal SELECT_UPGRADE = new Signal("SelectUpgrade");
		public readonly static Signal UPDATE_LEVEL_DISPLAY = new Signal("UpdateLevelDisplay");
		public readonly static Signal UPDATE_SELECTED_LEVEL_DISPLAY = new Signal("UpdateSelectedLevelDisplay");
		public readonly static Signal ON_PURCHASE_SELECTED = new Signal("OnPurchaseSelected");
		public readonly static Signal ON_CONFIRM_PURCHASE = new Signal("OnConfirmPurchase");
		public readonly static Signal PURCHASE_CUPOFGOLD = new Signal("PurchaseCupOfGold");

		/// <summary>
		/// Not registered in the name lookup, so it is usable only through this field.
		/// </summary>
		public readonly static Signal ON_SUCCESSFULL_IAP = new Signal("OnSuccessfullIAP");

		//Signals for flower coin
		public readonly static Signal SEND_COIN_DATA = new Signal("SendCoinData");
		public readonly static Signal SPAWN_FLOWER_COINS = new Signal("SpawnFlowerCoins");
		
		//Signals for Leaderboard, Facebook features
		public readonly static Signal TOGGLE_LEADERBOARDS = new Signal("ToggleLeaderboard");
		public readonly static Signal REFRESH_LEADERBOARDS = new Signal("RefreshLeaderboard");
		public readonly static Signal SUBMIT_LEADERBOARDS = new Signal("SubmitLeaderboard");
		public readonly static Signal CONNECT_TO_FB = new Signal("ConnectToFB");
		public readonly static Signal CONNECT_TO_FB_CALLBACK = new Signal("ConnectToFBCallback");
		public readonly static Signal SHARE_SCORE = new Signal("ShareScore");
		public readonly static Signal ON_SHARE_SCORE = new Signal("OnShareScore");
		public readonly static Signal CALLBACK_SHARE_SCORE = new Signal("CallbackShareScore");
		
		//Signals for SFX
		public readonly static Signal REQUEST_SOUND_SFX = new Signal("RequestSoundSFX");
		public readonly static Signal REQUEST_SOUND_BGM = new Signal("RequestSoundBGM");

		//Signals for Settings (Tutorial/BGM/SFX/Credits/MoreGames)
		public readonly static Signal CHANGE_TUTORIAL_PAGE = new Signal("ChangeTutorialPage");
		public readonly static Signal TOGGLE_TUTORIAL = new Signal("ToggleTutorial");
		public readonly static Signal TOGGLE_SETTING = new Signal("ToggleSetting");
		public readonly static Signal TOGGLE_SFX = new Signal("ToggleSFX");
		public readonly static Signal TOGGLE_BGM = new Signal("ToggleBGM");
		public readonly static Signal UPDATE_BGM_STATE = new Signal("UpdateBGMState");
		public readonly static Signal UPDATE_SFX_STATE = new Signal("UpdateSFXState");
		public readonly static Signal TOGGLE_CREDITS = new Signal("ToggleCredits");
		public readonly static Signal TOGGLE_MORE_GAMES = new Signal("ToggleMoreGames");
		/// <summary>
		/// AdManager listens to this signal. Neither ad signal is in the name lookup, so GetSignal
		/// cannot resolve them by name.
		/// </summary>
		public readonly static Signal SHOW_ADVERTISMENT = new Signal("ShowAdvertisment");
		public readonly static Signal SHOW_ADVERTISMENT_VIDEO = new Signal("ShowAdvertismentVideo");
		public readonly static Signal SEND_MOBILE_NUMBER = new Signal("SendMobileNumber");
		public readonly static Signal ON_SUBMIT_CODE = new Signal("SubmitCode");

		/// <summary>
		/// Keyed by each signal's Name; it stays empty until StringToSignalMapping is first read.
		/// </summary>
		private static Dictionary<string, Signal> STRING_TO_SIGNAL_MAPPING = new Dictionary<string, Signal>();
		/// <summary>
		/// Registers signals one by one; adding a signal here is what makes it resolvable by
		/// GetSignal and Dispatch. Order does not affect lookup, but every Name must be distinct.
		/// </summary>
		private static void PopulateStringToSignalMapping()
		{
			AddStringToSignalMapping(SEND_MOBILE_NUMBER);
			AddStringToSignalMapping(ON_SUBMIT_CODE);
			AddStringToSignalMapping(TOGGLE_MORE_GAMES);
			AddStringToSignalMapping(CONNECT_TO_FB);
			AddStringToSignalMapping(PURCHASE_CUPOFGOLD);
			AddStringToSignalMapping(TOGGLE_SETTING);
			AddStringToSignalMapping(TOGGLE_SFX);
			AddStringToSignalMapping(TOGGLE_BGM);
			AddStringToSignalMapping(TOGGLE_CREDITS);
			AddStringToSignalMapping(SHARE_SCORE);
			
			AddStringToSignalMapping(TOGGLE_IAP_STORE);
			AddStringToSignalMapping(SETUP_GAME);
			AddStringToSignalMapping(START_GAME);
			AddStringToSignalMapping(PAUSE_GAME);
			AddStringToSignalMapping(END_GAME);
			AddStringToSignalMapping(LEAVE_GAME);
			AddStringToSignalMapping(RESTART_GAME);
			AddStringToSignalMapping(OPEN_MOUTH);
			AddStringToSignalMapping(CLOSE_MOUTH);
			AddStringToSignalMapping(SHOW_RESULTS);
			AddStringToSignalMapping(GUAVA_EATEN_SCORE);
			AddStringToSignalMapping(ADD_COINS);
			AddStringToSignalMapping(UPDATE_SCORE);
			AddStringToSignalMapping(UPDATE_COINS);
			AddStringToSignalMapping(CLOSE_STORE);
			AddStringToSignalMapping(OPEN_STORE);
			AddStringToSignalMapping(OPEN_COSTUME_TAB);
			AddStringToSignalMapping(OPEN_UPGRADE_TAB);
			AddStringToSignalMapping(OPEN_POWERUP_TAB);
			AddStringToSignalMapping(OPEN_BACKGROUND_TAB);
			AddStringToSignalMapping(SELECT_UPGRADE);
			AddStringToSignalMapping(SEND_COIN_DATA);
			AddStringToSignalMapping(ON_PURCHASE_SELECTED);
			AddStringToSignalMapping(ON_CONFIRM_PURCHASE);
			AddStringToSignalMapping(REFRESH_COIN_VIEW);
			AddStringToSignalMapping(TOGGLE_LEADERBOARDS);
			AddStringToSignalMapping(TOGGLE_TUTORIAL);
			AddStringToSignalMapping(CHANGE_TUTORIAL_PAGE);
		}

		/// <summary>
		/// Asserts that the name is new before storing it. The indexer assignment itself would
		/// overwrite an earlier signal with the same Name without complaint, so the assertion is
		/// the only duplicate check.
		/// </summary>
		private static void AddStringToSignalMapping(Signal signal)
		{
			Assertion.Assert(!STRING_TO_SIGNAL_MAPPING.ContainsKey(signal.Name));
			STRING_TO_SIGNAL_MAPPING[signal.Name] = signal;
		}
		
		private static Dictionary<string, Signal> StringToSignalMapping
		{
			get
			{
				// Emptiness marks the map as not yet filled. Population adds entries, so it runs
				// on the first read only, and later reads return the same dictionary.
				if (STRING_TO_SIGNAL_MAPPING.Count == 0)
				{
					PopulateStringToSignalMapping();
				}
				// Every caller shares this one private dictionary; entries change only through
				// AddStringToSignalMapping.
				return STRING_TO_SIGNAL_MAPPING;
			}
		}
		
		/// <summary>
		/// Resolves the name through GetSignal and dispatches without a parameters argument; an
		/// unregistered name hits the same assertion.
		/// </summary>
		public static void Dispatch(string signalName)
		{
			GetSignal(signalName).Dispatch();
		}
		
		/// <summary>
		/// SetActiveOnSignal and SetSkyboxOnSignal call this in Awake to turn an inspector-set
		/// string into the shared signal object they subscribe to.
		/// </summary>
		public static Signal GetSignal(string signalName)
		{
			// Asserts that the name is registered. If execution continues past a failed assertion,
			// the dictionary indexer throws KeyNotFoundException for the missing key.
			Assertion.Assert(StringToSignalMapping.ContainsKey(signalName));
			return StringToSignalMapping[signalName];
		}
			
	}

}
