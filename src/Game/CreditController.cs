/*
 * Shows and hides the credits panel and keeps the ad banner opposite to it, hidden while credits
 * are visible and shown once they close. OpenCredits resets the scroll to its start, marks CREDITS
 * as the current soft-key panel and shows the view. The TOGGLE_CREDITS signal, listened to from
 * Start until OnDestroy, sets visibility from its "toggle" parameter. Both paths play the click
 * sound.
 */
using UnityEngine;
using Common.Signal;
namespace Game
{
	public class CreditController : MonoBehaviour 
	{

		#region Member variables
		[SerializeField]
		private GameObject view;
		[SerializeField]
		private GameObject creditContent;
		[SerializeField]
		private tk2dUIScrollableArea scroll;
		#endregion

		#region Unity Methods
		// Use this for initialization
		private void Start()
		{
			GameSignals.TOGGLE_CREDITS.AddListener(OnToggleCredits);
		}

		private void OnDestroy()
		{
			GameSignals.TOGGLE_CREDITS.RemoveListener(OnToggleCredits);
		}
		#endregion

		#region Methods
		private void OnToggleCredits(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("toggle") == true)
			{
				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();
				
				// bool.Parse accepts only "true" or "false" text in any letter case and throws on
				// anything else.
				view.SetActive(bool.Parse(parameters.GetParameter("toggle").ToString()));

				// The banner follows activeInHierarchy rather than the parsed flag, so an inactive
				// parent makes the banner show even when toggle was true.
				if (view.activeInHierarchy == true)
				{
					AdManager.Instance.HideAdBanner();
				}
				else
				{
					AdManager.Instance.ShowAdBanner();
				}
			}
		}

		public void OpenCredits()
		{
			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();

			scroll.Value = 0.0f;
			AndroidSoftKey.Instance.SetCurrentPanel (AndroidSoftKey.Panel.CREDITS);
			view.SetActive (true);
			AdManager.Instance.HideAdBanner();
		}
		#endregion
	}
}
