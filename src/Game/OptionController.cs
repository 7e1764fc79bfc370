/*
 * Runs the pause menu. PAUSE_GAME's "toggle" shows or hides it, while LEAVE_GAME, RESTART_GAME,
 * SHOW_RESULTS and the public start and leave hooks hide it. During PLAYING a coroutine asks
 * Android's TelephonyManager for the call state once a second. A newly ringing phone pauses the
 * game and dispatches OPEN_MOUTH, and so does regaining focus after losing it mid-game. Start
 * subscribes the signal handlers and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections;
using Common.Signal;

namespace Game
{
	public class OptionController : MonoBehaviour 
	{
		private static OptionController _instance;
		public static OptionController Instance{get{ return _instance;}}


		[SerializeField]
		public GameObject view;

		[SerializeField]
		public GameObject pauseButton;

		bool isPaused;

		/// <summary>
		/// Latch that lets a ringing call pause the game only once; it clears when the call state
		/// returns to idle.
		/// </summary>
		bool phoneRang;

		//Telephone detector

		int output;
		string deviceId;
		AndroidJavaObject TM;

		void Start()
		{
			Application.runInBackground = true; 
			_instance = this;
			GameSignals.PAUSE_GAME.AddListener(OnPauseGame);
			GameSignals.LEAVE_GAME.AddListener(OnLeaveGame);
			GameSignals.RESTART_GAME.AddListener(OnLeaveGame);
			GameSignals.SHOW_RESULTS.AddListener(OnEndGame);

			TM = new AndroidJavaObject("android.telephony.TelephonyManager");
			StartCoroutine(CheckForTelephony());
		}
		void OsnGUI()
		{
			if(GUI.Button(new Rect (500,500,100,100), deviceId))
			{}
		}
			IEnumerator CheckForTelephony()
			{
				while (true) 
				{
					if (GameController.Instance.GetCurrentState () == GameController.GameState.PLAYING)
					{
						// Android call states are 0 idle, 1 ringing and 2 off-hook; state 2 leaves
						// the latch unchanged.
						output = TM.Call<int>("getCallState");
						switch (output) 
						{
						case 1:
							if (!phoneRang)
							{
								Debug.Log ("Phone is Ringing");
								GameSignals.PAUSE_GAME.ClearParameters();
								GameSignals.PAUSE_GAME.AddParameter("toggle",true);
								GameSignals.PAUSE_GAME.Dispatch();
								GameSignals.OPEN_MOUTH.Dispatch ();
								phoneRang = true;
							}
							break;
						case 0:
							phoneRang = false;
							break;
						}
					}
				// The wait sits outside the state check, so the loop repeats once a second in
				// every game state.
				yield return new WaitForSeconds (1f);
				}
			}


		void OnDestroy()
		{
			GameSignals.PAUSE_GAME.RemoveListener(OnPauseGame);
			GameSignals.LEAVE_GAME.RemoveListener(OnLeaveGame);
			GameSignals.RESTART_GAME.RemoveListener(OnLeaveGame);
			GameSignals.SHOW_RESULTS.RemoveListener(OnEndGame);
		}

		public void OnStartGamex()
		{
			view.SetActive(false);
		}
		void OnLeaveGame(ISignalParameters parameters)
		{
			view.SetActive(false);
		}
		public void OnLeaveGamex()
		{
			view.SetActive(false);
		}
		void OnPauseGame(ISignalParameters parameters)
		{
			if(parameters.HasParameter("toggle"))
			{
				// A true toggle shows the menu, hides the pause button and the coin display, and
				// selects INGAME_PAUSE. False reverses this and selects INGAME_PLAYING.
				view.SetActive(bool.Parse(parameters.GetParameter("toggle").ToString()));
				pauseButton.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
				
				if(view.activeInHierarchy)
				{
					CoinInformer.Instance.Toggle(false);
					AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_PAUSE);
				}
				else 
				{
					CoinInformer.Instance.Toggle(true);
					
					
					AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_PLAYING);
				}
			}
		}

		/// <summary>
		/// Losing focus only sets isPaused, and the pause is dispatched on regaining focus. Both
		/// steps need the PLAYING state.
		/// </summary>
		void OnApplicationFocus(bool focusStatus)
		{
			if(GameController.Instance.GetCurrentState()==GameController.GameState.PLAYING)
			{
				if(!isPaused && !focusStatus)
				{
					isPaused = true;
				}
				else if(isPaused && focusStatus)
				{

					isPaused = false;
					GameSignals.PAUSE_GAME.ClearParameters();
					GameSignals.PAUSE_GAME.AddParameter("toggle",true);
					GameSignals.PAUSE_GAME.Dispatch();
					GameSignals.OPEN_MOUTH.Dispatch();
				}
			}

		}

		void OnEndGame(ISignalParameters parameters)
		{
			view.SetActive(false);
		}
	}

}
