/*
 * Switches the game's title, setup, store and confirm-window views on and off in response to
 * GameSignals and UI button calls, and keeps AndroidSoftKey's current panel in step with whatever
 * is showing. Awake subscribes the signal handlers and button clicks, and OnDestroy removes the
 * signal subscriptions. Start reads two PersistentData flags to jump straight to setup or to
 * resume after a result screen. The three powerup purchase methods share one confirm window
 * through powerupSelected, and Confirm spends 50 stored coins and saves ownership in PlayerPrefs.
 * The same window doubles as the quit prompt when exitApp is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game
{
	public class TitleController : MonoBehaviour
	{
		const string CLOSED = "Closed";

		/// <summary>
		/// Assigned in Awake and exposed to other code through Instance.
		/// </summary>
		private static TitleController _instance;
		public static TitleController Instance { get { return _instance; } }

		#pragma warning disable 649
		#pragma warning disable 169

		/// <summary>
		/// view is the title panel, shown together with the TITLE soft-key panel; SetupView is the
		/// setup panel, shown with SETUP.
		/// </summary>
		[SerializeField]
		private GameObject view;
		[SerializeField]
		private GameObject SetupView;
		[SerializeField]
		private GameObject coinView;
		[SerializeField]
		private GameObject StoreView;
		[SerializeField]
		private GameObject gameView;

		/// <summary>
		/// Set when the IAP store opens while the setup view is visible, so that closing the store
		/// shows setup again rather than the title view.
		/// </summary>
		private bool tempOpenedIAPOnSetup;
		/// <summary>
		/// Records whether the setup screen was showing when settings, tutorial or more games
		/// opened, so closing them shows setup again.
		/// </summary>
		private bool tempToggledOnSetup;

		[SerializeField]
		private GameObject ConfirmWindow;
		[SerializeField]
		private tk2dTextMesh ConfirmText;

		[SerializeField]
		private tk2dUIItem FacebookLogin;
		[SerializeField]
		private tk2dSprite FBSprit;
		[SerializeField]
		private tk2dUIItem gpAchievements;
		/// <summary>
		/// Parallel to boughtText: index 0 follows "sg_active", 1 follows "is_active" and 2 follows
		/// "ggs_active", and each index shows either its plus symbol or its bought text. Both
		/// arrays need at least three entries.
		/// </summary>
		[SerializeField]
		private GameObject[] plusSymbol;
		[SerializeField]
		private GameObject[] boughtText;
		/// <summary>
		/// Needs at least three entries, which PopupPowerUp positions and animates.
		/// </summary>
		[SerializeField]
		private GameObject[] powerups;
		/// <summary>
		/// 0 when nothing is chosen; the purchase methods set 1, 2 or 3, Confirm reads it, and
		/// Close resets it to 0 unless the window was the exit prompt.
		/// </summary>
		private int powerupSelected;

		#pragma warning restore 169

		/// <summary>
		/// True while the confirm window is asking about quitting: Confirm then quits the app and
		/// Close returns to the title panel.
		/// </summary>
		bool exitApp;

		//FOR TESTING PURPOSE ONLY
		public void Cheatz()
		{
			PlayerPrefs.SetInt("STORED_COINS", 10000);
			// Dispatched after the write so the coin display rereads the new amount.
			GameSignals.REFRESH_COIN_VIEW.Dispatch();
		}
		
		void OnDestroy ()
		{
            // Removes each signal listener that Awake added, so the signals stop calling methods
            // on a destroyed controller.
            GameSignals.TOGGLE_IAP_STORE.RemoveListener(OnToogleIAP);
            GameSignals.LEAVE_GAME.RemoveListener (OpenTitleScreen);
            GameSignals.TOGGLE_SETTING.RemoveListener(ToggleTitleScreen);
            GameSignals.TOGGLE_TUTORIAL.RemoveListener(ToggleTitleScreen);
            GameSignals.TOGGLE_MORE_GAMES.RemoveListener(ToggleTitleScreen);
            GameSignals.SETUP_GAME.RemoveListener(OnSetupGame);
            GameSignals.OPEN_STORE.RemoveListener(OnOpenStore);
        }
		
		void Awake()
		{
            Resources.UnloadUnusedAssets();
			_instance = this;
            // The three toggle signals share ToggleTitleScreen, so settings, tutorial and more
            // games hide and restore the current screen in the same way.
            GameSignals.TOGGLE_IAP_STORE.AddListener(OnToogleIAP);
            GameSignals.LEAVE_GAME.AddListener (OpenTitleScreen);
            GameSignals.TOGGLE_TUTORIAL.AddListener(ToggleTitleScreen);
            GameSignals.TOGGLE_SETTING.AddListener(ToggleTitleScreen);
            GameSignals.TOGGLE_MORE_GAMES.AddListener(ToggleTitleScreen);
            GameSignals.SETUP_GAME.AddListener(OnSetupGame);
            GameSignals.OPEN_STORE.AddListener(OnOpenStore);
            
            FacebookLogin.OnClick += delegate ()
            {
                FacebookManager.Instance.Login();

                // The shared sound signal is cleared before each request so parameters from an
                // earlier dispatch do not carry over.
                GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
                GameSignals.REQUEST_SOUND_SFX.Dispatch();

            };

            gpAchievements.OnClick += () =>
            {
                GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
                GameSignals.REQUEST_SOUND_SFX.Dispatch();
                // The achievements UI is opened half a second after the click sound, through
                // Delay.
                StartCoroutine(Delay());
                
            };
        }

        /// <summary>
        /// When the local user is already authenticated, shows the achievements UI; otherwise it
        /// starts authentication and, only on success, loads saved data for the user's id and
        /// rechecks upgrades, without opening the UI.
        /// </summary>
        IEnumerator Delay() {

            yield return new WaitForSeconds(0.5f);
            if (Social.Active.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
            else
            {
                Social.localUser.Authenticate((bool isSuccess) =>
                {
                    Debug.LogError(isSuccess + "<><<<<<<<<<<<<<<<<");
                    if (isSuccess)
                    {
                        GooglePlaySaveManager.Instance.LoadDataToServer(Social.localUser.id);
                        GameController.Instance.CheckUpgrades();
                    }
                });
            }
        }
		// Use this for initialization
		void Start () {
			// instaStartGame opens the setup screen directly, as OnSetupGame does, and is cleared
			// at the end so later visits start on the title view.
			if(PersistentData.Instance.instaStartGame)
			{
				view.SetActive(false);
				SetupView.SetActive(true);
				GameHudController.Instance.ShowHUD();
                PopupPowerUp();
                // A stored 0, including a missing key, means the powerup is not owned and shows
                // the plus symbol; any other value shows the bought text.
                if (PlayerPrefs.GetInt ("sg_active", 0) == 0) {
					plusSymbol[0].SetActive (true);
					boughtText [0].SetActive (false);
				} else {
					plusSymbol[0].SetActive (false);
					boughtText [0].SetActive (true);
				}

				if (PlayerPrefs.GetInt ("is_active", 0) == 0) {
					plusSymbol[1].SetActive (true);
					boughtText [1].SetActive (false);
				} else {
					plusSymbol[1].SetActive (false);
					boughtText [1].SetActive (true);
				}

				if (PlayerPrefs.GetInt ("ggs_active", 0) == 0) {
					plusSymbol[2].SetActive (true);
					boughtText [2].SetActive (false);
				} else {
					plusSymbol[2].SetActive (false);
					boughtText [2].SetActive (true);
				}

				AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP);
				PersistentData.Instance.instaStartGame = false;
			}
			else if(PersistentData.Instance.openFromResult)
			{
                Debug.LogError(5454545);
				view.SetActive(false);
				CoinInformer.Instance.StartGame();

				PersistentData.Instance.openFromResult = false;
				ResultController.Instance.ReSetupResultUI();
			}
            // Runs whichever branch was taken, including neither.
            DisableFBButton();
		}
        
        /// <summary>
        /// An FB_ID of "0" is treated as not logged in and leaves the login button white and
        /// clickable; any other id greys it out and disables it.
        /// </summary>
        public void DisableFBButton()
        {
            if(!FacebookManager.Instance.FB_ID.Equals("0"))
            {
                FBSprit.color = Color.grey;
                FacebookLogin.enabled = false;
            }
            else
            {
                FBSprit.color = Color.white;
                FacebookLogin.enabled = true;
            }
        }

		/// <summary>
		/// Does the same as OnSetupGame except that the powerups are not animated in.
		/// </summary>
		public void RestartGame()
		{
			view.SetActive(false);
			SetupView.SetActive(true);

			GameHudController.Instance.ShowHUD();
			if (PlayerPrefs.GetInt ("sg_active", 0) == 0) {
				plusSymbol[0].SetActive (true);
				boughtText [0].SetActive (false);
			} else {
				plusSymbol[0].SetActive (false);
				boughtText [0].SetActive (true);
			}

			if (PlayerPrefs.GetInt ("is_active", 0) == 0) {
				plusSymbol[1].SetActive (true);
				boughtText [1].SetActive (false);
			} else {
				plusSymbol[1].SetActive (false);
				boughtText [1].SetActive (true);
			}

			if (PlayerPrefs.GetInt ("ggs_active", 0) == 0) {
				plusSymbol[2].SetActive (true);
				boughtText [2].SetActive (false);
			} else {
				plusSymbol[2].SetActive (false);
				boughtText [2].SetActive (true);
			}

			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP);
		}
		
		//This will be called when the game ool has finished
		public void OnGameLoad()
		{
			// Shows the title view again and ends CoinInformer's game.
			view.SetActive(true);
			CoinInformer.Instance.EndGame();

		}
		
		void OnRefreshCoinView(Common.Signal.ISignalParameters parameters)
		{
			if(parameters.HasParameter("data"))
			{

			}
		}

        void OnToogleIAP (Common.Signal.ISignalParameters parameters)
	    {
	       // Both branches parse "toggle" with bool.Parse on its string form, so the value must
	       // read as "True" or "False" in any case, or a FormatException is thrown. For example,
	       // with setup visible, toggle true records tempOpenedIAPOnSetup = true and hides both
	       // views; toggle false then reactivates only SetupView and sets the SETUP panel.
	       if(parameters.HasParameter("toggle"))
	        {
	           if(bool.Parse(parameters.GetParameter("toggle").ToString()))
	            {
                  if(SetupView.activeInHierarchy)
                    {
                        tempOpenedIAPOnSetup = true;
                    }
                   else
                    {
                        tempOpenedIAPOnSetup = false;
                    }
                    AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INAPP);
                    // The toggle is true in this branch, so these two calls hide both the title
                    // and setup views.
                    view.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
                    SetupView.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
                   

                }
                else
                {
                    if(tempOpenedIAPOnSetup)
                    {
                        SetupView.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
                        AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP);

                    }
                    else
                    {
                        view.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
                       
                        AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
                    }

                }
	        }

	    }
        /// <summary>
        /// Places the three powerups at x = -1.5, 0 and 1.5 with y = -5, then iTween.MoveFrom
        /// slides each one up from y = -10 to that spot over 2 seconds after a 0.1 second delay,
        /// easing out.
        /// </summary>
        private void PopupPowerUp()
        {
            for (int count = 0; count < 3; count++)
            {
                powerups[count].transform.localPosition = new Vector3(-1.5f + (count * 1.5f), -5f, 1.7f);
                iTween.MoveFrom(powerups[count], iTween.Hash("y", -10, "time", 2f, "delay", .1f, "easetype", "easeoutcirc"));
            }

        }

        /// <summary>
        /// Called through SETUP_GAME: hides the title view, shows setup and the HUD, animates the
        /// powerups and refreshes their bought state from PlayerPrefs.
        /// </summary>
        void OnSetupGame(Common.Signal.ISignalParameters parameters)
		{
			view.SetActive(false);
			SetupView.SetActive(true);
			
			GameHudController.Instance.ShowHUD();
			PopupPowerUp();

			if (PlayerPrefs.GetInt ("sg_active", 0) == 0) {
				plusSymbol[0].SetActive (true);
				boughtText [0].SetActive (false);
			} else {
				plusSymbol[0].SetActive (false);
				boughtText [0].SetActive (true);
			}

			if (PlayerPrefs.GetInt ("is_active", 0) == 0) {
				plusSymbol[1].SetActive (true);
				boughtText [1].SetActive (false);
			} else {
				plusSymbol[1].SetActive (false);
				boughtText [1].SetActive (true);
			}

			if (PlayerPrefs.GetInt ("ggs_active", 0) == 0) {
				plusSymbol[2].SetActive (true);
				boughtText [2].SetActive (false);
			} else {
				plusSymbol[2].SetActive (false);
				boughtText [2].SetActive (true);
			}

			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP);
		}

		/// <summary>
		/// Hides both the title and setup views; the Gwapple call is skipped when its instance is
		/// null.
		/// </summary>
		public void GameStartup()
		{
			view.SetActive(false);
			SetupView.SetActive(false);
			
			if(Gwapple.Instance != null)
			{
				Gwapple.Instance.OnSTartGamex();
			}
		}
		/// <summary>
		/// Called through LEAVE_GAME: shows the title and coin views, hides setup and sets the
		/// TITLE panel.
		/// </summary>
		void OpenTitleScreen(Common.Signal.ISignalParameters parameters)
		{
			view.SetActive(true);
			SetupView.SetActive(false);
            coinView.SetActive(true);
			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
		}
		
		/// <summary>
		/// toggle true hides the current screen and false shows it again; the setup view is
		/// checked first, so while setup is visible, or was hidden here, the title view is left alone.
		/// </summary>
		void ToggleTitleScreen(Common.Signal.ISignalParameters parameters)
		{
			if(parameters.HasParameter("toggle"))
			{
				// Example: with setup visible, toggle true sets tempToggledOnSetup to true and
				// hides setup; the next toggle false still enters this branch through the flag,
				// clears it and shows setup again.
				if(SetupView.activeInHierarchy || tempToggledOnSetup)
				{
					tempToggledOnSetup = bool.Parse(parameters.GetParameter("toggle").ToString());
					SetupView.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
				}
				else
				{
					view.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
				}
			}
		}
		
		void OnOpenStore(Common.Signal.ISignalParameters parameters)
		{
			// The click sound is played before the panel changes.
			CoinInformer.Instance.EndGame();
			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();
			
			// Remembered so that Start, on the next scene load, resumes from the result screen.
			if(AndroidSoftKey.Instance.GetCurPanel() == AndroidSoftKey.Panel.INGAME_RESULT)
			{
				PersistentData.Instance.openFromResult = true;
			}
			
			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.STORE);
			gameView.SetActive(false);
			StoreView.SetActive(true);
		}
		
		void OnOpenDratanorInbox(Common.Signal.ISignalParameters parameters)
		{
			view.SetActive(false);
		}
		
        /// <summary>
        /// Colliders are disabled even when nothing is bought; the window opens only if the powerup
        /// is not owned yet, and it records choice 1 for Confirm.
        /// </summary>
        public void PurchasePowerUpIronStomach()
        {
            CoinInformer.Instance.ToggleBoxCollider(false);
            if (PlayerPrefs.GetInt ("sg_active", 0) == 0) {
				ConfirmWindow.SetActive (true);
				ConfirmText.text = "Do you want to Purchase\n Iron Stomach Powerup\n for 50 Coins?";

				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();

				powerupSelected = 1;

			} 
			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP_PURCHASE);
		}

		/// <summary>
		/// Checks "ggs_active" and records choice 2, which Confirm maps to index 2.
		/// </summary>
		public void PuchasePowerUpGreenGuavaStorm()
		{
            CoinInformer.Instance.ToggleBoxCollider(false);
            if (PlayerPrefs.GetInt ("ggs_active", 0) == 0) {
				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();


				ConfirmWindow.SetActive(true);
				ConfirmText.text = "Do you want to Purchase\n Green Guava Storm Powerup\n for 50 Coins?";

				powerupSelected = 2;
			}
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP_PURCHASE);
		}

		/// <summary>
		/// Checks "is_active" and records choice 3, which Confirm maps to index 1.
		/// </summary>
		public void PurchasePowerUpSuperGuava()
		{
            CoinInformer.Instance.ToggleBoxCollider(false);
            if (PlayerPrefs.GetInt ("is_active", 0) == 0) {
				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();


				ConfirmWindow.SetActive(true);
				ConfirmText.text = "Do you want to Purchase\n Super Guava Powerup\n for 50 Coins?";

				powerupSelected = 3;
			}
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP_PURCHASE);
        }

        /// <summary>
        /// Shared by the purchase prompt and the exit prompt: it re-enables the coin colliders,
        /// empties and hides the window, then returns to TITLE after the exit prompt or clears the
        /// choice and returns to SETUP.
        /// </summary>
        public void Close()
        {
            CoinInformer.Instance.ToggleBoxCollider(true);
            GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();

            ConfirmText.text = string.Empty;
            ConfirmWindow.SetActive(false);

            if(exitApp)
            {
                exitApp = false;
                AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
            }
            else
            {
                powerupSelected = 0;
                AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.SETUP);
            }
        }

        /// <summary>
        /// Leaves setup for the title view and hides the HUD.
        /// </summary>
        public void CloseSetup()
        {

			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();
            SetupView.SetActive(false);
            view.SetActive(true);
            GameHudController.Instance.HideHUD();
			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
        }

        public void Confirm()
        {
            CoinInformer.Instance.ToggleBoxCollider(true);
            GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();
            // On the exit prompt the app quits without touching coins.
            if (exitApp)
            {
                Application.Quit();
            }
            else
            {
                // A missing coin key counts as 50, so it passes the check below and ends at 0. For
                // example, 120 stored becomes 70 and the purchase goes ahead, while 30 gives -20,
                // shows "Not Enough Gold!" and leaves the window open.
                int coin = PlayerPrefs.GetInt("STORED_COINS", 50);
                if (coin - 50 >= 0)
                {
                    PlayerPrefs.SetInt("STORED_COINS", coin - 50);

                    // 1 marks "sg_active" at index 0, 3 marks "is_active" at index 1, and 2 marks
                    // "ggs_active" at index 2.
                    if (powerupSelected == 1)
                    {
                        PlayerPrefs.SetInt("sg_active", 1);
                        plusSymbol[0].SetActive(false);
                        boughtText[0].SetActive(true);

                        UnityEngine.Analytics.Analytics.CustomEvent("Buy_IronStomach", new Dictionary<string, object>());
                    }
                    else if (powerupSelected == 3)
                    {
                        PlayerPrefs.SetInt("is_active", 1);
                        plusSymbol[1].SetActive(false);
                        boughtText[1].SetActive(true);

                        UnityEngine.Analytics.Analytics.CustomEvent("Buy_SuperGuava", new Dictionary<string, object>());
                    }
                    else if (powerupSelected == 2)
                    {
                        PlayerPrefs.SetInt("ggs_active", 1);
                        plusSymbol[2].SetActive(false);
                        boughtText[2].SetActive(true);

                        UnityEngine.Analytics.Analytics.CustomEvent("Buy_GuavaStorm", new Dictionary<string, object>());
                    }

					GameSignals.REQUEST_SOUND_SFX.ClearParameters();
					GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "purchaseIAP");
					GameSignals.REQUEST_SOUND_SFX.Dispatch();

					// Dispatched after the coin write so the coin view shows the reduced amount.
					GameSignals.REFRESH_COIN_VIEW.Dispatch();

                    // Close hides the window and resets powerupSelected to 0.
                    Close();
                }
                else
                {
                    GameSignals.INFORM_PLAYER.ClearParameters();
                    GameSignals.INFORM_PLAYER.AddParameter("infomsg", "Not Enough Gold!");
                    GameSignals.INFORM_PLAYER.Dispatch();
                }

            }
        }

        /// <summary>
        /// Reuses the confirm window as a quit prompt; setting exitApp makes Confirm quit and Close
        /// return to the title panel.
        /// </summary>
        public void ConfirmAppExit()
        {
            CoinInformer.Instance.ToggleBoxCollider(false);
            GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();

            exitApp = true;

            ConfirmText.text = "Do you want to Exit\n Catch The Guava?";
		
			ConfirmWindow.SetActive(true);

        }
	}
}
