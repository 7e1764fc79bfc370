/*
 * Runs a clickable ability button whose costume sprite sheet is picked from the saved
 * "selectedBackground" preference. A click while the game is PLAYING plays the Activate clip,
 * dispatches TOGGLE_GWAPPLE_ABILITY with the effect value, requests a sound effect and disables
 * the collider. Update then counts the cooldown down only while PLAYING and the collider is off,
 * and re-enables the collider when it runs out. The collider's enabled flag is the shared "ready"
 * state. Start and game-end reset the cooldown from the "Guapple" upgrade value.
 */
using UnityEngine;

namespace Game{
	public class Gwapple : MonoBehaviour {
	
		/// <summary>
		/// Set in Awake, so the most recently awakened Gwapple is the one Instance returns.
		/// </summary>
		private static Gwapple _instance;
		private tk2dUIItem me_button;
		private BoxCollider me_collisionBox;
		[SerializeField]private tk2dSpriteAnimator gwapple_anim;
		
		private float maxAbilityDuration = 5.0f;
		private float abilityDuration = 5.0f;

		/// <summary>
		/// The serialized value is overwritten by the "Guapple" upgrade value at game start and at
		/// game end.
		/// </summary>
		[SerializeField]private float cooldown = 10;
		private float maxCooldown = 10;
		private bool abilityOn;
		/// <summary>
		/// Sent to listeners as the "abilityeffect" parameter each time the ability fires.
		/// </summary>
		private float abilityEffect = .15f;

		private string GWAPPLE_IDLE_ANIM = "Idle";
		private string GWAPPLE_ACTIVATE_ANIM = "Activate";

		private Vector3 initPos;
		/// <summary>
		/// Replaces the animator's local position during the Activate clip, rather than adding to
		/// it; AnimDone_InBushes restores initPos.
		/// </summary>
		private Vector3 activateOffset = new Vector3(0, .34f, 0);
		
		[SerializeField]tk2dSprite mySprite;

		public static Gwapple Instance{
			get{
				return _instance;
			}
		}

		void Awake ()
		{
			_instance = this;
		}
		
		void Start () {
			me_button = GetComponent<tk2dUIItem> ();
			
			me_button.OnClick += () => {ActivateAbility();};
			
			me_collisionBox = GetComponent<BoxCollider>();
			GameSignals.END_GAME.AddListener(OnEndGame);
			// Read before SetCostume replaces gwapple_anim, and the clone is placed at that same
			// local position, so initPos stays valid for the new sheet.
			initPos = gwapple_anim.transform.localPosition;

			SetCostume ();

		}

		/// <summary>
		/// Swaps the animated child for a costume prefab loaded from Resources, chosen by
		/// background key, and rebinds gwapple_anim and mySprite to it. Call it again to change the
		/// costume at runtime.
		/// </summary>
		public void SetCostume(){
			string pathToSheetName = string.Empty;
			Vector3 tmpPos = gwapple_anim.gameObject.transform.localPosition;
			Vector3 tmpScale = gwapple_anim.gameObject.transform.localScale;
			// Position and scale are copied first because Unity defers the actual destruction to
			// the end of the frame.
			Destroy(gwapple_anim.gameObject);
			switch(PlayerPrefs.GetString("selectedBackground", "DEFAULT_BG")){
				case "DEFAULT_BG":
					pathToSheetName += "CostumeGwapple/Default";
				break;
				case "CITYHALL_BG":
					pathToSheetName += "CostumeGwapple/CityHall";
				break;			
				case "GMA_BG":
					pathToSheetName += "CostumeGwapple/GMA";
				break;
				case "LUNETA_BG":
					pathToSheetName += "CostumeGwapple/Luneta";
				break;
				case "BORACAY_BG":
					pathToSheetName += "CostumeGwapple/Boracay";
				break;
			
			
			}

			GameObject cloneSheet = Instantiate(Resources.Load(pathToSheetName,typeof(GameObject)))as GameObject;
			cloneSheet.transform.parent = this.transform;

			cloneSheet.transform.localPosition = tmpPos;
			cloneSheet.transform.localScale = tmpScale;
			gwapple_anim = cloneSheet.GetComponent<tk2dSpriteAnimator>();
			mySprite = cloneSheet.GetComponent<tk2dSprite>();
			gwapple_anim.Play(GWAPPLE_IDLE_ANIM);
		}
		
