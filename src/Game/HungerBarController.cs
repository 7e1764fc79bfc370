/*
 * Keeps a hunger value that drains every physics step while the state is PLAYING, and shows it as
 * the clip height of a sprite. Signals feed it. INCREASE_HUNGER and TOGGLE_GWAPPLE_ABILITY add a
 * fraction of the maximum, and SHAKE_JUAN subtracts a flat amount. ON_MARK_REACH raises the drain
 * rate until END_GAME or LEAVE_GAME resets it, and OPEN_MOUTH and CLOSE_MOUTH choose which bound
 * FixedUpdate clamps. At a fill of 0.1 or less it dispatches OPEN_MOUTH and END_GAME itself. Awake
 * subscribes the handlers and OnDestroy removes the same ones.
 */
using UnityEngine;
using Common.Signal;


namespace Game
{
	public class HungerBarController : MonoBehaviour 
	{

		private static HungerBarController _instance;
		public static HungerBarController Instance{get{return _instance;}}


		[SerializeField]
		private tk2dClippedSprite hungerbar_fill;




		[SerializeField]
		private float fill=1f;

		/// <summary>
		/// Effective maximum, maxHungerbar plus hungerLevelOffset. Awake gives 50 + 5 = 55, and
		/// every fraction-based gain and the fill ratio divide or multiply by it.
		/// </summary>
		private float curMaxHungerBar=50;

		private float maxHungerbar=50;
		private float curHungerbar=50;
		private float valueDecay=0.03f;


		private float hungerLevelOffset;


		/// <summary>
		/// Extra drain added to valueDecay each FixedUpdate. It grows with each benchmark and
		/// returns to zero on END_GAME or LEAVE_GAME.
		/// </summary>
		private float progressionDecay;


		/// <summary>
		/// True while the mouth is closed, which makes FixedUpdate clamp at zero instead of at the
		/// maximum.
		/// </summary>
		private bool hungerDecayOn;

		private bool isShaking;

		void Awake()
		{
			_instance = this;
			hungerLevelOffset = 5f;

			curMaxHungerBar = maxHungerbar + hungerLevelOffset;
			curHungerbar = curMaxHungerBar;

			GameSignals.OPEN_MOUTH.AddListener(HungerDecayOff);
			GameSignals.CLOSE_MOUTH.AddListener(HungerDecayOn);
			GameSignals.END_GAME.AddListener(OnGameEnd);
			GameSignals.LEAVE_GAME.AddListener(OnGameEnd);
			GameSignals.ON_MARK_REACH.AddListener(OnBenchmarkHit);

			GameSignals.INCREASE_HUNGER.AddListener(AddHunger);

			GameSignals.SHAKE_JUAN.AddListener(OnShakeJuan);
			GameSignals.TOGGLE_GWAPPLE_ABILITY.AddListener (OnGwappleActivate);


		}




		/// <summary>
		/// Resets the bar for a new run, using the upgrade's current value as the offset, so an
		/// offset of 10 gives a full bar of 60.
		/// </summary>
		public void OnSTartGAmex()
		{
			fill=1f;

			hungerLevelOffset = UpgradeManager.instance.GetCurrentValueForUpgrade("Hunger Bar");

			curMaxHungerBar = maxHungerbar + hungerLevelOffset;
			curHungerbar = curMaxHungerBar;
			this.gameObject.transform.localScale = Vector3.one;
		}

		void OnDestroy()
		{
			GameSignals.CLOSE_MOUTH.RemoveListener(HungerDecayOn);
			GameSignals.OPEN_MOUTH.RemoveListener(HungerDecayOff);
			GameSignals.END_GAME.RemoveListener(OnGameEnd);
			GameSignals.LEAVE_GAME.RemoveListener(OnGameEnd);
			GameSignals.ON_MARK_REACH.RemoveListener(OnBenchmarkHit);
			GameSignals.INCREASE_HUNGER.RemoveListener(AddHunger);
			GameSignals.SHAKE_JUAN.RemoveListener(OnShakeJuan);
			GameSignals.TOGGLE_GWAPPLE_ABILITY.RemoveListener (OnGwappleActivate);
		}
		void OnGwappleActivate(ISignalParameters parameters)
		{
			if (parameters.HasParameter ("abilityeffect"))
			{
				// Adds the fraction times the maximum with no cap of its own, e.g. 0.5 of 55 adds
				// RoundToInt(27.5) = 28.
				curHungerbar += Mathf.RoundToInt (float.Parse (parameters.GetParameter ("abilityeffect").ToString ()) * curMaxHungerBar);

			}
		}

