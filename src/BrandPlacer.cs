/*
 * Moves an ad bird 5 units left when a game starts; once it arrives, a tap during PLAYING grants 5
 * coins and flies it back to where it began. START_GAME starts FlyIn and a tap starts FlyOut. Both
 * coroutines share flightPercentage as their 0 to 1 progress and reset it to 0 at the end, so the
 * next flight starts from the beginning. The collider is enabled only when FlyIn finishes.
 */
using UnityEngine;
using System.Collections;

public class BrandPlacer : MonoBehaviour {
	
	Vector3 initPos;
	Vector3 curPos;
	[SerializeField]
	float flightPercentage; // 0 - 1 // 0% - 100%

	BoxCollider me_collider;
	tk2dUIItem me_button;
	tk2dUISpriteAnimator adBird_anim;
	
	[SerializeField]
	tk2dSprite adImage;
	tk2dSprite adBird;
	float flyInSpeed = 5;
	// Use this for initialization
	void Start () {
	
		adBird= GetComponent<tk2dSprite>();
		adBird_anim = GetComponent<tk2dUISpriteAnimator>();
		me_button = GetComponent<tk2dUIItem>();
		me_collider = GetComponent<BoxCollider>();
		
		initPos = transform.localPosition;
		Game.GameSignals.START_GAME.AddListener(OnStartGame);
		
		me_button.OnClick += OnClick;
		// Flight target in local space: 5 units left of the placed position.
		curPos = initPos - (Vector3.right * 5);
	}
	
	void OnDestroy()
	{
		Game.GameSignals.START_GAME.RemoveListener(OnStartGame);	
	}
	void OnStartGame( Common.Signal.ISignalParameters parameters)
	{
		StartCoroutine(FlyIn());
	}
	void OnClick()
	{
		if(Game.GameController.Instance.GetCurrentState() == Game.GameController.GameState.PLAYING)
		{
			Game.GameSignals.ADD_COINS.ClearParameters();
			Game.GameSignals.ADD_COINS.AddParameter("data", 5);
			Game.GameSignals.ADD_COINS.Dispatch();
			
			// With the collider off the bird can't be tapped again, so the 5 coins are granted
			// once per visit.
			me_collider.enabled = false;
			
			StartCoroutine(FlyOut());
		}
	}
	IEnumerator FlyIn()
	{
		adBird.scale = new Vector3(-1,1,1);
		
		// Progress advances only in PLAYING, so pausing freezes the flight.
		while(flightPercentage < 1)
		{
			if(Game.GameController.Instance.GetCurrentState() == Game.GameController.GameState.PLAYING)
			{
				transform.localPosition = Vector3.Lerp(initPos,curPos,flightPercentage);	
				
				// Progress slows near the end. At 0.08 per second, reaching 0.85 takes about 10.6
				// s, and the last 0.15 at 0.05 per second takes 3 s more.
				if(flightPercentage > 0.85f)
					flightPercentage += Time.deltaTime * 0.05f;
				else
					flightPercentage += Time.deltaTime * 0.08f;
			}
			yield return new WaitForEndOfFrame();
		}
		me_collider.enabled = true;
		
		flightPercentage = 0f;
	}
	IEnumerator FlyOut()
	{
		adBird.scale = new Vector3(1,1,1);
		
		// Unlike FlyIn, this loop advances in any game state.
		while(flightPercentage < 1)
		{	
			transform.localPosition = Vector3.Lerp(curPos,initPos,flightPercentage);	
			if(flightPercentage > 0.85f)
				flightPercentage += Time.deltaTime * 0.05f;
			else
				flightPercentage += Time.deltaTime * 0.08f;
			yield return new WaitForEndOfFrame();
		}
		me_collider.enabled = false;
		
		flightPercentage = 0f;
	}
}
