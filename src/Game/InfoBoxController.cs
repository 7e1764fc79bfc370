/*
 * Shows a popup with the text of INFORM_PLAYER's "infomsg" parameter and hides it again. Opening
 * selects the POPUP soft-key panel and turns off CoinInformer's box collider, and every close path
 * turns the collider back on. Listeners and Instance are set in Start, so a signal sent before
 * Start runs is not received.
 */
using UnityEngine;
using Common.Signal;

namespace Game
{
	public class InfoBoxController : MonoBehaviour 
	{
		private static InfoBoxController _instance;
		public static InfoBoxController Instance{get{return _instance;}}

		[SerializeField]
		private GameObject view;

		[SerializeField]
		private tk2dUIItem OkButton;

		[SerializeField]
		private tk2dTextMesh Msg;

		// Use this for initialization
		void Start () 
		{
			_instance = this;
			GameSignals.INFORM_PLAYER.AddListener(OnInformPlayer);
			GameSignals.CLOSE_INFO.AddListener(CloseToggle);

			// The OK button and CLOSE_INFO close the popup the same way, with a click sound and a
			// step back to the previous soft-key panel. closePanel only hides the popup and
			// restores the collider.
			OkButton.OnClick += () =>
			{
				view.SetActive(false);
				CoinInformer.Instance.ToggleBoxCollider(true);

				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();

				AndroidSoftKey.Instance.GoToPrevPanel();
			};
		}
		public bool isPanelActive()
		{
			return view.activeInHierarchy;
		}
		public void closePanel()
		{
			CoinInformer.Instance.ToggleBoxCollider(true);
			view.SetActive(false);
		}
		void OnDestroy()
		{
			GameSignals.CLOSE_INFO.RemoveListener(CloseToggle);
			GameSignals.INFORM_PLAYER.RemoveListener(OnInformPlayer);
		}

		void CloseToggle(ISignalParameters parameters)
		{
			view.SetActive(false);
			CoinInformer.Instance.ToggleBoxCollider(true);

			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();

			AndroidSoftKey.Instance.GoToPrevPanel();
		}

		void OnInformPlayer(ISignalParameters parameters)
		{
			// A signal without "infomsg" leaves the popup as it is.
			if(parameters.HasParameter("infomsg"))
			{
				AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.POPUP);
				Msg.text = parameters.GetParameter("infomsg").ToString();
				view.SetActive(true);
				CoinInformer.Instance.ToggleBoxCollider(false);
			}
		}
	}

}
