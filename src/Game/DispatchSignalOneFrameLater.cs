/*
 * Sends the configured signal through GameSignals once, one frame after Awake, by starting a
 * coroutine that yields null before dispatching.
 */
using UnityEngine;

namespace Game {
	using System.Collections;

	public class DispatchSignalOneFrameLater : MonoBehaviour {
		[SerializeField]
		private string signalToDispatch;

		private void Awake() {
			Assertion.AssertNotEmpty(signalToDispatch);
			StartCoroutine(Dispatch());
		}

		private IEnumerator Dispatch() {
			yield return null;
			GameSignals.Dispatch(signalToDispatch);
		}
	}
}
