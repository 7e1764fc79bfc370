/*
 * Sends the configured signal through GameSignals each time a collider enters this trigger;
 * subclasses can override Dispatch to react differently.
 */
using UnityEngine;


namespace Game {
	public class DispatchSignalOnTriggerEnter : MonoBehaviour {
		[SerializeField]
		private string signalToDispatch;

		private void Awake() {
			Assertion.AssertNotEmpty(signalToDispatch);
		}

		private void OnTriggerEnter(Collider collider) {
			Dispatch(collider);
		}

		protected virtual void Dispatch(Collider collider) {
			GameSignals.Dispatch(signalToDispatch);
		}
	}
}
