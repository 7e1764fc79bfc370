/*
 * Drives a bird that flies onto the play field, waits there to be tapped, and flies away again,
 * and that turns on a timed power-up when tapped. Update acts as the state machine and reads the
 * collider's enabled flag as "bird is perched and tappable". The FlyInMotion and FlyOutMotion
 * coroutines move the bird and share flightPercentage and FlyMotionDone, and each flight start
 * checks FlyMotionDone first. Tapping dispatches TOGGLE_PALAYOK_ABILITY with true, and Update
 * dispatches it with false once the ability's time runs out. Game start, pause and end signals
 * adjust the cooldown and the collider.
 */
using Game;
using System.Collections;
using Common.Signal;
using UnityEngine;


namespace Game {
    public class Palayok : MonoBehaviour {
        private tk2dUIItem me_button;
        /// <summary>
        /// Its enabled flag doubles as the bird's state: true only while the bird is perched after
        /// landing, which Update uses to choose between counting stay time and counting cooldown.
        /// </summary>
        private BoxCollider me_collisionBox;

        private bool abilityOn = false;
        private float maxAbilityDuration = 5.0f;
        /// <summary>
        /// Counts down from maxAbilityDuration while the ability is on; refilled to the max on
        /// enable and when the cooldown runs out.
        /// </summary>
        private float abilityDuration = 5f;

        /// <summary>
        /// Seconds left before an absent bird is called back; set from the Bird upgrade on enable
        /// and when the ability ends, and zeroed on game start.
        /// </summary>
        private float cooldown = 0f;
        private float maxCooldown = 10.0f;

        /// <summary>
        /// Seconds the bird stays perched before Update sends it away on its own.
        /// </summary>
        private float stayDuration = 0f;
        private float maxStayDuration = 20.0f;

        [SerializeField]
        private tk2dSpriteAnimator bird_anim;
        [SerializeField]
        private tk2dSpriteAnimator bird_efxAnim;


        /// <summary>
        /// StayPos is where the bird was placed in the scene; StartPos and EndPos share its depth,
        /// so flights move only in x and y.
        /// </summary>
        Vector3 StartPos, StayPos , EndPos;
        private string BIRD_FLYBY_ANIM = "Fly";
        private string BIRD_IDLE_ANIM = "Idle";
        /// <summary>
        /// Progress of the current flight from 0 to 1, shared by both flight coroutines and reset
        /// to 0 when either finishes.
        /// </summary>
        private float flightPercentage = 0;
        /// <summary>
        /// False while a flight coroutine runs.
        /// </summary>
        private bool FlyMotionDone = true;
        /// <summary>
        /// Collider state saved when a pause begins, so it can be restored on unpause.
        /// </summary>
        private bool tappableBeforePause;

        // Use this for initialization
        void Start () {
            me_collisionBox = GetComponent<BoxCollider>();
            me_button = this.GetComponent<tk2dUIItem>();
            me_button.OnClick +=()=>{
                ActivateAbility();
            };

            GameSignals.START_GAME.AddListener(OnStartGame);
            GameSignals.PAUSE_GAME.AddListener(OnPauseGame);
            GameSignals.END_GAME.AddListener(OnEndGame);

            // Read before the bird is moved, so the scene placement becomes the perch.
            StayPos = transform.localPosition;
            StartPos = new Vector3(-3.0f, 13.0f, StayPos.z);
            EndPos = new Vector3(6.0f, 13.0f, StayPos.z);
            transform.localPosition = StartPos;

           SetCostume();
            
        }
        public void SetCostume(){
             //DEFAULTS
                Vector3  defaultTransformPos = bird_anim.gameObject.transform.localPosition;
                Vector3  defaultTransformScale = bird_anim.gameObject.transform.localScale;
                // The placeholder bird is destroyed and bird_anim is reassigned below, so later
                // animation calls drive the costume bird.
                Destroy(bird_anim.gameObject);
                string loadpath = string.Empty;
                // The costume follows the background saved under selectedBackground, with
                // DEFAULT_BG used when nothing is saved.
                switch(PlayerPrefs.GetString("selectedBackground", "DEFAULT_BG")){
                    case "DEFAULT_BG":
                        loadpath+="CostumeBird/Default";
                        break;
                    case "CITYHALL_BG":
                        loadpath+="CostumeBird/CityHall";
                        break;
                    case "GMA_BG":
                        loadpath+="CostumeBird/GMA";
                        break;
                    case "LUNETA_BG":
                        loadpath+="CostumeBird/Luneta";
                        break;
                    case "BORACAY_BG":
                        loadpath+="CostumeBird/Boracay";
                        break;
                }
                GameObject newCostume = Instantiate(Resources.Load(loadpath, typeof(GameObject))) as GameObject;
                newCostume.transform.parent = this.transform;
                newCostume.transform.localPosition = defaultTransformPos;
                newCostume.transform.localScale = defaultTransformScale;
                bird_anim = newCostume.GetComponent<tk2dSpriteAnimator>();
                // The sprite's own scale is set to one, so only the copied transform scale sizes
                // the bird.
                newCostume.GetComponent<tk2dSprite>().scale = new Vector3(1f,1f,1f);
        }