		/// <summary>
		/// Costs 10 hunger when the sg_active pref is 0 or missing, and 3 otherwise.
		/// </summary>
		void OnShakeJuan(ISignalParameters parameters)
		{
			if(PlayerPrefs.GetInt("sg_active",0)==0){
			curHungerbar -= 10;
			}
			else{
				curHungerbar -= 3;
			}
		}
		/// <summary>
		/// Each benchmark adds 0.008 to the per-step drain when the is_active pref is 1, and 0.015
		/// otherwise.
		/// </summary>
		void OnBenchmarkHit(ISignalParameters parameters)
		{
			if(PlayerPrefs.GetInt("is_active",0)==1){
			progressionDecay += 0.008f;
			}
			else {
				progressionDecay += 0.015f;
			}
		}
		void OnGameEnd(ISignalParameters parameters)
		{
			progressionDecay=0;
		}
		void AddHunger(ISignalParameters parameters)
		{
			if(parameters.HasParameter("data"))
			{
				curHungerbar += Mathf.RoundToInt (float.Parse (parameters.GetParameter ("data").ToString ()) * curMaxHungerBar);

				if(PlayerPrefs.GetInt("is_active",0)==1){
					curHungerbar ++;
				}
				// The cap applies after the optional extra point, so a gain past the maximum ends
				// exactly at curMaxHungerBar.
				if (curHungerbar > curMaxHungerBar)
				{
					curHungerbar = curMaxHungerBar;
				}
			}
		}

		void HungerDecayOn(ISignalParameters parameters)
		{
			hungerDecayOn = true;
		}

		void HungerDecayOff(ISignalParameters parameters)
		{
			hungerDecayOn = false;
		}

		void FixedUpdate()
		{
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				curHungerbar-=valueDecay+progressionDecay;

				// Each step clamps one bound only: zero while the mouth is closed, the maximum
				// while it is open.
				if(hungerDecayOn)
				{
					if(curHungerbar <= 0)
					{
						curHungerbar = 0;
					}
				}
				else
				{
					if(curHungerbar >= curMaxHungerBar)
					{
						curHungerbar = curMaxHungerBar;
					}
				}

				fill = curHungerbar/curMaxHungerBar;

				// With a maximum of 55 this fires once hunger is 5.5 or less.
				if(fill <= 0.1f)
				{
					GameSignals.OPEN_MOUTH.ClearParameters();
					GameSignals.OPEN_MOUTH.AddParameter("updatesprt",true);
					GameSignals.OPEN_MOUTH.Dispatch();
					hungerDecayOn = false;

					fill =0;
					GameSignals.END_GAME.Dispatch();
				}

				// isShaking stops iTween from restarting the looped shake every step. Rising back
				// above 0.45 stops the shake and restores the position and scale.
				if(fill <= 0.45f && !isShaking)
				{
					isShaking = true;
					iTween.ShakeScale(this.gameObject, iTween.Hash("x", 0.03f, "y", 0.045f, "z", 0f, "time", 1f, "delay", 0.01f, "easetype", "linear", "looptype", "loop"));
				}
				else if(fill > 0.45f && isShaking)
				{
					this.gameObject.transform.localPosition = new Vector3(0.36f, -0.72f, 0);
					isShaking = false;
					//stop iTween shake
					iTween.Stop(this.gameObject);
					this.gameObject.transform.localScale = Vector3.one;
				}

				// Clamped only for the sprite, after both thresholds have used the raw ratio.
				if(fill > 1)
				{
					fill = 1;
				}

				hungerbar_fill.ClipRect = new Rect(0,0,1,fill);




			}
			else
			{
				// Outside the PLAYING state, any shake is stopped and the scale is reset every
				// step.
				this.gameObject.transform.localScale = Vector3.one;
				iTween.Stop(this.gameObject);
			}
		}


	}
}
