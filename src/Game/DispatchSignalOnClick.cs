using UnityEngine;


namespace Game {
	/// <summary>
	/// Sends a UI signal by its name when the tk2dUIItem on this object is clicked, with one
	/// optional parameter, such as "toggle" "True".
	/// </summary>
	public class DispatchSignalOnClick : MonoBehaviour {
		[SerializeField]
		private string signalToDispatch;

		[SerializeField]
		private string parameterKey;

		[SerializeField]
		private string parameterValue;

		private void Awake() {
			Assertion.AssertNotEmpty(signalToDispatch);
		}

		private void Start() {
			GetComponent<tk2dUIItem>().OnClick += Dispatch;
		}

		private void Dispatch() {
			Common.Signal.Signal signal = GameSignals.GetSignal(signalToDispatch);
			signal.ClearParameters();
			if (!string.IsNullOrEmpty(parameterKey)) {
				signal.AddParameter(parameterKey, parameterValue);
			}
			signal.Dispatch();
		}
	}
}
