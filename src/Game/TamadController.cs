/*
 * Drives the player character: it swaps in a costume sprite, plays its mouth, bite, yawn and sleep
 * animations, and turns touch input into mouth open and close signals. Awake subscribes to game
 * signals and OnDestroy unsubscribes them, and Awake reads the sprite's rest position before Start
 * replaces the sprite with the chosen costume. While no game is running, LateUpdate counts idle
 * time and puts the character to sleep. While a game runs, Update closes the mouth on touches in
 * the lower half of the screen and reopens it on release. The mouth trigger collider's enabled
 * flag is the shared open or closed state that the handlers and UpdateSprt read.
 */
namespace Game
{
	using Common.Signal;

	using System;

	using UnityEngine;

	public class TamadController : MonoBehaviour
	{
		#region CONSTANTS
		private const string OPEN_MOUTH_ANIM = "Open Mouth";
		private const string CLOSE_MOUTH_ANIM = "Close Mouth";
		private const string BITE_MOUTH_ANIM = "Bite";
		private const string YAWN_ANIM = "Yawn";
		private const string SLEEP_ANIM = "Sleep";
		#endregion
		
		#region VARIABLES
		private static TamadController _instance;
		
		/// <summary>
		/// AWAKE or ASLEEP; starting a game from ASLEEP plays a yawn first instead of opening the
		/// mouth at once.
		/// </summary>
		[SerializeField]
		private CharacterState tamadState;
		
		/// <summary>
		/// Enabled means the mouth is open; every mouth handler and UpdateSprt reads or writes this
		/// flag.
		/// </summary>
		[SerializeField]
		private BoxCollider2D mouthTrigger;
		
		private bool isGameStarted;
		
		private float idleTime;
		/// <summary>
		/// Idle seconds before sleep; at 60 frames per second LateUpdate reaches 15 after about 900
		/// frames.
		/// </summary>
		private float SleepTime = 15;
		
		// SPRITES
		[SerializeField]
		private tk2dSpriteAnimator tamad_anim;
		
		[SerializeField]
		private tk2dSpriteAnimator sleepIndicator_anim;
		
		[SerializeField]
		private tk2dUIItem toggleMouthTrigger;
		
		// positioning of sprite based on animations
		private Vector3 juanInitPos;
		/// <summary>
		/// Sprite local positions for each animation, applied before the matching clip plays;
		/// juanInitPos is the closed-mouth position.
		/// </summary>
		private Vector3 biteSprtPosOffset = new Vector3(0.06246936f, -0.2796259f, -0.01000023f);
		private Vector3 sleepingOffset = new Vector3(0.03465986f, -0.2294898f, -0.01000023f);
		private Vector3 openMouthOffset = new Vector3(0.06702721f, -0.272789f, -0.01000023f);
		public static TamadController _instantiate;

		private enum CharacterState : int
		{
			AWAKE,
			ASLEEP
		}
		
		public static TamadController Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Set when a touch in the lower half closed the mouth, so the mouth reopens once on
		/// release instead of every frame.
		/// </summary>
		private bool isTouchClose;

		[SerializeField]
		private Camera cam;     
		private RaycastHit hit;
		#endregion
		
		#region PUBLIC METHODS
		/// <summary>
		/// Reports the trigger's enabled flag, which the mouth handlers keep in step with the open
		/// or closed animation.
		/// </summary>
		public bool IsMouthOpen()
		{
			return mouthTrigger.enabled;
		}
		
		#endregion
		
		#region UNITY CALLBACKS
		private void Awake()
		{
			_instantiate = this;
			_instance = this;
			
			// Captured here because Awake runs before Start, where SelectAnimLibrary replaces this
			// animator; the value is reused as the closed-mouth position.
			juanInitPos = tamad_anim.transform.localPosition;
			
			GameSignals.OPEN_MOUTH.AddListener(OpenMouth);
			GameSignals.CLOSE_MOUTH.AddListener(CloseMouth);
			GameSignals.LEAVE_GAME.AddListener(ToogleGameEnd);
			
			GameSignals.GUAVA_EATEN_SCORE.AddListener(OnGuavaEaten);
			GameSignals.SHAKE_JUAN.AddListener(OnShakeJuan);
		}
		
