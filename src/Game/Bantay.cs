/*
 * Drives a companion dog that walks along the x axis, chasing coins while the game is PLAYING.
 * Coin pools arrive through SEND_COIN_DATA and flower coins through SPAWN_FLOWER_COINS. Each frame
 * LateUpdate runs BantayBehaviour, which picks a target, walks toward it, sits within 0.5 units,
 * and drops the target once it is deactivated. OnStartGamex and OnEndGamex reset this state around
 * a round, and SEtCostume swaps the dog model for the selected background. The static Instance
 * points at the most recently awakened dog.
 */
using System;
using Common.Signal;
using System.Collections.Generic;
using UnityEngine;


namespace Game
{
	public class Bantay : MonoBehaviour {
		static Bantay _instance;
		enum BantayActions{
			SIT,
			CHASE,
			ROAM
		}
		
		/// <summary>
		/// SIT or CHASE; the walking branch of BantayBehaviour runs only in CHASE.
		/// </summary>
		private BantayActions action;
		/// <summary>
		/// Signed per-second step: +bantaySpeed moves right, -bantaySpeed moves left.
		/// </summary>
		private float tranlation;
		
		private float bantaySpeed= 0.25f;
		private float initSpeed= 0.25f;
		
		private float bantayLaziness = 1f;
		private float maxBantayLaziness = 4f;
		private float minBantayLaziness = 2f;
		
		private float bantayAttentionSpan = 1f;
		private float maxBantayAttentionSpan = 4f;
		private float minBantayAttentionSpan = 2f;

		private float upgradeModifier = 1f;
		
		private tk2dSprite bantaySprt;
		private GameObject t_coin;
		private GameObject f_coin;
		
		[SerializeField]
		private GameObject[] coinPool;
		
		private tk2dSpriteAnimator bantay_anim;
		private string IDLE_ANIM = "Idle 01";
		private string DEPRESS_ANIM = "Idle 02";
		private string WALK_ANIM = "Walk";

		private float ScaleOfDog = 1f;

		/// <summary>
		/// Steps that would take world x outside -2.6 to 2.6 are not taken.
		/// </summary>
		private float outval = 2.6f;

		public static Bantay Instance{
			get{ return _instance; }
		}
		static Dictionary<string,int> tg;
		void Awake()
		{	
			_instance = this;
			
			bantay_anim = transform.GetChild(0).GetComponent<tk2dSpriteAnimator>();
			// With upgradeModifier at 1, the attention span falls between 0.5 and 1 and the
			// laziness between about 1.67 and 3.67; OnStartGamex draws both again.
			bantayAttentionSpan = UnityEngine.Random.Range(minBantayAttentionSpan * (upgradeModifier * 0.25f),maxBantayAttentionSpan * (upgradeModifier * 0.25f));
			bantayLaziness =  UnityEngine.Random.Range(minBantayLaziness - (upgradeModifier / 3), maxBantayLaziness - (upgradeModifier / 3));
			
			bantaySprt = transform.GetChild(0).GetComponent<tk2dSprite>();
			
			GameSignals.SEND_COIN_DATA.AddListener(StoreCoinData);
			GameSignals.SPAWN_FLOWER_COINS.AddListener(OnSpawnFlowerCoins);
			GameSignals.PAUSE_GAME.AddListener(OnPauseGame);
			// Starts as 25 empty slots; StoreCoinData replaces the whole array when SEND_COIN_DATA
			// carries coindata.
			coinPool = new GameObject[25];
		}
		
		void Start()
		{
			SEtCostume();
			// The dog is shown only once the saved Bantay_Level is above 0.
			if(PlayerPrefs.GetInt("Bantay_Level",0) > 0)
				bantaySprt.gameObject.SetActive(true);

		}

		/// <summary>
		/// Rebuilds the dog model. The old animated child is destroyed, and a prefab chosen by the
		/// saved selectedBackground is loaded from Resources and put in its place with the same
		/// local position and scale. bantay_anim and bantaySprt then refer to the new object, so
		/// any earlier references to them go stale.
		/// </summary>
		public void SEtCostume()
		{
			Vector3 pos = bantay_anim.gameObject.transform.localPosition;
			Vector3 scale = bantay_anim.gameObject.transform.localScale;
			GameObject.Destroy(bantay_anim.gameObject);

			string dirPath = string.Empty;
			ScaleOfDog = 1f;
			switch(PlayerPrefs.GetString ("selectedBackground","DEFAULT_BG")){
			case "DEFAULT_BG":
				dirPath += "CostumeDog/Default"; ScaleOfDog = 1f; break;
			case "CITYHALL_BG":
				dirPath += "CostumeDog/CityHall"; break;
			case "GMA_BG":
				dirPath += "CostumeDog/GMA"; break;
			case "LUNETA_BG":
				dirPath += "CostumeDog/Luneta"; break;
			case "BORACAY_BG":
				dirPath += "CostumeDog/Boracay"; break;
			}

			GameObject go_dog = GameObject.Instantiate(Resources.Load(dirPath, typeof(GameObject))) as GameObject;
			go_dog.transform.parent = transform;
			go_dog.transform.localPosition = pos;
			go_dog.transform.localScale = scale;

			bantay_anim = go_dog.GetComponent<tk2dSpriteAnimator>();
			bantaySprt = go_dog.GetComponent<tk2dSprite>();
			bantay_anim.Play(IDLE_ANIM);

			bantaySprt.scale = new Vector3(ScaleOfDog,ScaleOfDog,1);

		}

