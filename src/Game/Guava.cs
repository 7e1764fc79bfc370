/*
 * Drives one falling guava. Set configures its look and motion from a GuavaData. FixedUpdate then
 * moves it down each physics step while the game is PLAYING. When it touches an object tagged
 * Juan, it dispatches sound, score, hunger or shake signals for its type and deactivates. Signals
 * for leaving, restarting and ending the game deactivate it or fling it aside. The shared
 * isFalling flag is what stops motion. OnEnable and OnDisable restore scale, color and motion
 * flags so the object can be activated again, and Set should run after activation so its scale is
 * not overwritten by OnEnable.
 */
using System.Collections.Generic;
using System.Collections;
using Common.Signal;
using UnityEngine;

namespace Game
{
    public class Guava : MonoBehaviour
    {
        /// <summary>
        /// Gates movement in FixedUpdate; TimeLife and OnRemoveRotten clear it, and only OnEnable
        /// sets it back to true.
        /// </summary>
        bool isFalling = true;
        int guavaScore = 1;
        /// <summary>
        /// Speed a feinting guava switches to near the bottom; it is only read while isFeinting is
        /// true.
        /// </summary>
        float rocktFallSpeed = 2;
        private tk2dSprite me_guavaSprt;
        private tk2dSpriteAnimator me_guavaAnim;
        private bool isSwevring;
        private bool isFeinting;
        /// <summary>
        /// X position that MoveUpdate pins the guava to; it stays at -0.25 unless swerving
        /// overwrites it with a sine value.
        /// </summary>
        private float swerveMotion = -0.25f;
        private float fallspeed;
        /// <summary>
        /// Phase of the swerve sine wave, seeded from Random.value in Set so each swerving guava
        /// starts at a different point of the wave.
        /// </summary>
        private float swerveTime;
        private GameController gc;

        private GuavaData guavaData;

        private void Awake()
        {
            me_guavaSprt = GetComponent<tk2dSprite>();
            me_guavaAnim = GetComponent<tk2dSpriteAnimator>();
        }

        private void Start()
        {
            gc = GameController.Instance;
            // Start runs once, so these listeners stay registered for the object's whole lifetime,
            // including while it is inactive, until OnDestroy removes them.
            GameSignals.LEAVE_GAME.AddListener(Reset);
            GameSignals.END_GAME.AddListener(AnimReset);
            GameSignals.RESTART_GAME.AddListener(Reset);
        }

        void OnDestroy()
        {
            GameSignals.LEAVE_GAME.RemoveListener(Reset);
            GameSignals.END_GAME.RemoveListener(AnimReset);
            GameSignals.RESTART_GAME.RemoveListener(Reset);
        }
        private void OnChangeGamePlay(ISignalParameters parameters)
        {
            this.gameObject.SetActive(false);
        }
        private void OnEnable()
        {
            // Restores falling and the unswerved x so a reactivated guava drops straight, and
            // stops any leftover iTween from an earlier fling.
            isFalling = true;
            iTween.Stop(gameObject);
            swerveMotion = -0.25f;
            me_guavaSprt.scale = new Vector3(0.65f, 0.65f, 0.65f);
        }

        private void OnDisable()
        {
            // Set only ever turns swerving and feinting on, so they must be cleared here; the
            // color reset also undoes any fade alpha.
            isSwevring = false;
            isFeinting = false;
            me_guavaSprt.scale = new Vector3(0.65f, 0.65f, 0.65f);
            me_guavaSprt.color = Color.white;
        }

        public void OnRemoveRotten()
        {
            // Only rotten and black guavas are removed here; other types keep falling.
            if (guavaData.guavaType == GuavaData.GuavaType.ROTTEN ||
                guavaData.guavaType == GuavaData.GuavaType.BLACK)
            {
                isSwevring = false;
                isFeinting = false;
                isFalling = false;
                // Flings the guava 8.5 units left over two seconds, and TimeLife hides it once the
                // tween has had time to run.
                iTween.MoveAdd(gameObject, iTween.Hash("x", -8.5f, "y", transform.localPosition.x + 4f, "time", 2.0f, "delay", 0.1f, "easetype", "easeoutcirc"));
                StartCoroutine(TimeLife(2f));
            }
        }
        private void AnimReset(ISignalParameters parameters)
        {
            if (this.gameObject.activeInHierarchy)
            {
                // An exact match with the unswerved x, so straight-falling guavas fly left or
                // right at random while swerving ones always go left; Random.Range returns 51 to
                // 99 for the left case, which happens 49 times in 100.
                if (gameObject.transform.localPosition.x == -0.25f)
                {
                    if (Random.Range(0, 100) > 50)
                    {   //left
                        iTween.MoveAdd(gameObject, iTween.Hash("x", -8.5f, "y", transform.localPosition.x + 4f, "time", 2.0f, "delay", 0.1f, "easetype", "easeoutcirc"));
                    }
                    else
                    {
                        iTween.MoveAdd(gameObject, iTween.Hash("x", 8.5f, "y", transform.localPosition.x + 4f, "time", 2.0f, "delay", 0.1f, "easetype", "easeoutcirc"));
                    }
                }
                if (isSwevring == true)
                {
                    iTween.MoveAdd(gameObject, iTween.Hash("x", -8.5f, "y", transform.localPosition.x + 4f, "time", 2.0f, "delay", 0.1f, "easetype", "easeoutcirc"));
                }
                // Stops falling at once and hides the guava after the two-second fling.
                StartCoroutine(TimeLife(2f));
            }
        }

