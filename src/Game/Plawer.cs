/*
 * Runs a flower that plays a release animation when ON_MARK_REACH fires and spews coins from a
 * fixed pool, dispatching SPAWN_FLOWER_COINS with each coin launched. Start builds the pool, swaps
 * in the costume flower for the saved background and reads the coin count from the Sunflower
 * upgrade. OnSpawnFlowerCoin starts the spawn coroutine, and the animation-completed callback
 * returns the flower to idle and its rest position. The instance that last ran Start is reachable
 * through the static Instance.
 */
using Game;
using Common.Signal;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Game {
public class Plawer : MonoBehaviour {

    	private static Plawer _instance;
    	/// <summary>
    	/// Coins left to release in the current burst; counted down by the spawn coroutine.
    	/// </summary>
    	private float coinsToSpawn = 0;

        [SerializeField]
    	private tk2dSpriteAnimator flower_anim;
        [SerializeField]
        private tk2dSpriteAnimator flower_coin_anim;
        [SerializeField]
        private tk2dSpriteAnimator flower_spawn_coin_anim;
        /// <summary>
        /// Reusable coin objects; only an inactive entry is launched.
        /// </summary>
        private GameObject[] flower_coin_Pool;
        private int totalCoinPool = 10;
        private Vector3 initPos;
        /// <summary>
        /// Where the flower sits during the release animation, slightly left of and above its rest
        /// position.
        /// </summary>
        private Vector3 offsetPos;
        public static Plawer Instance{
            get{
                return _instance;
            }
        }

        private void Enable()
        {
            
        }
    	// Use this for initialization
        private float CoinSpawnRate = 25f;
        private int maxCoinsToSpawn = 10;
    	private void Start () {
        	GameSignals.ON_MARK_REACH.AddListener(OnSpawnFlowerCoin);
            initPos = transform.localPosition;
            offsetPos = initPos + new Vector3(-0.02f,0.26f,0f);
            // Set in Start, so Instance is null until some flower has started.
            _instance = this;
            flower_coin_Pool = new GameObject[totalCoinPool];
            
            
            // Gathers the pooled coins under one named root object in the scene.
            var FlowerCoinContainer = new GameObject();
            FlowerCoinContainer.name = "Flower Coin Pool";
            
            //======== FLOWER COIN POOL =========

            for(int i = 0;i<totalCoinPool;i++){
                // Each clone copies the template coin object, including its active state, and only
                // inactive clones are launched later.
                flower_coin_Pool[i] = Instantiate(flower_coin_anim.gameObject,flower_coin_anim.transform.position,Quaternion.identity) as GameObject; 
                flower_coin_Pool[i].name = "Flower Coins "+(i+1).ToString();
                flower_coin_Pool[i].transform.SetParent(FlowerCoinContainer.transform);
            } 

            //DEFAULTS
            Vector3  defaultTransformPos = flower_anim.gameObject.transform.localPosition;
            Vector3  defaultTransformScale = flower_anim.gameObject.transform.localScale;
            string loadpath = string.Empty;
            // The placeholder flower is destroyed and flower_anim is reassigned below to the
            // costume's animator, so later calls animate the costume.
            Destroy(flower_anim.gameObject);
            switch(PlayerPrefs.GetString("selectedBackground", "DEFAULT_BG")){
                case "DEFAULT_BG":
                    loadpath+="CostumeFlower/Default";
                    break;
                case "CITYHALL_BG":
                    loadpath+="CostumeFlower/CityHall";
                    break;
                case "GMA_BG":
                    loadpath+="CostumeFlower/GMA";
                    break;
                case "LUNETA_BG":
                    loadpath+="CostumeFlower/Luneta";
                    break;
                case "BORACAY_BG":
                    loadpath+="CostumeFlower/Boracay";
                    break;
            }
            GameObject newCostume = Instantiate(Resources.Load(loadpath, typeof(GameObject))) as GameObject;
            newCostume.transform.parent = this.transform;
            newCostume.transform.localPosition = defaultTransformPos;
            newCostume.transform.localScale = defaultTransformScale;
            flower_anim = newCostume.GetComponent<tk2dSpriteAnimator>();
            flower_anim.Play("Idle");

            // The Sunflower upgrade value is rounded to a whole coin count; for example, 7.6
            // becomes 8.
            this.maxCoinsToSpawn =Mathf.RoundToInt(UpgradeManager.instance.GetCurrentValueForUpgrade("Sunflower"));
    	}
        void OnDestroy(){
            GameSignals.ON_MARK_REACH.RemoveListener(OnSpawnFlowerCoin);
        }
        void OnEnableFlower(ISignalParameters parameters)
        {
            this.gameObject.SetActive(true);
        }
    void OnSpawnFlowerCoin(ISignalParameters parameters)
    {
        // Refills the count on every signal. A signal while a burst is still running starts a
        // second coroutine that shares this same count.
        coinsToSpawn = maxCoinsToSpawn;      
            // Assigning the callback replaces any earlier one, and clearing the event handler
            // leaves completion as the only callback.
            flower_anim.AnimationCompleted = AnimDone_Glowing;
            flower_anim.AnimationEventTriggered = null;
            flower_anim.Play("Release");
           flower_coin_anim.Play();

        // The flower moves to offsetPos for the release and goes back to initPos when a clip
        // completes.
        transform.localPosition = offsetPos;
        StartCoroutine(ISpawnFlowerCoinInterval());

        GameSignals.REQUEST_SOUND_SFX.ClearParameters();
        GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "flowerspew");
        GameSignals.REQUEST_SOUND_SFX.Dispatch();

    }
    IEnumerator ISpawnFlowerCoinInterval()
    {
        int A = 0;
        // Stops when the count reaches zero or every pool slot has been visited, so one burst
        // never launches more than totalCoinPool coins.
        while( (coinsToSpawn - 1) >= 0 && A < totalCoinPool)
        {
            if (!flower_coin_Pool[A].activeInHierarchy)
            {
                flower_spawn_coin_anim.Play();
                flower_coin_Pool[A].transform.position = flower_coin_anim.gameObject.transform.position;
                flower_coin_Pool[A].SetActive(true);
                // Adds a random sideways spread of up to 0.3 units either way.
                flower_coin_Pool[A].transform.localPosition += new Vector3(Random.Range(-0.3f, 0.3f), 0, 0);

                GameSignals.SPAWN_FLOWER_COINS.ClearParameters();
                GameSignals.SPAWN_FLOWER_COINS.AddParameter("flowercoin", flower_coin_Pool[A].gameObject);
                GameSignals.SPAWN_FLOWER_COINS.Dispatch();
                // Coins are released 0.25 s apart, so ten free coins take about 2.5 s.
                yield return new WaitForSeconds(0.25f);
            }

            // The index and the count advance even past a busy slot, so busy slots use up part of
            // the count. Example: a count of 5 with slots 0 and 1 still active launches only slots
            // 2, 3 and 4.
            A++;
            coinsToSpawn--;

        }
    }
        void AnimDone_Glowing (tk2dSpriteAnimator sprite , tk2dSpriteAnimationClip clipId)
        {
            flower_anim.Play("Idle");
            // Returns the flower from offsetPos to its rest position.
            transform.localPosition = initPos;
        }
}
}
