/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class GuavaController : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