		private void Start()
		{
			SelectAnimLibrary();
			
			tamad_anim.transform.localPosition = juanInitPos;
			tamad_anim.Play(CLOSE_MOUTH_ANIM);
		}
		
		/// <summary>
		/// Destroys the current animator object and instantiates the costume prefab from Resources
		/// under this object, copying the old local position and scale onto it and pointing
		/// tamad_anim at the new animator. Only the listed costume keys map to a path.
		/// </summary>
		private void SelectAnimLibrary()
		{
			// REVERT BACK THIS OBJECT POSITION
			gameObject.transform.localPosition = new Vector3(0.0f, -2.07f, 0.0f);

			string filePath = string.Empty;
			// Read before Destroy so the replacement sprite can take the same placement.
			Vector3 sprtlocalPos = tamad_anim.gameObject.transform.localPosition;
			Vector3 sprtScale = tamad_anim.gameObject.transform.localScale;
			Destroy(tamad_anim.gameObject);

			switch(PlayerPrefs.GetString("selectedCostume", "DEFAULT_COSTUME"))
			{
				case "DEFAULT_COSTUME":
				{
					filePath += "CostumeJuan/Default";
					break;
				}
				case "SANTA_COSTUME":
				{
					filePath += "CostumeJuan/Santa";
					break;
				}
				case "NEWYEAR_COSTUME":
				{
					filePath += "CostumeJuan/NewYear";
					break;
				}
				case "BEAR_COSTUME":
				{
					filePath += "CostumeJuan/Bear";
					break;
				}
				case "SENTAI_COSTUME":
				{
					filePath += "CostumeJuan/Sentai";
					break;
				}
				case "KATIPUNERO_COSTUME":
				{
					filePath += "CostumeJuan/Katipunero";
					break;
				}
				case "BORACAY_COSTUME":
				{
					filePath += "CostumeJuan/Boracay";
					break;
				}
				case "CITYHALL_COSTUME":
				{
					filePath += "CostumeJuan/CityHall";
					break;
				}
				case "LUNETA_COSTUME":
				{
					filePath += "CostumeJuan/Luneta";
					break;
				}
				case "GMA_COSTUME":
				{
					filePath += "CostumeJuan/GMA";
					break;
				}
				case "CHINESENEWYEAR_COSTUME":
				{
					filePath += "CostumeJuan/ChineseNewYear";
					break;
				}
				case "VALENTINES_COSTUME":
				{
					filePath += "CostumeJuan/Valentines";
					// Only this costume moves the root object left; the line above resets it for
					// all others.
					gameObject.transform.localPosition = new Vector3(-0.29f, -2.07f, 0.0f);
					break;
				}
			}

			GameObject juan_sprt = Instantiate(Resources.Load(filePath, typeof(GameObject))) as GameObject;
			juan_sprt.transform.parent = this.transform;
			juan_sprt.transform.localPosition = sprtlocalPos;
			juan_sprt.transform.localScale = sprtScale;
			tamad_anim = juan_sprt.GetComponent<tk2dSpriteAnimator>();
		}

		private void OnDestroy()
		{
			GameSignals.OPEN_MOUTH.RemoveListener(OpenMouth);
			GameSignals.CLOSE_MOUTH.RemoveListener(CloseMouth);
			GameSignals.LEAVE_GAME.RemoveListener(ToogleGameEnd);
			
			GameSignals.GUAVA_EATEN_SCORE.RemoveListener(OnGuavaEaten);
			GameSignals.SHAKE_JUAN.RemoveListener(OnShakeJuan);
		}

		// changes the tamad_anim library
		private void OnChangeCostume(ISignalParameters parameters)
		{
			SelectAnimLibrary();
			tamad_anim.transform.localPosition = juanInitPos;
			tamad_anim.Play(CLOSE_MOUTH_ANIM);

			if(tamadState == CharacterState.ASLEEP)
			{
				tamadState = CharacterState.AWAKE;
				sleepIndicator_anim.gameObject.SetActive(false);
			}
		}

