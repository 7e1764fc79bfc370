/*
 * Subscribes in Awake to the signal named in the inspector. Each time the signal fires, it sets
 * every target active or inactive according to the activate flag and ignores the signal's
 * parameters.
 */
using UnityEngine;
using Common.Signal;

namespace Game
{
	
	/**
	 * A script that enables or disables GameObjects when a signal is received.
	 */
	public class SetActiveOnSignal : MonoBehaviour
	{

		[SerializeField]
		private string signalName;

		[SerializeField]
		private GameObject[] targets;

		[SerializeField]
		private bool activate = true;
		
		private Signal signal;

		void Awake()
		{
			Assertion.AssertNotEmpty(signalName);
			Assertion.Assert(targets.Length > 0);
			
			signal = GameSignals.GetSignal(signalName);
			
			signal.AddListener(OnDispatch);
		}

		void OnDestroy()
		{
			// Unsubscribes so that the destroyed component is no longer called.
			signal.RemoveListener(OnDispatch);
		}

		private void OnDispatch(ISignalParameters parameters)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i].SetActive(activate);
			}
		}

	}

}