         /// <summary>
         /// Removes the three listeners added in Start, so the signals stop calling this object
         /// once it is destroyed.
         /// </summary>
         void OnDestroy(){
         	GameSignals.START_GAME.RemoveListener(OnStartGame);
         	GameSignals.PAUSE_GAME.RemoveListener(OnPauseGame);
         	GameSignals.END_GAME.RemoveListener(OnEndGame);
         }
         void OnDisable(){
            transform.localPosition = StartPos;
         }
         void OnEnable(){
            StopCoroutine(FlyInMotion());
            StopCoroutine(FlyOutMotion());
            FlyMotionDone = true;
            
            // Resets every timer and the flight progress, so each enable starts a fresh cycle with
            // a fly-in.
            abilityDuration = maxAbilityDuration;
            abilityOn = false;

            stayDuration = maxStayDuration;

            

            // The Bird upgrade value is used as the cooldown in seconds.
            maxCooldown = UpgradeManager.instance.GetCurrentValueForUpgrade("Bird");
            cooldown = maxCooldown;
            flightPercentage = 0.0f;
            
            bird_efxAnim.gameObject.SetActive(false);
            
            if (FlyMotionDone)
                StartCoroutine(FlyInMotion());

        }
        void OnStartGame(ISignalParameters parameters)
        {
            // With a zero cooldown, Update calls the bird in on the first playing frame whenever
            // it is away, instead of waiting out the upgrade cooldown.
            cooldown =0.0f;
        }
        void OnPauseGame(ISignalParameters parameters)
        {
            // Pausing hides the tap target; unpausing restores it as it was before the pause, only
            // if no flight is in progress, since a bird mid-flight must not be tappable.
            if(parameters.HasParameter("toggle")){
                // The parameter goes through ToString and bool.Parse, so it must be a boolean or
                // its text.
                if(bool.Parse(parameters.GetParameter("toggle").ToString())){
                    tappableBeforePause = me_collisionBox.enabled;
                    me_collisionBox.enabled = false;
                }else{
                    if(FlyMotionDone)
                        me_collisionBox.enabled = tappableBeforePause;
                }
            }
        }
        void OnEndGame(ISignalParameters parameters)
        {
            // Only the collider is turned off; the bird stays where it is.
            me_collisionBox.enabled = false;
        }
        void ActivateAbility(){
            // The true toggle is sent on every tap, but the sound and the effect play only when
            // the ability was not already on.
            GameSignals.TOGGLE_PALAYOK_ABILITY.ClearParameters();
            GameSignals.TOGGLE_PALAYOK_ABILITY.AddParameter("toggleability", true);
            GameSignals.TOGGLE_PALAYOK_ABILITY.Dispatch();
            
            if(!abilityOn){
                GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "activatepowerup");
                GameSignals.REQUEST_SOUND_SFX.Dispatch();
                bird_efxAnim.gameObject.SetActive(true);
                // With the collider off no further taps arrive, and because abilityOn is now true,
                // Update only counts down the ability until it ends.
                me_collisionBox.enabled = false;
            }
            abilityOn = true;
         }

