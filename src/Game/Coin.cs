/*
 * A pooled falling coin that grants one coin when tapped, swiped, or touched by an object tagged
 * or named Dog during PLAYING. GetCoin dispatches ADD_COINS and a sound request, then plays Coin
 * Get, and AnimDone_CoinGet deactivates the object when that clip completes. OnEnable resets
 * collider, clip and scale so a reused instance starts fresh. End, leave and restart signals
 * deactivate every listening coin.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	public class Coin : MonoBehaviour {
		
		protected tk2dSpriteAnimator coin_Anim;
		protected BoxCollider coin_collider;
		private float fallSpeed = 2f;

		private tk2dUIItem me_Item;
		private int minCoinValue = 1;
		
		private GameController gc;
		
		void Awake()
		{
			coin_collider = GetComponent<BoxCollider>();	
			coin_Anim = GetComponent<tk2dSpriteAnimator>();
			coin_Anim.AnimationCompleted = AnimDone_CoinGet;
		}
		void Start () {
			
			gc = GameController.Instance;
			GameSignals.PAUSE_GAME.AddListener(OnPause);
			GameSignals.END_GAME.AddListener(Reset);
			GameSignals.LEAVE_GAME.AddListener(Reset);
			GameSignals.RESTART_GAME.AddListener(Reset);
			me_Item = gameObject.GetComponent<tk2dUIItem>();
			me_Item.OnClick += () => {
				GetCoin();
			};
		}
		
		public void CoinSwipeHit(){
			GetCoin();
		}

		void OnEnable()
		{
			
			
			coin_collider.enabled = true;
			coin_Anim.Play("Coin");
			transform.localScale = new Vector3(1,1,1);
			
		}
		
		void OnDestroy()
		{
			GameSignals.PAUSE_GAME.RemoveListener(OnPause);
			GameSignals.END_GAME.RemoveListener(Reset);
			GameSignals.LEAVE_GAME.RemoveListener(Reset);
			GameSignals.RESTART_GAME.RemoveListener(Reset);
		}
		
		void OnPause(Common.Signal.ISignalParameters parameters)
		{
		}
		
		void AdjustFallSpeed(Common.Signal.ISignalParameters parameters)
		{
			// newval is parsed from its string form as a float, the new fall speed in units per
			// second.
			fallSpeed = float.Parse(parameters.GetParameter("newval").ToString());
		}
		
		void Reset(Common.Signal.ISignalParameters parameters)
		{	
			this.gameObject.SetActive(false);
		}
		
		void GetCoin()
		{
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				GameSignals.ADD_COINS.ClearParameters();
				GameSignals.ADD_COINS.AddParameter("data", minCoinValue);
				GameSignals.ADD_COINS.Dispatch();
				
				// With the collider off the coin can't be hit again while Coin Get plays, so it is
				// counted once.
				coin_collider.enabled = false;
				coin_Anim.Play("Coin Get");
				
				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","getcoin");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();
			}
		}
		
		/// <summary>
		/// Re-enables the collider before hiding, so the pooled object is ready for reuse.
		/// </summary>
		protected void AnimDone_CoinGet(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			this.coin_collider.enabled = true;
			this.gameObject.SetActive(false);
		}
		
		protected IEnumerator TimeLife(float time = 0.5f)
		{
			yield return new WaitForSeconds(time);
			this.gameObject.SetActive(false);
		}
			
		
		void OnTriggerEnter(Collider collider)
		{
			if(collider.tag == "Dog" || collider.gameObject.name == "Dog")
			{
				GetCoin();
				
			}	
		}
		
		// Update is called once per frame
		void Update () {
			if(gc.GetCurrentState() == GameController.GameState.PLAYING)
			{
				// Falls only while PLAYING; at the default 2 units per second, dropping 8 units
				// takes 4 s.
				transform.localPosition -= new Vector3(0,fallSpeed * Time.deltaTime,0);
				// Below y -4 the coin is hidden 0.5 s later by TimeLife.
				if(transform.localPosition.y < -4f)
					StartCoroutine(TimeLife());
				
				coin_Anim.Play();
			}else{
			
				coin_Anim.Stop();
			
			}
		}
	}
}
