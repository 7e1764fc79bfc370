/*
 * Turns vertical drags of the first touch into changes to a tk2d scroll area's value. After the
 * touch ends, it keeps scrolling the same way until the stored drag force runs down.
 */
using UnityEngine;

public class DragScroll : MonoBehaviour
{
	[SerializeField]
	tk2dUIScrollableArea 	scroll;

	private float 			val;
	private float 			initYPos;
	private float 			dragForce;
	private bool 			isSwipeUp;
	private bool 			isSwipeDown;
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
		{
			// val restarts from the area's current value on each new touch.
			val = scroll.Value;
			initYPos = Input.GetTouch(0).position.y;
		}
		else if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Stationary)
		{
			initYPos = Input.GetTouch(0).position.y;
		}
		else if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
		{
			// The finger must be more than two pixels from initYPos. initYPos stays fixed while
			// moving, so a finger 100 pixels away adds 0.05 every frame.
			if(initYPos < Input.GetTouch(0).position.y - 2)
			{
				dragForce = Input.GetTouch(0).position.y - initYPos;
				val += 0.0005f * dragForce;
				scroll.Value = val;
				isSwipeDown = true;
				isSwipeUp = false;
			}
			else if(initYPos > Input.GetTouch(0).position.y + 2)
			{
				dragForce = initYPos - Input.GetTouch(0).position.y;
				val -= 0.0005f * dragForce;
				scroll.Value = val;
				isSwipeUp = true;
				isSwipeDown = false;
			}
			
			else 
			{
				
			}
		}
		else if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
		{	
			initYPos = 0;
		}
		
		// initYPos is reset to 0 only when a touch ends, so the last drag carries on between
		// touches until its force has run out.
		if(dragForce > 0 && initYPos == 0)
		{
			if(isSwipeUp)
			{
				val -= 0.0005f * dragForce;
			}
			else if(isSwipeDown)
			{
				val += 0.0005f * dragForce;
			}
			// Force drops by one per second of frame time, so a 100-pixel drag coasts about 100
			// seconds.
			dragForce -= Time.deltaTime;
			
			scroll.Value = val;
		}
	}
}
