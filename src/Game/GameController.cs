/*
 * Runs a single play session: it holds the game state, score and coins, and drives the other game
 * controllers through signals and their static instances. StartGame resets the session counters,
 * loads the stored coin total, announces score and coins, and calls each controller's start hook.
 * AddScore and AddCoins then update the running totals from signal data. END_GAME marks the game
 * over, tallies power-ups and, after a two-second delay, publishes the results and saves coins.
 * LEAVE_GAME tears the session down without results, and RESTART_GAME runs that leave path before
 * asking the title controller to restart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Signal;



namespace Game
{
	public class GameController : MonoBehaviour 
	{
		#region Properties
		/// <summary>
		/// START is held only inside StartGame before it switches to PLAYING; GAMEOVER is both the
		/// initial state and the end-of-session state.
		/// </summary>
		public enum GameState {PLAYING,PAUSE,GAMEOVER,START}
		#endregion
		
		#region Constants
		private const string CLOSED = "Closed";
		private const int benchmarkScore = 50;

		#endregion

		#region Member variables
		private static GameController _instance = null;
		[SerializeField]
		private GameObject view;
		[SerializeField]
		private tk2dTextMesh coinText;
		[SerializeField]
		private tk2dTextMesh scoreText;

		[SerializeField]
		private GameState state = GameState.GAMEOVER;
		/// <summary>
		/// Points per ON_MARK_REACH; AddScore sets it back to 10 on every scoring call.
		/// </summary>
		private int MarkedScore = 10;
		private bool pauseOnExit;
		private int currentCoins;
		public int currentScore;
		private int currentMark;
		private int currentBenchmarkScore;

		private bool PalayokBought = false;

		[SerializeField]
		private GameObject Bantay;
		[SerializeField]
		private GameObject Flower;
		[SerializeField]
		private GameObject Palayok;

		[SerializeField]
		private GameObject Gwapple;

		/// <summary>
		/// Multiplies every score gain: 1 normally, 2 while TOGGLE_PALAYOK_ABILITY has switched the
		/// ability on, and reset to 1 by StartGame.
		/// </summary>
		private int bonusModifier = 1;
		[SerializeField]
		GameObject blocker;

		// Game data tracking
		private int retryCount = 0;
		private int totalGuavaEaten = 0;
		private int totalPowerUpUsed = 0;
		#endregion

		#region Properties
		public static GameController Instance
		{
			get
			{
				return _instance;
			}
		}

		private void OnGUxI()
		{
			if(GUI.Button(new Rect(20,100,175,175), "Guavas Eaten\n" + totalGuavaEaten.ToString()))
			{
				totalGuavaEaten++;
			}
			if(GUI.Button(new Rect(20,300,175,175), "Power up\n" + totalPowerUpUsed.ToString()))
			{
				totalPowerUpUsed = 290;
			}
		}
		#endregion

		#region Methods
		public GameState GetCurrentState()
		{
			return state;
		}
		#endregion

		#region Unity Methods
		private void Awake()
		{	
			_instance = this;
			GameSignals.ADD_COINS.AddListener(AddCoins);
			GameSignals.GUAVA_EATEN_SCORE.AddListener(AddScore);
			GameSignals.START_GAME.AddListener(OnStartGame);
			GameSignals.RESTART_GAME.AddListener(OnRestartGame);
			GameSignals.PAUSE_GAME.AddListener(OnPauseGame);
			GameSignals.LEAVE_GAME.AddListener(OnLeaveGame);
			GameSignals.END_GAME.AddListener(OnEndGame);
			GameSignals.TOGGLE_PALAYOK_ABILITY.AddListener(ActivateBirdie);

			// Lifetime counters are loaded once here and written back at game end, on leave and on
			// destroy; writing the guava count straight back stores 0 on a first run when the key
			// is absent.
			totalPowerUpUsed = PlayerPrefs.GetInt("powerupused",0);
			
			// Game data tracking
			totalGuavaEaten = PlayerPrefs.GetInt("guavaEater_prefname", 0);
			PlayerPrefs.SetInt("guavaEater_prefname",totalGuavaEaten);

		}

		private void OnDestroy()
		{
			// The guava count is saved here only below 500, while DelayResults saves up to 500
			// inclusive, so exactly 500 is stored there but not here.
			if (totalGuavaEaten < 500)
			{
				PlayerPrefs.SetInt("guavaEater_prefname", totalGuavaEaten);
			}

			GameSignals.ADD_COINS.RemoveListener(AddCoins);
			GameSignals.GUAVA_EATEN_SCORE.RemoveListener(AddScore);
			GameSignals.START_GAME.RemoveListener(OnStartGame);
			GameSignals.RESTART_GAME.RemoveListener(OnRestartGame);
			GameSignals.LEAVE_GAME.RemoveListener(OnLeaveGame);
			GameSignals.PAUSE_GAME.RemoveListener(OnPauseGame);
			GameSignals.END_GAME.RemoveListener(OnEndGame);
			GameSignals.TOGGLE_PALAYOK_ABILITY.RemoveListener(ActivateBirdie);
		}
		
		// Use this for initialization
		private void Start()
		{

			// Each upgrade object is enabled when its saved level is above zero; nothing in this
			// method disables one.
			if (PlayerPrefs.GetInt("Flower_Level",0) > 0)
			{
				Flower.gameObject.SetActive(true);
			}

			if (PlayerPrefs.GetInt("Palayok_Level",0) > 0)
			{
				Palayok.gameObject.SetActive(true);
				// PalayokBought lets StartGame show the Palayok again each session, because every
				// session path first hides it.
				PalayokBought = true;
			}

			if (PlayerPrefs.GetInt("Gwapple_Level",0) > 0)
			{
				Gwapple.gameObject.SetActive(true);
			}

			if (PlayerPrefs.GetInt("Bantay_Level",0) > 0)
			{
				Bantay.gameObject.SetActive(true);
			}

			GameSignals.REFRESH_COIN_VIEW.Dispatch();
		}

		public void CheckUpgrades()
		{
			StartCoroutine(WaitForSync());
		}

		private IEnumerator WaitForSync()
		{
			// Polls GooglePlaySaveManager.IsSynced once per second with the blocker shown, and
			// only after it returns true re-reads the upgrade levels from PlayerPrefs and
			// refreshes the coin view.
			blocker.SetActive(true);
			Debug.LogError(GooglePlaySaveManager.Instance.IsSynced ());
			while(!GooglePlaySaveManager.Instance.IsSynced () )
			{
				Debug.LogError(GooglePlaySaveManager.Instance.IsSynced ());
				yield return new WaitForSeconds(1);
			}

			if (PlayerPrefs.GetInt("Flower_Level",0) > 0)
			{
				Flower.gameObject.SetActive(true);
			}

			if (PlayerPrefs.GetInt("Palayok_Level",0) > 0)
			{
				Palayok.gameObject.SetActive(true);
				PalayokBought = true;
			}
			
			if (PlayerPrefs.GetInt("Gwapple_Level",0) > 0)
			{
				Gwapple.gameObject.SetActive(true);
			}
			
			if (PlayerPrefs.GetInt("Bantay_Level",0) > 0)
			{
				Bantay.gameObject.SetActive(true);
			}

			Debug.LogError(GooglePlaySaveManager.Instance.IsSynced ());
			GameSignals.REFRESH_COIN_VIEW.Dispatch();
			yield return new WaitForEndOfFrame();
		}

		private void OnPauseGame(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("toggle") == true)
			{
				if (bool.Parse(parameters.GetParameter("toggle").ToString())== true)
				{
					state = GameState.PAUSE;
					AdManager.Instance.ShowAdBanner();
				}
				else 
				{
					// Turning pause off returns to PLAYING only from PAUSE, so an unpause that
					// arrives after game over keeps GAMEOVER; the banner is hidden either way.
					if (state == GameState.PAUSE)
					state = GameState.PLAYING;
					AdManager.Instance.HideAdBanner();
				}
			}
		}

		private void OnDebugMode(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("toggle") == true)
			{
				if (bool.Parse(parameters.GetParameter("toggle").ToString())== true)
				{
					state = GameState.PAUSE;
				}
				else 
				{
					state = GameState.PLAYING;
				}
				GameSignals.PAUSE_GAME.ClearParameters();
				GameSignals.PAUSE_GAME.AddParameter("toggle",parameters.GetParameter("toggle"));
				GameSignals.PAUSE_GAME.Dispatch();
			}
		}

		private void AddScore(ISignalParameters parameters = null)
		{
			if (parameters != null && parameters.HasParameter("data") == true)
			{
				totalGuavaEaten++;
				// The counter rises by one per call and these checks test exact equality, so each
				// achievement is reported once as the count passes 20, 50, 150 and 450.
				if (totalGuavaEaten == 20)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_EATEN_20", 100.0d, (bool success) => {});
				}
				else if(totalGuavaEaten == 50)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_EATEN_50", 100.0d, (bool success) => {});
				}
				else if(totalGuavaEaten == 150)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_EATEN_150", 100.0d, (bool success) => {});
				}
				else if(totalGuavaEaten == 450)
				{
					Social.ReportProgress("ACHIEVEMENT_ID_EATEN_450", 100.0d, (bool success) => {});
				}
				
				// Example: data 3 with bonusModifier 2 gives x = 6; currentMark 7 becomes 13, 13 /
				// 10 = 1, so it drops to 3 and ON_MARK_REACH is sent with the new score. A single
				// call sends at most one mark, so a gain of 25 from 0 leaves currentMark at 15 for
				// the next call.
				int x = int.Parse(parameters.GetParameter("data").ToString()) * bonusModifier;
				
				currentScore += x;
				currentMark += x;
				currentBenchmarkScore += x;
				// Only currentScore is clamped at 0; a negative gain still lowers currentMark and
				// currentBenchmarkScore, and this call then skips the text and mark updates.
				if (currentScore < 0)
				{
					currentScore = 0;
				}
				else
				{
					scoreText.text = currentScore.ToString();
					MarkedScore = 10;
					if((currentMark / MarkedScore )>=1)
					{
						currentMark -= MarkedScore;
						GameSignals.ON_MARK_REACH.ClearParameters();
						GameSignals.ON_MARK_REACH.AddParameter("data",currentScore);
						GameSignals.ON_MARK_REACH.Dispatch();
					}

					if ((currentBenchmarkScore / benchmarkScore)>=1) 
					{
						currentBenchmarkScore-= benchmarkScore;
					}
				}
			}
		}

		private void ActivateBirdie(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("toggleability") == true)
			{
				if (bool.Parse(parameters.GetParameter("toggleability").ToString())== true)
				{
					bonusModifier = 2;
				}
				else 
				{
					bonusModifier = 1;
				}
			}
		}

		private void AddCoins(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("data") == true)
			{
				// Coins build in memory on top of the total StartGame loaded and are saved to
				// STORED_COINS by DelayResults.
				currentCoins += int.Parse(parameters.GetParameter("data").ToString());
				coinText.text = currentCoins.ToString ();
			}
		}

		IEnumerator DelayResults()
		{

			// State becomes GAMEOVER at once, before the 2-second wait, so GetCurrentState reports
			// the end while results and the coin save are still pending.
			Palayok.gameObject.SetActive(false);
			state = GameState.GAMEOVER;

			yield return new WaitForSeconds(2.0f);

			scoreText.text = "0";
			GameSignals.SHOW_RESULTS.ClearParameters();
			GameSignals.SHOW_RESULTS.AddParameter("data",true);
			GameSignals.SHOW_RESULTS.AddParameter("score",currentScore);
			GameSignals.SHOW_RESULTS.Dispatch();

			coinText.text = currentCoins.ToString ();
			PlayerPrefs.SetInt ("STORED_COINS", currentCoins);

			if (totalGuavaEaten <= 500)
				PlayerPrefs.SetInt ("guavaEater_prefname", totalGuavaEaten);

			if (Social.Active.localUser.authenticated)
			{
				GooglePlaySaveManager.Instance.SaveDataToServer (Social.localUser.id);
			}
		}

		private void OnEndGame(ISignalParameters parameters = null)
		{

			// Each power-up flag still set to 1 counts one use and is reset to 0, so a power-up
			// active for the session is tallied once, whether the game ends or is left.
			if(PlayerPrefs.GetInt("ggs_active",0)==1)
			{
				PlayerPrefs.SetInt("ggs_active",0);
				totalPowerUpUsed++;
			}
			if(PlayerPrefs.GetInt("sg_active",0)==1)
			{
				PlayerPrefs.SetInt("sg_active",0);
				totalPowerUpUsed++;
			}
			if(PlayerPrefs.GetInt("is_active",0)==1)
			{
				PlayerPrefs.SetInt("is_active",0);
				totalPowerUpUsed++;
			}

			// Example: at 300 uses the achievement is reported and 300 is saved; at 301 it is
			// reported again but not saved, so the stored value stays 300.
			if (totalPowerUpUsed >= 300) 
			{
				Social.ReportProgress("ACHIEVEMENT_ID_POWERUPS_300", 100.0d, (bool success) => {});
			}

			if (totalPowerUpUsed <= 300)
			{
				PlayerPrefs.SetInt("powerupused",totalPowerUpUsed);
			}

			if(Game.Bantay.Instance != null)
			{
				Game.Bantay.Instance.OnEndGamex();
			}
			
			StartCoroutine(DelayResults());
		}

		private void OnLeaveGame(ISignalParameters parameters = null)
		{
			// Leaves without results: the same power-up tally as OnEndGame, GAMEOVER state, menu
			// music and a hidden Palayok; coins earned this session are not written to
			// STORED_COINS here.
			scoreText.text = "0";
			CoinInformer.Instance.Toggle(true);


			if(PlayerPrefs.GetInt("ggs_active",0)==1)
			{
				PlayerPrefs.SetInt("ggs_active",0);
				totalPowerUpUsed++;
			}
			if(PlayerPrefs.GetInt("sg_active",0)==1)
			{
				PlayerPrefs.SetInt("sg_active",0);
				totalPowerUpUsed++;
			}
			if(PlayerPrefs.GetInt("is_active",0)==1)
			{
				PlayerPrefs.SetInt("is_active",0);
				totalPowerUpUsed++;
			}
					

			if (totalPowerUpUsed >= 300) 
			{
				Social.ReportProgress("ACHIEVEMENT_ID_POWERUPS_300", 100.0d, (bool success) => {});
			}

			if (totalPowerUpUsed <= 300)
			{
				PlayerPrefs.SetInt("powerupused",totalPowerUpUsed);
			}

			state = GameState.GAMEOVER;
			AdManager.Instance.HideAdBanner();
			GameSignals.REQUEST_SOUND_BGM.ClearParameters();
			GameSignals.REQUEST_SOUND_BGM.AddParameter("requestbgm","mainmenu");
			GameSignals.REQUEST_SOUND_BGM.Dispatch();

			Palayok.gameObject.SetActive(false);

			CoinInformer.Instance.EndGame();
			ResultController.Instance.HideResultScreenX();

		}
		
		private void OnRestartGame(ISignalParameters parameters = null)
		{
			Palayok.gameObject.SetActive(false);
			retryCount++;
			// Dispatching LEAVE_GAME runs this class's OnLeaveGame and any other leave listeners,
			// such as the HUD hide, before the title controller restarts.
			GameSignals.LEAVE_GAME.Dispatch();
			TitleController.Instance.RestartGame();
		}
		
		public void OnStartGame(ISignalParameters parameters = null)
		{
			StartGame();

			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();
		}
		
		private void PauseGame(ISignalParameters parameters = null)
		{
			state = GameState.PAUSE;
		}
		
		private void ResumeGame(ISignalParameters parameters = null)
		{
			state = GameState.PLAYING;
		}
		
		public void StartGame()
		{

			
			// Palayok is hidden first and shown again below only if bought, so each session starts
			// from the purchase flag.
			Palayok.gameObject.SetActive(false);

			AdManager.Instance.HideAdBanner();
			state = GameState.START;
			currentScore = 0;
			// Starting coins come from the saved total, or 50 when none has been stored.
			currentCoins = PlayerPrefs.GetInt ("STORED_COINS", 50);

			currentMark = 0;
			currentBenchmarkScore = 0;
			bonusModifier = 1;

			if (PalayokBought)
			{
				Palayok.gameObject.SetActive(true);
			}

			GameSignals.UPDATE_SCORE.ClearParameters();
			GameSignals.UPDATE_SCORE.AddParameter("data",currentScore);
			GameSignals.UPDATE_SCORE.Dispatch();

			GameSignals.UPDATE_COINS.ClearParameters();
			GameSignals.UPDATE_COINS.AddParameter("data",currentCoins);
			GameSignals.UPDATE_COINS.Dispatch();
		
			state = GameState.PLAYING;

			GameSignals.REQUEST_SOUND_BGM.ClearParameters();
			GameSignals.REQUEST_SOUND_BGM.AddParameter("requestbgm","ingame");
			GameSignals.REQUEST_SOUND_BGM.Dispatch();

			// Each start hook is called directly through a static Instance, so these controllers
			// must exist when a game starts; Bantay alone is checked for null.
			TitleController.Instance.GameStartup();
			
			OptionController.Instance.OnStartGamex();
			
			GameHudController.Instance.OnSTartGamex();
			
			HungerBarController.Instance.OnSTartGAmex();
			
			ResultController.Instance.HideResultScreenX();
			
			ItemSpawner.Instance.OnStartGamex();
			
			TamadController.Instance.ToogleGameStartx();

			if(Game.Bantay.Instance != null)
			{
				Game.Bantay.Instance.OnStartGamex();
			}

			CoinInformer.Instance.StartGame();
			AndroidSoftKey.Instance.SetCurrentPanel (AndroidSoftKey.Panel.INGAME_PLAYING);
		}
		#endregion
	}
}