		void OnDestroy()
		{
			GameSignals.SEND_COIN_DATA.RemoveListener(StoreCoinData);
			GameSignals.PAUSE_GAME.RemoveListener(OnPauseGame);
			GameSignals.SPAWN_FLOWER_COINS.RemoveListener(OnSpawnFlowerCoins);
		}
		
		void OnPauseGame(ISignalParameters parameters)
		{
			// The toggle value is parsed from its string form, so it must read as true or false.
			if(parameters.HasParameter("toggle"))
				bantay_anim.Paused = bool.Parse(parameters.GetParameter("toggle").ToString());
		}
		
		void OnSpawnFlowerCoins(ISignalParameters parameters)
		{
			if(parameters.HasParameter("flowercoin")){
				t_coin = null;
				t_coin = parameters.GetParameter("flowercoin") as GameObject;
				
				// A spawned flower coin replaces whatever target the dog had.
				action = BantayActions.CHASE;
			}
		}
		
		public void OnEndGamex()
		{
			t_coin = null;
			tranlation = 0f;
			bantay_anim.Play(DEPRESS_ANIM);
			action = BantayActions.SIT;
		}
		
		public void OnStartGamex()
		{	
			//checks if bantay is not avai 
			if(!bantaySprt.gameObject.activeInHierarchy) return;
			
			bantay_anim.Paused = false;
			
			if(bantaySprt.gameObject.activeInHierarchy)
				GetComponent<BoxCollider>().enabled = true;
			
			// The upgrade value scales speed and attention span; at 2, speed is 0.5 and the span
			// is drawn from 4 to 8.
			upgradeModifier = UpgradeManager.instance.GetCurrentValueForUpgrade("Bantay"); 
			
			bantayAttentionSpan = UnityEngine.Random.Range(minBantayAttentionSpan * upgradeModifier,maxBantayAttentionSpan * upgradeModifier);
			
			// Integer overload of Random.Range, so this yields 0, 1 or 2.
			bantayLaziness = UnityEngine.Random.Range(0,3);
			
			bantaySpeed = initSpeed * upgradeModifier;
			
			bantay_anim.Play(DEPRESS_ANIM);
			action = BantayActions.SIT;
			tranlation = 0f;
			t_coin = null;
		}
		
		void StoreCoinData(ISignalParameters parameters)
		{
			
			if(parameters.HasParameter("coindata"))
				coinPool = parameters.GetParameter("coindata") as GameObject[];
		}
		
		void OnEnableBantay(ISignalParameters parameters)
		{	
			this.gameObject.SetActive(true);
		}
		
		void LockOnTarget(ISignalParameters parameters)
		{	
			if(parameters.HasParameter("coin"))
			{
				
			}
			
		}
		
		void LateUpdate()
		{
			// Outside PLAYING the idle animation is forced every frame.
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING && bantaySprt.gameObject.activeInHierarchy)
				BantayBehaviour();
			else
				bantay_anim.Play(DEPRESS_ANIM);
			
		}
		
		/// <summary>
		/// Takes the first active coin by pool index, not the closest one, and switches to CHASE.
		/// </summary>
		void ChaseNearestCoin()
		{
			if(coinPool != null)
				for (int i = 0; i < coinPool.Length; i++)
				{
					if(coinPool[i].activeInHierarchy)
					{
						t_coin = coinPool[i];	
						action = BantayActions.CHASE;	
						break;
					}
				}
		}
		/// <summary>
		/// A target found by ChaseNearestCoin is walked toward only from the next frame, because
		/// the chase branch is an else-if.
		/// </summary>
		void BantayBehaviour()
		{
			if(t_coin == null)
				ChaseNearestCoin();
			else if( t_coin != null && action == BantayActions.CHASE)
			{					
				// Within 0.5 units horizontally the dog sits but keeps its target. It waits there
				// until the final check finds the coin deactivated.
				if(Mathf.Abs(transform.position.x - t_coin.transform.position.x) <= 0.5f)
				{
					
					action = BantayActions.SIT;
					
					bantay_anim.Play(IDLE_ANIM);
					return;
				}
				
				bantay_anim.Play(WALK_ANIM);
				if(t_coin.transform.position.x > transform.localPosition.x){
					tranlation = bantaySpeed;
					// Sprite x scale is negative while walking right and positive while walking
					// left.
					bantaySprt.scale = new Vector3(-ScaleOfDog,ScaleOfDog,1);
				}
				else{
					tranlation = -bantaySpeed;
					bantaySprt.scale = new Vector3(ScaleOfDog,ScaleOfDog,1);
				}
				
				
				// Looks one unscaled step ahead. At x 2.5 moving right by 0.25, the next x of 2.75
				// exceeds 2.6, so the step is reversed and the sprite flipped without moving. The
				// next frame recomputes direction from the target, so the dog stays at the edge
				// while its coin lies beyond it.
				if(transform.position.x + tranlation > outval || transform.position.x + tranlation < -outval)
				{
					
					tranlation *= -1f;
						
					bantaySprt.scale = new Vector3(-bantaySprt.scale.x,ScaleOfDog,1);
					
					return;
				}
				// Speed per second is the signed step times upgradeModifier plus a tenth of the
				// attention span; with a modifier of 1 and a span of 3, 0.25 × 1.3 = 0.325 units
				// per second.
				transform.localPosition +=  new Vector3(tranlation*Time.deltaTime * (upgradeModifier + bantayAttentionSpan*0.1f),0,0);
				
			}
			
			// A collected or expired coin is inactive; dropping it lets the next frame pick a new
			// one.
			if(t_coin != null && !t_coin.activeInHierarchy)
			{
				t_coin = null;
				action = BantayActions.SIT;
				
				bantay_anim.Play(DEPRESS_ANIM);
				
			}
		}
		
	}
}