        private void Reset(ISignalParameters parameters)
        {
            this.gameObject.SetActive(false);
        }

        IEnumerator TimeLife(float time = 0.5f)
        {
            // Cleared before the wait so the movement loop stops and cannot start another TimeLife
            // while this one runs.
            isFalling = false;
            yield return new WaitForSeconds(time);
            this.gameObject.SetActive(false);
        }

        private void FixedUpdate()
        {
            if (gc.GetCurrentState() == GameController.GameState.PLAYING && isFalling)
            {
                GuavaBehaviour();
            }
        }

        void OnTriggerStay2D(Collider2D other)
        {
            // Every branch deactivates the guava, which ends further stay callbacks for this
            // contact.
            if (other.tag == "Juan")
            {
                if (guavaData.guavaType == GuavaData.GuavaType.ROTTEN)
                {
                    me_guavaSprt.SortingOrder = 2;
                    GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                    GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "eatrotten");
                    GameSignals.REQUEST_SOUND_SFX.Dispatch();
                    GameSignals.SHAKE_JUAN.Dispatch();
                    this.gameObject.SetActive(false);
                }
                else if (guavaData.guavaType == GuavaData.GuavaType.BLACK)
                {
                    me_guavaSprt.SortingOrder = 1;
                    GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                    GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "eatblack");
                    GameSignals.REQUEST_SOUND_SFX.Dispatch();
                    GameSignals.SHAKE_TREE.ClearParameters();
                    GameSignals.SHAKE_TREE.AddParameter("guava", "ROTTEN");
                    GameSignals.SHAKE_TREE.Dispatch();
                    this.gameObject.SetActive(false);
                }
                else if (guavaData.guavaType == GuavaData.GuavaType.GOLDEN)
                {
                    me_guavaSprt.SortingOrder = 1;
                    GameSignals.SHAKE_TREE.ClearParameters();
                    GameSignals.SHAKE_TREE.AddParameter("guava", "NORMAL");
                    GameSignals.SHAKE_TREE.Dispatch();
                    GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                    GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "eatgolden");
                    GameSignals.REQUEST_SOUND_SFX.Dispatch();
                    this.gameObject.SetActive(false);
                }
                else
                {
                    // NORMAL guavas land here: guavaScore (1) is added to the score and hunger
                    // rises by 0.035 per guava eaten.
                    GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                    GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "eat");
                    GameSignals.REQUEST_SOUND_SFX.Dispatch();
                    GameSignals.GUAVA_EATEN_SCORE.ClearParameters();
                    GameSignals.GUAVA_EATEN_SCORE.AddParameter("data", guavaScore);
                    GameSignals.GUAVA_EATEN_SCORE.Dispatch();
                    GameSignals.INCREASE_HUNGER.ClearParameters();
                    GameSignals.INCREASE_HUNGER.AddParameter("data", 0.035f);
                    GameSignals.INCREASE_HUNGER.Dispatch();
                    this.gameObject.SetActive(false);
                }
            }
        }

        public void Set(GuavaData data)
        {
            guavaData = data;

            // Sets the animation and either the scale or the x position for each type; the NORMAL
            // x of -0.25 is the value AnimReset later tests for.
            switch (data.guavaType)
            {
                case GuavaData.GuavaType.GOLDEN:
                    {
                        me_guavaAnim.Play("GOLDEN");
                        me_guavaSprt.scale = new Vector3(1.25f, 1.25f, 1.25f);
                        break;
                    }

                case GuavaData.GuavaType.NORMAL:
                    {
                        me_guavaAnim.Play("NORMAL");
                        me_guavaSprt.transform.position = new Vector3(
                            -0.25f,
                            me_guavaSprt.transform.position.y,
                            me_guavaSprt.transform.position.z);
                        break;
                    }

                case GuavaData.GuavaType.ROTTEN:
                    {
                        me_guavaAnim.Play("ROTTEN");
                        me_guavaSprt.transform.position = new Vector3(
                            -0.15f,
                            me_guavaSprt.transform.position.y,
                            me_guavaSprt.transform.position.z);
                        break;
                    }

                case GuavaData.GuavaType.BLACK:
                    {
                        me_guavaAnim.Play("BLACK");
                        me_guavaSprt.scale = new Vector3(0.8f, 0.8f, 0.8f);
                        break;
                    }
            }
            // When the ggs_active preference is 1, about half of all guavas become NORMAL ones,
            // overriding the look set above and the stored type that OnTriggerStay2D checks on
            // contact.
            if (PlayerPrefs.GetInt("ggs_active", 0) == 1)
            {
                Debug.LogError(123123123);
                if (UnityEngine.Random.value > 0.5f)
                {
                    me_guavaSprt.scale = new Vector3(0.65f, 0.65f, 0.65f);
                    guavaData.guavaType = GuavaData.GuavaType.NORMAL;
                    me_guavaAnim.Play("NORMAL");
                    me_guavaSprt.transform.position = new Vector3(
                        -0.25f,
                        me_guavaSprt.transform.position.y,
                        me_guavaSprt.transform.position.z);
                }
            }

            // Fade, swerve and feint are applied after any type override, so a converted guava
            // keeps its motion options.
            if (guavaData.isFading)
            {
                StartCoroutine(GuavaPhase());
            }
            if (guavaData.isSwerving)
            {
                isSwevring = true;
                swerveTime = Random.value;
            }
            if (guavaData.isFeinting)
            {
                isFeinting = true;
                rocktFallSpeed = data.feintSpeed;
            }
            // Starting speed; feinting can later replace it with rocktFallSpeed.
            fallspeed = guavaData.fallSpeed;
        }
        
        void GuavaBehaviour()
        {
            if (gc.GetCurrentState() == GameController.GameState.PLAYING && isFalling)
            {
                // Moves the guava down by hand each step; for example, with fallspeed 3 and a 0.02
                // s step it drops 0.06 units.
                this.transform.localPosition -= new Vector3(0, fallspeed * Time.deltaTime, 0);

                if (isFeinting)
                {
                    // The threshold is redrawn every step between 2 and 2.5, so the speed switch
                    // happens somewhere in that band and then keeps reapplying below it.
                    if (transform.localPosition.y <= UnityEngine.Random.Range(2f, 2.5f))
                    {
                        fallspeed = rocktFallSpeed;
                    }
                }

                if (isSwevring)
                {
                    // The phase advances 1/6 radian per step, so x swings between -2 and 2 with a
                    // full cycle in about 38 steps; for example, phase 0.5 becomes 0.667 and x
                    // becomes about 1.24.
                    swerveTime += (10f / 60f);
                    swerveMotion = Mathf.Sin(swerveTime) * 2.0f;
                }

                // A zero-time update sets x to swerveMotion and z to -8 while y follows the fall.
                iTween.MoveUpdate(gameObject, iTween.Hash("x", swerveMotion, "y", transform.localPosition.y - fallspeed * (Time.deltaTime * 0.05f), "z", -8.0f, "time", 0f, "delay", 0.1f, "easetype", "linear"));

                // Below -5 the guava is off the bottom; because TimeLife clears isFalling, this
                // branch runs only once.
                if (transform.localPosition.y < -5.0f)
                {
                    StartCoroutine(TimeLife(0.5f));
                }
            }
        }

        /// <summary>
        /// Fades the sprite's alpha from 255/255 down to 50/255 and back up at 205 units per
        /// second, about one second each way. It then holds the sprite opaque until the object is
        /// deactivated, which ends the loop.
        /// </summary>
        IEnumerator GuavaPhase()
        {
            float phaseTime = 255f;
            bool phaseDone = false;
            bool isInvi = false;
            while (this.gameObject.activeInHierarchy)
            {
                yield return new WaitForEndOfFrame();
                if (!isInvi)
                {
                    phaseTime -= Time.deltaTime * 205f;
                    me_guavaSprt.color = new Color(me_guavaSprt.color.r, me_guavaSprt.color.g, me_guavaSprt.color.b, phaseTime / 255.0f);
                    // Clamping at 50 makes the lowest alpha about 0.2.
                    if (phaseTime < 50)
                    {
                        isInvi = true;
                        phaseTime = 50;
                    }
                }
                else
                {
                    phaseTime += Time.deltaTime * 205f;
                    me_guavaSprt.color = new Color(me_guavaSprt.color.r, me_guavaSprt.color.g, me_guavaSprt.color.b, phaseTime / 255.0f);
                    if (phaseTime > 255f)
                    {
                        phaseTime = 255f;
                        phaseDone = true;
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
