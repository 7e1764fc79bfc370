/*
 * Drives the settings and credits panels. On start it reads the saved BGM and SFX flags from
 * PlayerPrefs, sets the on/off labels and the facing of the switch sprites, then subscribes to
 * game signals. The toggle handlers flip the sprites, swap the labels and dispatch a state update
 * with -1. The panel handlers show or hide the view and switch the soft-key panel, coin display
 * and ad banner. OnText and OffText indexes 0 and 2 belong to BGM, 1 and 3 to SFX.
 */
using UnityEngine;
using System;


namespace Game
{	
	public class SettingController : MonoBehaviour
	{
		#region Unity API

		void Start()
		{

			// An unset key defaults to 1 and counts as on; any other stored value shows the off
			// labels.
			if (PlayerPrefs.GetInt("isBGMOn", 1) == 1)
			{
				OnText[0].SetActive(true);
				OffText[0].SetActive(false);
				OnText[2].SetActive(true);
				OffText[2].SetActive(false);
			}
			else
			{
				OnText[0].SetActive(false);
				OffText[0].SetActive(true);
				OnText[2].SetActive(false);
				OffText[2].SetActive(true);
			}

			if (PlayerPrefs.GetInt("isSFXOn", 1) == 1)
			{
				OnText[1].SetActive(true);
				OffText[1].SetActive(false);
				OnText[3].SetActive(true);
				OffText[3].SetActive(false);
			}
			else
			{
				OnText[1].SetActive(false);
				OffText[1].SetActive(true);
				OnText[3].SetActive(false);
				OffText[3].SetActive(true);
			}

			// Multiplying the flag by the base x scale mirrors the switch when the flag is -1: a
			// scale.x of 2 becomes -2. Both game-side sprites take their base from ToggleBGM and
			// ToggleSFX.
			ToggleBGM.transform.localScale = new Vector3(PlayerPrefs.GetInt("isBGMOn", 1) * ToggleBGM.scale.x, 1, 1);
			ToggleSFX.transform.localScale = new Vector3(PlayerPrefs.GetInt("isSFXOn", 1) * ToggleSFX.scale.x, 1, 1);
			ToggleBGMGame.transform.localScale = new Vector3(PlayerPrefs.GetInt("isBGMOn", 1) * ToggleBGM.scale.x, 1, 1);
			ToggleSFXGame.transform.localScale = new Vector3(PlayerPrefs.GetInt("isSFXOn", 1) * ToggleSFX.scale.x, 1, 1);

			// Each listener added here is removed in OnDestroy.
			GameSignals.TOGGLE_SETTING.AddListener(OnToggleSetting);
			GameSignals.TOGGLE_CREDITS.AddListener(OnToggleCredits);
			GameSignals.TOGGLE_BGM.AddListener(OnToggleBGM);
			GameSignals.TOGGLE_SFX.AddListener(OnToggleSFX);
		}
		
		void OnDestroy()
		{
			GameSignals.TOGGLE_SETTING.RemoveListener(OnToggleSetting);
			GameSignals.TOGGLE_CREDITS.RemoveListener(OnToggleCredits);
			GameSignals.TOGGLE_BGM.RemoveListener(OnToggleBGM);
			GameSignals.TOGGLE_SFX.RemoveListener(OnToggleSFX);
		}
		#endregion Unity API
		
		#region Event listener
		void OnToggleCredits( Common.Signal.ISignalParameters parameters )
		{
			if( parameters.HasParameter("toggle") )
			{
				// The view's state is the inverse of "toggle": "True" hides the settings view.
				// Boolean.Parse throws unless the value's text is a boolean literal.
				view.SetActive(!Boolean.Parse(parameters.GetParameter("toggle").ToString()));

				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();

                // activeInHierarchy also depends on the parents, so under a hidden parent the
                // CREDITS panel is chosen.
                if (view.activeInHierarchy)
                {
                    AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.OPTION);
                }
                else
                {
                    AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.CREDITS);
                }
			}
		}

		void OnToggleBGM( Common.Signal.ISignalParameters parameters )
		{
			// Negating the current x scale flips the switch without reading the saved flag.
			ToggleBGM.transform.localScale = new Vector3( -1f * ToggleBGM.transform.localScale.x, 1f, 1f);
			ToggleBGMGame.transform.localScale = new Vector3( -1f * ToggleBGMGame.transform.localScale.x, 1f, 1f);

			// The labels are chosen from the stored value, which is unchanged in this method. A
			// stored -1 (off) shows the On labels, meaning the new state.
			if( PlayerPrefs.GetInt("isBGMOn",1) == -1 )
			{

				OnText[0].SetActive(true);
				OffText[0].SetActive(false);
				OnText[2].SetActive(true);
				OffText[2].SetActive(false);
			}
			else
			{
				OnText[0].SetActive(false);
				OffText[0].SetActive(true);
				OnText[2].SetActive(false);
				OffText[2].SetActive(true);
			}

			GameSignals.UPDATE_BGM_STATE.ClearParameters();
			// The dispatch always carries -1 as the state, whatever the current setting.
			GameSignals.UPDATE_BGM_STATE.AddParameter("state", -1);
			GameSignals.UPDATE_BGM_STATE.Dispatch();
		}

		void OnToggleSFX( Common.Signal.ISignalParameters parameters )
		{
			ToggleSFX.transform.localScale = new Vector3( -1f * ToggleSFX.transform.localScale.x, 1f, 1f);
			ToggleSFXGame.transform.localScale = new Vector3( -1f * ToggleSFXGame.transform.localScale.x, 1f, 1f);

			// Mirrors the BGM branch: a stored -1 shows the SFX On labels.
			if( PlayerPrefs.GetInt("isSFXOn",1) == -1 )
			{
				OnText[1].SetActive(true);
				OffText[1].SetActive(false);
				OnText[3].SetActive(true);
				OffText[3].SetActive(false);
			}
			else
			{
				OnText[1].SetActive(false);
				OffText[1].SetActive(true);
				OnText[3].SetActive(false);
				OffText[3].SetActive(true);
			}

			GameSignals.UPDATE_SFX_STATE.ClearParameters();
			GameSignals.UPDATE_SFX_STATE.AddParameter("state", -1);
			GameSignals.UPDATE_SFX_STATE.Dispatch();
		}

		void OnToggleSetting( Common.Signal.ISignalParameters parameters )
		{
			if( parameters.HasParameter("toggle") )
			{
				// Unlike credits, "True" here shows the view.
				view.SetActive(Boolean.Parse(parameters.GetParameter("toggle").ToString()));

                if (view.activeInHierarchy)
                {
                    // An open view hides the coin display and shows the banner. Closing it
                    // restores the coin display and the title panel.
                    CoinInformer.Instance.Toggle(false);
                    AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.OPTION);
                    AdManager.Instance.ShowAdBanner();
                }
                else
                {
                    CoinInformer.Instance.Toggle(true);
                    AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.TITLE);
                    AdManager.Instance.HideAdBanner();
                }
			}
		}

		#endregion Event listener
		
		#region Properties
		[SerializeField]
		private GameObject	view;
		[SerializeField]
		private tk2dSprite	ToggleBGM;
		[SerializeField]
		private tk2dSprite	ToggleSFX;
		[SerializeField]
		private tk2dSprite	ToggleBGMGame;
		[SerializeField]
		private tk2dSprite	ToggleSFXGame;
		[SerializeField]
		private GameObject[] OnText;
		[SerializeField]
		private GameObject[] OffText;
		#endregion Properties
	}
}