		void OnDestroy ()
		{ 
			GameSignals.PAUSE_GAME.RemoveListener(OnPauseGame);
			GameSignals.END_GAME.RemoveListener(OnEndGame);
		}
		
		/// <summary>
		/// Only an active object is reset: the collider is enabled so the ability is ready at once,
		/// and the cooldown is taken from the upgrade level.
		/// </summary>
		public void OnSTartGamex(){

			if(this.gameObject.activeInHierarchy)
			{
				me_collisionBox.enabled = true;
				maxCooldown = UpgradeManager.instance.GetCurrentValueForUpgrade("Guapple");

				cooldown = maxCooldown;
			}
		}

		void OnPauseGame (Common.Signal.ISignalParameters parameters)
		{
			me_collisionBox.enabled = false;
		}
		
		void OnEndGame (Common.Signal.ISignalParameters parameters)
		{
			// Leaves the ability unusable until OnSTartGamex re-enables it.
			me_collisionBox.enabled = false;
			maxCooldown = UpgradeManager.instance.GetCurrentValueForUpgrade("Guapple");
			cooldown = maxCooldown;
		}
		
		void ActivateAbility()
		{
			// Clicks outside the PLAYING state do nothing and start no cooldown.
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				gwapple_anim.transform.localPosition = activateOffset;
				// Once the Activate clip finishes, the handler moves the sprite back to initPos
				// and returns it to Idle.
				gwapple_anim.AnimationCompleted = AnimDone_InBushes;
				gwapple_anim.Play(GWAPPLE_ACTIVATE_ANIM);

				GameSignals.TOGGLE_GWAPPLE_ABILITY.ClearParameters();
				GameSignals.TOGGLE_GWAPPLE_ABILITY.AddParameter("abilityeffect", abilityEffect);
				GameSignals.TOGGLE_GWAPPLE_ABILITY.Dispatch();

				// A disabled collider is what Update treats as "cooling down".
				me_collisionBox.enabled = false;

				GameSignals.REQUEST_SOUND_SFX.ClearParameters();
				GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","activatepowerup");
				GameSignals.REQUEST_SOUND_SFX.Dispatch();
			}
		}
		
		/// <summary>
		/// Time accrues only in the PLAYING state, so pauses do not shorten the wait. For example,
		/// with maxCooldown 10 the button returns after 10 seconds of play.
		/// </summary>
		void Update () {
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING && !me_collisionBox.enabled)
			{
				cooldown -= Time.deltaTime;
				
				if(cooldown <= 0)
				{
					me_collisionBox.enabled = true;
					// Refilled here so the next activation waits the full time again.
					cooldown = maxCooldown;
				}
			}
		}
		
		void AnimDone_Popout(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			gwapple_anim.AnimationCompleted = AnimDone_InBushes;
			abilityOn = true;
		}
		
		void AnimDone_InBushes(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			// Cleared so completions of the Idle clip do not rerun this handler.
			gwapple_anim.AnimationCompleted = null;
			gwapple_anim.transform.localPosition = initPos;
			gwapple_anim.Play(GWAPPLE_IDLE_ANIM);
		}

		void AnimDone_Popin(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			gwapple_anim.AnimationCompleted = null;
			gwapple_anim.transform.localPosition = initPos;
			gwapple_anim.Play(GWAPPLE_IDLE_ANIM);
			
			Debug.LogError("nag play idle");
		}
	}
}