		public void OnManualCallChangeCostume()
		{
			SelectAnimLibrary();
			tamad_anim.transform.localPosition = juanInitPos;
			tamad_anim.Play(CLOSE_MOUTH_ANIM);
			
			if(tamadState == CharacterState.ASLEEP)
			{
				tamadState = CharacterState.AWAKE;
				sleepIndicator_anim.gameObject.SetActive(false);
			}
		}

		private void LateUpdate()
		{
			if(!isGameStarted)
			{
				// Handle idle
				if(tamadState == CharacterState.AWAKE)
				{
					// Counts only while awake and out of a game; once asleep it stops growing, and
					// starting or leaving a game resets it to zero.
					idleTime += Time.deltaTime;
					
					if(idleTime >= SleepTime)
					{
						GoToSleep();
					}
				}
			}
		}

		private void OnGUdI()
		{
			if(GUI.Button (new Rect(20, 100, 175, 175), "Multitouch " + Input.multiTouchEnabled.ToString()))
			{
				if(Input.multiTouchEnabled)
				{
					Input.multiTouchEnabled = false;
				}
				else
				{
					Input.multiTouchEnabled = true;
				}
			}


			if(Input.touchCount > 0)
			{
				GUI.TextArea (new Rect(20, 300, 175, 175), Input.GetTouch(0).position.ToString());
			}

		}
		
