/*
 * Replaces the scene's global skybox material with the configured one whenever the named signal
 * fires, subscribing in Awake and unsubscribing in OnDestroy.
 */
using UnityEngine;
using Common.Signal;

namespace Game
{
	public class SetSkyboxOnSignal : MonoBehaviour 
	{
		[SerializeField]
		private Material skyboxMaterial;

		[SerializeField]
		private string signalName;

		private Signal signal;
		
		void Awake()
		{
			Assertion.AssertNotNull(skyboxMaterial);
			
			signal = GameSignals.GetSignal(signalName);
			signal.AddListener(SetSkybox);
		}
		
		void OnDestroy()
		{
			signal.RemoveListener(SetSkybox);
		}
		
		private void SetSkybox(ISignalParameters parameters)
		{
			RenderSettings.skybox = skyboxMaterial;
	       }
	}


}
