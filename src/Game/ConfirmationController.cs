/*
 * Shows a yes/no confirmation panel whose OK action is chosen by a string key held in callBack.
 * OnRequestConfirm copies the message and key from signal parameters and shows the view. The OK
 * handler wired in Start matches that key: "PurchaseCostume" starts the encode on APIRestoreButton
 * and "ExitGame" quits the application, and then the view is hidden and the key cleared. The No
 * button and CloseManual both clear the key, hide the view and request the click sound effect.
 * Awake publishes the component through the static Instance.
 */
using UnityEngine;
using Common.Signal;
namespace Game
{
	public class ConfirmationController : MonoBehaviour 
	{
		#region Member variables
		[SerializeField]
		private GameObject view;
		[SerializeField]
		private tk2dUIItem OkButton;
		[SerializeField]
		private tk2dUIItem NoButton;

		[SerializeField]
		private tk2dTextMesh Msg;

		/// <summary>
		/// Action key for the OK button, compared case-sensitively with string.Equals; only
		/// OnRequestConfirm sets it, and every close path resets it to null.
		/// </summary>
		private string callBack;
		private static ConfirmationController _instance = null;
		#endregion

		#region Properties
		public static ConfirmationController Instance
		{
			get
			{
				return _instance;
			}
		}
		#endregion
		public void CloseManual()
		{
			callBack = null;
			view.SetActive(false);

			// The shared signal object is cleared before adding, so parameters left from an
			// earlier dispatch do not ride along with this one.
			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();
		}

		#region Unity Methods
		private void Awake()
		{
			_instance = this;
		}

		public bool IsPanelActive()
		{
			return view.activeInHierarchy;
		}

		// Use this for initialization
		private void Start()
		{
			OkButton.OnClick += delegate() 
			{
				if (callBack.Equals("PurchaseUpgrade") == true)
				{	
				}
				else if(callBack.Equals("PurchaseCostume") == true)
				{
					Debug.LogError("Bought Costume");
					APIRestoreButton.Instance.StartEncode();
				}
				else if (callBack.Equals("ExitGame") == true)
				{
					Application.Quit();
				}

				view.SetActive(false);
				callBack = null;
			};

			NoButton.OnClick += delegate() 
			{
				callBack = null;
				view.SetActive(false);

				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();
			};
		}

		private void OnDestroy()
		{
			
		}
		#endregion

		#region Methods
		private void OnRequestConfirm(ISignalParameters parameters = null)
		{
			if (parameters.HasParameter("requestcallback") == true)
			{
				Msg.text = parameters.GetParameter("message").ToString();
				callBack = parameters.GetParameter("requestcallback").ToString();
				view.SetActive(true);
			}
		}
		#endregion
	}
}
