/*
 * On start, this loops a one-second linear scale from 1.25 back to the object's own size.
 */
using UnityEngine;

public class Pulsating : MonoBehaviour 
{
	void Start () {
	
		iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 1.25f, "y", 1.25f, "z", 0f, "time",1, "delay",0f, "easetype", "linear","looptype", "loop"));
	}
	

}