		private void Update()
		{
			if(isGameStarted)
			{
				if(Input.touchCount > 0)
				{
					// Touch positions start at the bottom of the screen, so this is the lower
					// half; Screen.height/2 is integer division.
					if(Input.GetTouch(0 ).position.y < Screen.height/2)
					{
						isTouchClose = true;
						ToggleMouthClose();
						
					}

					// Reopens when the touch ends or moves above the midline, but only if this
					// touch closed the mouth.
					if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).position.y > Screen.height/2)
					{
						if(isTouchClose)
						{
							ToggleMouthOpen();
							isTouchClose = false;
						}
						

					}
					
					// Casts a 3D physics ray from the camera at the pointer position and calls
					// CoinSwipeHit on a hit object tagged Coin that carries a Coin component.
					Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1f));
					if(Physics.Raycast(ray,out hit))
					{
						if(hit.transform.tag.Equals("Coin") && hit.transform.GetComponent<Coin>())
						{
							hit.transform.GetComponent<Coin>().CoinSwipeHit();
						}
					}
					
					

				}
				else
				{
					// No touches this frame, so a mouth closed by a touch that vanished without an
					// Ended phase is reopened.
					if(isTouchClose)
					{
						ToggleMouthOpen();
						isTouchClose = false;
					}
				}

			}
		}
		#endregion
		
		#region GAME CONTROLS
		private void OnShakeJuan(ISignalParameters parameters)
		{
			// Shakes the whole root object by 0.1 units on x and y for one second after a 0.1
			// second delay.
			iTween.ShakePosition(gameObject, iTween.Hash("x", .1f, "y", .1f, "time",1f,"delay",0.1f,"easetype", "linear", "looptype", "linear"));
		}

		private void GoToSleep()
		{
			tamad_anim.transform.localPosition = sleepingOffset;
			
			tamadState = CharacterState.ASLEEP;
			tamad_anim.Play(SLEEP_ANIM);
			
			sleepIndicator_anim.gameObject.SetActive(true);
			sleepIndicator_anim.Play();
		}
		
		private void OnGuavaEaten(ISignalParameters parameters)
		{
			// Leaves a bite already in progress running instead of restarting it; when it
			// completes, AnimDone_Bite returns to the open-mouth pose.
			if(!tamad_anim.IsPlaying(BITE_MOUTH_ANIM))
			{
				
				tamad_anim.AnimationCompleted = AnimDone_Bite;
				tamad_anim.AnimationEventTriggered = null;
				
				tamad_anim.transform.localPosition = biteSprtPosOffset;
				tamad_anim.Play(BITE_MOUTH_ANIM);
			}
			
		}
		#endregion
		
		#region GAME ANIM
		private void LeanLeft()
		{
			UpdateSprt();
		}
		
		private void LeanRight()
		{
			UpdateSprt();
		}
		
		private void SitStraight()
		{
			UpdateSprt();
		}
		#endregion
		
		#region GAME FUNCTION
		
		private void OpenMouth(ISignalParameters parameters)
		{
			
			mouthTrigger.enabled = true;
			
			UpdateSprt();
		}
		
		private void CloseMouth(ISignalParameters parameters)
		{
			
			mouthTrigger.enabled = false;
			
			UpdateSprt();
		}

		private void ToggleMouthOpen()
		{

			// Acts only while the game controller reports PLAYING; the dispatched signal also
			// reaches this object's own OpenMouth listener, which plays the open animation.
			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				mouthTrigger.enabled = true;
				GameSignals.OPEN_MOUTH.Dispatch();
			}
		}

		private void ToggleMouthClose()
		{

			if(GameController.Instance.GetCurrentState() == GameController.GameState.PLAYING)
			{
				mouthTrigger.enabled = false;
				GameSignals.CLOSE_MOUTH.Dispatch();
			}
		}

		/// <summary>
		/// Handles LEAVE_GAME: an awake character returns to the closed pose, a sleeping one keeps
		/// its sleep animation; the mouth closes and the idle countdown restarts.
		/// </summary>
		private void ToogleGameEnd(ISignalParameters parameters)
		{
			if(tamadState == CharacterState.AWAKE)
			{
				tamad_anim.transform.localPosition = juanInitPos;
				tamad_anim.Play(CLOSE_MOUTH_ANIM);
			}
			
			mouthTrigger.enabled = false;
			isGameStarted = false;
			
			idleTime = 0.0f;
		}
		
		/// <summary>
		/// Starts play: a sleeping character wakes with a yawn and its mouth opens in
		/// AnimDone_Yawn, while an awake one opens at once.
		/// </summary>
		public void ToogleGameStartx()
		{
			idleTime = 0.0f;

			if(tamadState == CharacterState.ASLEEP)
			{
				tamadState = CharacterState.AWAKE;
				tamad_anim.Play(YAWN_ANIM);
				
				tamad_anim.AnimationCompleted = AnimDone_Yawn;
				tamad_anim.AnimationEventTriggered = null;

				sleepIndicator_anim.gameObject.SetActive(false);
			}
			else
			{
				mouthTrigger.enabled = true;

				UpdateSprt();
			}
			
			isGameStarted = true;
		}
		#endregion
		
		#region HELPER FUNCTION
		/// <summary>
		/// Picks the pose from the trigger flag: open offset and open clip when enabled, rest
		/// position and closed clip otherwise.
		/// </summary>
		private void UpdateSprt()
		{
			if(mouthTrigger.enabled)
			{
				tamad_anim.transform.localPosition = openMouthOffset;
				
				tamad_anim.Play(OPEN_MOUTH_ANIM);
			}
			else
			{	
				tamad_anim.transform.localPosition = juanInitPos;
				
				tamad_anim.Play(CLOSE_MOUTH_ANIM);
			}
		}
		#endregion
		
		#region ANIM CALLBACKS
		private void AnimDone_Yawn(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			// Clears the callbacks so later clips on this animator do not run this handler again.
			tamad_anim.AnimationCompleted = null;
			tamad_anim.AnimationEventTriggered = null;
			
			mouthTrigger.enabled = true;
			UpdateSprt();
		}
		
		private void AnimDone_Bite(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			tamad_anim.AnimationCompleted = null;
			tamad_anim.AnimationEventTriggered = null;
						
			tamad_anim.transform.localPosition = openMouthOffset;
			tamad_anim.Play(OPEN_MOUTH_ANIM);
		}
		
		private void AnimDone_Eating(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
		{
			tamad_anim.AnimationCompleted = null;
			tamad_anim.AnimationEventTriggered = null;
			
			tamad_anim.transform.localPosition = juanInitPos;
			tamad_anim.Play(CLOSE_MOUTH_ANIM);
		}

		#endregion
	}
}