        /// <summary>
        /// Runs only in PLAYING. While the ability is on, it counts down abilityDuration.
        /// Otherwise it counts stayDuration while the bird is tappable, counts the cooldown while
        /// it is away, and once stayDuration drops below zero it flies out if tappable, or in if
        /// not.
        /// </summary>
        void Update () {
            if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING){
                if(abilityOn)
                {
                    // Counts only during PLAYING frames, so with maxAbilityDuration 5 the ability
                    // lasts about 5 seconds of play, not counting pauses.
                    abilityDuration -= Time.deltaTime;
                    if(abilityDuration <= 0.0f)
                    {
                        abilityOn = false;
                        // Restarting both timers here makes the bird wait the full cooldown after
                        // it flies out before its next visit.
                        cooldown = maxCooldown;
                        stayDuration = maxStayDuration;
                        GameSignals.TOGGLE_PALAYOK_ABILITY.ClearParameters();
                        GameSignals.TOGGLE_PALAYOK_ABILITY.AddParameter("toggleability", false);
                        GameSignals.TOGGLE_PALAYOK_ABILITY.Dispatch();
                        if(FlyMotionDone)
                            StartCoroutine(FlyOutMotion());

                     
                    }

                }else{
                    if(stayDuration < 0.0f && !abilityOn){
                        if(me_collisionBox.enabled){
                            if(FlyMotionDone)
                                StartCoroutine(FlyOutMotion());
                        }else{

                            // Reaching this with the collider off means the bird is away or in
                            // flight; if no flight is running, it is called back in.
                            if(FlyMotionDone)
                                StartCoroutine(FlyInMotion());
                        }
                        stayDuration = maxStayDuration;
                         
                        
                    }else{

                        if(!abilityOn && !me_collisionBox.enabled){
                        // The collider is also off during flights, so the cooldown keeps running
                        // while the bird moves. With maxCooldown 10 and a fly-out of about 3.3 s,
                        // the bird starts back about 6.7 s after leaving the perch.
                        if(cooldown >0.0f)
                        {
                            cooldown -= Time.deltaTime;
                        }
                        else if(cooldown <= 0.0f){
                            // Refilled here, before the bird lands, so the next tap gets the full
                            // duration.
                            abilityDuration = maxAbilityDuration;
                             
                            if(FlyMotionDone)
                                StartCoroutine(FlyInMotion());
                        }

                        }else if(!abilityOn){
                            // Stay time counts down only while the bird is perched and tappable.
                            stayDuration-=Time.deltaTime;
                        }
                    }
                }
            }
         }

          IEnumerator FlyInMotion(){
            // On the first enable this wait lets Start run first, so me_collisionBox and the
            // costume bird_anim are set before they are used.
            yield return new WaitForEndOfFrame();
            FlyMotionDone = false;
            // The bird stays untappable for the whole approach and becomes tappable only once it
            // lands.
            me_collisionBox.enabled = false;

            bird_anim.Play(BIRD_FLYBY_ANIM);

            // Progress holds while the game is not in PLAYING, so a pause freezes the bird in
            // place. At 0.4 per second the bird reaches 85% in about 2.1 s, and the last 15% at
            // 0.1 per second takes about 1.5 s more, giving a slow landing.
            while(flightPercentage < 1.0f){
                // Progress is frozen outside PLAYING, and the clip is stopped and later resumed
                // below.
                if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING){
                    if(!bird_anim.Playing){
                        bird_anim.Play();
                    }
                    transform.localPosition = Vector3.Lerp(StartPos, StayPos, flightPercentage);

                    if(flightPercentage >0.85f){
                        flightPercentage+=Time.deltaTime*0.1f;
                        
                    }else{
                        flightPercentage += Time.deltaTime*0.4f;
                    }
                }else{
                    if(bird_anim.Playing){
                        bird_anim.Stop();
                    }
                }

                 yield return new WaitForEndOfFrame();
            }

            // Landing makes the bird tappable, which switches Update from counting the cooldown to
            // counting stayDuration.
            me_collisionBox.enabled = true;
            bird_anim.Play(BIRD_IDLE_ANIM);
            FlyMotionDone = true;
            // Reset so the next flight, in or out, starts from 0.
            flightPercentage = 0f;

        }
          IEnumerator FlyOutMotion()
          {
                // Unlike FlyInMotion, there is no frame wait first, so FlyMotionDone turns false
                // at once.
                FlyMotionDone = false;
                me_collisionBox.enabled = false;
                // Hides the power-up effect that ActivateAbility turned on.
                bird_efxAnim.gameObject.SetActive(false);

                bird_anim.Play(BIRD_FLYBY_ANIM);
                while(flightPercentage < 1.0f){
                    if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING){
                        if(!bird_anim.Playing){
                            bird_anim.Play();
                        }

                        transform.localPosition = Vector3.Lerp(StayPos, EndPos, flightPercentage);
                        // At 0.3 per second, the fly-out takes about 3.3 s of PLAYING time.
                        flightPercentage+=Time.deltaTime*0.3f;
                    }else{
                        if(bird_anim.Playing){
                            bird_anim.Stop();
                        }
                    }

                    yield return new WaitForEndOfFrame();
                }
            flightPercentage = 0f;
            // The collider stays off, so the bird is treated as away and Update counts the
            // cooldown.
            FlyMotionDone = true;
          }

    }

}
