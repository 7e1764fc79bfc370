/*
 * On each click of its tk2d button, requests the click sound and then dispatches RESTART_GAME, in
 * that order.
 */
using UnityEngine;

namespace Game 
{
	public class RestartOnPress : MonoBehaviour {
		
		tk2dUIItem me_button;
		string log;
		void Start () {
			me_button = GetComponent<tk2dUIItem>();
			me_button.OnClick += () => {
				Dispatch();
			};
		}

		void Dispatch()
		{
			GameSignals.REQUEST_SOUND_SFX.ClearParameters();
			GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
			GameSignals.REQUEST_SOUND_SFX.Dispatch();	
			
			GameSignals.RESTART_GAME.Dispatch();
		}	
	}
}
