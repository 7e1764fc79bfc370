/*
 * Logs a fixed number as an error when the component starts.
 */
using UnityEngine;

namespace Game 
{
	public class InAppManager : MonoBehaviour {
		
		void Start () {
			Debug.LogError(1231312312);
		}
	}
}
