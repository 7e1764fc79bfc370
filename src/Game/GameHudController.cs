/*
 * Controls the in-game HUD: the power-up icons, the pause button and the hunger meter.
 * GameController.StartGame calls OnSTartGamex, which shows the view and stacks one icon for each
 * power-up flag set in PlayerPrefs. On END_GAME the meter turns red and shakes, and after two
 * seconds it is restored and the view hidden. LEAVE_GAME hides the view at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Signal;



namespace Game
{
	public class GameHudController : MonoBehaviour 
	{
		#region Constants
		private const string CLOSED = "Closed";
		#endregion

		#region Member variables
		private static GameHudController _instance = null;
		[SerializeField]
		private tk2dClippedSprite hungerbar_fill;

		[SerializeField]
		private GameObject view;
		[SerializeField]
		private GameObject[] powerUpIcon;


		[SerializeField]
		private GameObject pauseBtn;
		[SerializeField]
		private tk2dSprite hungerMeterIcon;
		[SerializeField]
		private GameObject hungerMeterBar;

		Vector3 InitPowerUp1Pos;
		#endregion

		#region Properties
		public static GameHudController Instance
		{
			get
			{
				return _instance;
			}
		}
		#endregion

		#region Unity Methods
		private void Awake()
		{
			_instance = this;
			GameSignals.LEAVE_GAME.AddListener(OnLeaveGame);
			GameSignals.END_GAME.AddListener(OnEndGame);
			// The first icon's scene position is captured once as the top slot for stacking;
			// powerUpIcon needs an entry at Awake and three for the show methods.
			InitPowerUp1Pos = powerUpIcon[0].transform.position;
		}
		
		private void OnDestroy()
		{
			GameSignals.END_GAME.RemoveListener(OnEndGame);
			GameSignals.LEAVE_GAME.RemoveListener(OnLeaveGame);
			
		}
		#endregion

		#region Methods

		public void HideHUD()
		{
			view.SetActive (false);
		}

		public void ShowHUD()
		{
			powerUpIcon[0].SetActive(false);
			powerUpIcon[1].SetActive(false);
			powerUpIcon[2].SetActive(false);

			// A full 0..1 clip rect shows the whole fill sprite, so the meter starts full; icons
			// and the pause button stay hidden until OnSTartGamex.
			hungerbar_fill.ClipRect = new Rect(0,0,1,1);
			hungerMeterIcon.color = Color.white;
			hungerMeterBar.transform.localScale = Vector3.one;
			
			pauseBtn.SetActive(false);
			view.SetActive (true);
		}
		private void OnLeaveGame(ISignalParameters parameters = null)
		{
			view.SetActive(false);
		}

		public void OnLeaveGamex()
		{
			view.SetActive(false);
		}
		
		public void OnSTartGamex()
		{
			view.SetActive(true);
			
			pauseBtn.SetActive(true);
			// count is the number of icons already placed, and each active icon sits 0.85 units
			// below the previous one. With only is_active and ggs_active set, icon 1 takes the top
			// slot and icon 2 sits 0.85 below it.
			int count = 0;
			if(PlayerPrefs.GetInt("sg_active",0) == 1)
			{
				powerUpIcon[0].SetActive(true);
				powerUpIcon[0].transform.position = InitPowerUp1Pos + Vector3.down*count*0.85f;
				count++;
			}
			else
			{
				powerUpIcon[0].SetActive(false);
			}
			
			if(PlayerPrefs.GetInt("is_active",0) == 1)
			{
				powerUpIcon[1].SetActive(true);
				powerUpIcon[1].transform.position = InitPowerUp1Pos + Vector3.down*count*0.85f;
				count++;
			}
			else
			{
				powerUpIcon[1].SetActive(false);
			}
				
			if(PlayerPrefs.GetInt("ggs_active",0) == 1)
			{
				powerUpIcon[2].SetActive(true);
				powerUpIcon[2].transform.position = InitPowerUp1Pos + Vector3.down*count*0.85f;
				count++;
			}
			else
			{
				powerUpIcon[2].SetActive(false);
			}
		}

		private void OnPauseGame(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("toggle") == true)
			{
				if (bool.Parse(parameters.GetParameter("toggle").ToString())== true)
				{
					view.SetActive(false);
				}
				else 
				{
					view.SetActive(true);
				}
			}
		}

		private void OnEndGame(ISignalParameters parameters = null)
		{
			pauseBtn.SetActive(false);

			iTween.ShakeScale(hungerMeterBar,iTween.Hash("x",0.125f, "y", 0.125f,"z",0f,"time",1f,"delay",0f,"easetype","linear"));
			hungerMeterIcon.color = Color.red;

			StartCoroutine(DelayHide());
		}

		IEnumerator DelayHide()
		{
			// The 2-second wait matches the delay in GameController.DelayResults, so the HUD hides
			// as the results are sent.
			yield return new WaitForSeconds(2.0f);
			hungerbar_fill.ClipRect = new Rect(0,0,1,1);
			hungerMeterIcon.color = Color.white;
			hungerMeterBar.transform.localScale = Vector3.one;
			
			pauseBtn.SetActive(true);
			view.SetActive(false);
		}
		#endregion
	}
}
