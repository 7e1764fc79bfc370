/*
 * A coin thrown upward by a Rigidbody instead of falling at a fixed speed. It reuses Coin's tap,
 * signal listeners and collect animation. Its own Awake, OnEnable and Update take the place of
 * Coin's: OnEnable launches it, and Update keeps gravity and velocity in step with the game state.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	/// <summary>
	/// Coin launched upward by physics; it is hidden as soon as the game leaves PLAYING.
	/// </summary>
	public class FlowerCoin : Coin {
		tk2dSpriteAnimator me_anim;
		Rigidbody me_rigidBody;
		
		Vector3 curVelocity;
		
		void Awake()
		{
			coin_collider = GetComponent<BoxCollider>();	
			coin_Anim = GetComponent<tk2dSpriteAnimator>();
			coin_Anim.AnimationCompleted = AnimDone_CoinGet;
			me_rigidBody = GetComponent<Rigidbody>();
		}
		
		void OnEnable()
		{
			
			coin_collider.enabled = true;
			coin_Anim.Play("Coin");
			
			me_rigidBody.velocity = Vector3.zero;
			// Sideways force is an integer from -30 to 49, while the upward 600 dominates, so the
			// coin rises then falls under gravity.
			me_rigidBody.AddForce(new Vector3(Random.Range(-30,50),600,0));
		}
		
		IEnumerator TimeLife()
		{
			yield return new WaitForSeconds(0.5f);
			
			this.gameObject.SetActive(false);
		}
		// Update is called once per frame
		void Update () {
			
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				coin_Anim.Play();
				
				// A zero velocity, as left by the freeze below, restores the saved velocity and
				// turns gravity back on.
				if(me_rigidBody.velocity == Vector3.zero){
					
					me_rigidBody.velocity = curVelocity;
					me_rigidBody.useGravity = true;
				}
				
				if(transform.localPosition.y < -4f)
					StartCoroutine(TimeLife());
				
				
				
			}else{
			
				coin_Anim.Stop();
				
				curVelocity = me_rigidBody.velocity;
				me_rigidBody.useGravity = false;
				me_rigidBody.velocity = Vector3.zero;
				
				this.gameObject.SetActive(false);
				
			}
		}
	}
}
