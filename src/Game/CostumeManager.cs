/*
 * Drives a costume picker for the Juan character. It steps through a fixed list of costumes, swaps
 * in the matching animated prefab loaded from Resources, and shows the costume's name along with
 * its price or ownership status and the select and buy buttons. The chosen costume is stored in
 * PlayerPrefs under "CurrentCostume", each purchase sets its own "is<Name>Purchase" flag, and
 * Start restores the saved choice. Buying runs through signals: OnRequestAccept sends the price
 * out on BUY_WITH_COIN, and OnBuySelectedItem applies the success or failure result it receives.
 * Every handler acts on curCostume, the costume last picked.
 */
using System;
using Game;
using UnityEngine;

namespace Game
{
	public class CostumeManager : MonoBehaviour
	{
		/// <summary>
		/// Order matters: the numeric value is both the paging position and the index into
		/// CostumePrice, so Santa is 0, Valentines is 10 and Default is 11. The names are also
		/// stored in PlayerPrefs and built into key names, so renaming one detaches its saved data.
		/// </summary>
		private enum Costume
		{
			Santa,
			Newyear,
			Bear,
			Sentai,
			Katipunero,
			Boracay,
			CityHall,
			Luneta,
			GMA,
			ChineseNewYear,
			Valentines,
			Default
		}

		[SerializeField]
		private tk2dTextMesh CostumeName;

		[SerializeField]
		private tk2dTextMesh CostumeDescription;

		/// <summary>
		/// Animator of the costume instance now on screen; SelectAnimLibrary destroys its
		/// GameObject before replacing it, so it must point to a live object before the first call.
		/// </summary>
		[SerializeField]
		private tk2dSpriteAnimator juanCostume;

		[SerializeField]
		private GameObject selectButton;

		[SerializeField]
		private GameObject buyButton;

		private CostumeManager.Costume curCostume = CostumeManager.Costume.Default;

		/// <summary>
		/// One price per costume, indexed by the Costume value; its 11 entries cover Santa through
		/// Valentines, and Default has no entry.
		/// </summary>
		private int[] CostumePrice = new int[]
		{
			500,
			500,
			500,
			500,
			500,
			500,
			500,
			500,
			500,
			500,
			500
		};

		/// <summary>
		/// Assigned in Awake to the instance that woke last; the Instance property just returns it.
		/// </summary>
		public static CostumeManager _instance;

		public static CostumeManager Instance
		{
			get
			{
				return CostumeManager._instance;
			}
		}

		/// <summary>
		/// Swaps the displayed character by destroying the current costume object, loading the
		/// prefab at "CostumeJuan/&lt;name&gt;", and caching the new object's animator in
		/// juanCostume.
		/// </summary>
		private void SelectAnimLibrary()
		{
			UnityEngine.Object.Destroy(this.juanCostume.gameObject);
			string path = string.Empty;
			switch (this.curCostume)
			{
			case CostumeManager.Costume.Default:
				path += "CostumeJuan/Default";
				break;
			case CostumeManager.Costume.Santa:
				path += "CostumeJuan/Santa";
				break;
			case CostumeManager.Costume.Newyear:
				path += "CostumeJuan/NewYear";
				break;
			case CostumeManager.Costume.Bear:
				path += "CostumeJuan/Bear";
				break;
			case CostumeManager.Costume.Sentai:
				path += "CostumeJuan/Sentai";
				break;
			case CostumeManager.Costume.Katipunero:
				path += "CostumeJuan/Katipunero";
				break;
			case CostumeManager.Costume.Boracay:
				path += "CostumeJuan/Boracay";
				break;
			case CostumeManager.Costume.CityHall:
				path += "CostumeJuan/CityHall";
				break;
			case CostumeManager.Costume.Luneta:
				path += "CostumeJuan/Luneta";
				break;
			case CostumeManager.Costume.GMA:
				path += "CostumeJuan/GMA";
				break;
			case CostumeManager.Costume.ChineseNewYear:
				path += "CostumeJuan/ChineseNewYear";
				break;
			case CostumeManager.Costume.Valentines:
				path += "CostumeJuan/Valentines";
				break;
			}
			// Resources.Load resolves the path inside a Resources folder; Instantiate then clones
			// the loaded prefab into the scene.
			GameObject costume = UnityEngine.Object.Instantiate(Resources.Load(path, typeof(GameObject))) as GameObject;
			costume.layer = 10;
			costume.transform.parent = base.transform;
			costume.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			// This sets the world position; OnPickCostume later overrides localPosition for most
			// costumes.
			costume.transform.position = new Vector3(0f, 0.3f, 0f);
			this.juanCostume = costume.GetComponent<tk2dSpriteAnimator>();
		}

		private void Awake()
		{
			Debug.LogError(base.gameObject.name);
			CostumeManager._instance = this;
		}

		private void Start()
		{
			// The saved string was written with Costume.ToString(), so Enum.Parse maps it back;
			// when nothing is saved, it falls back to "Default".
			this.curCostume = (CostumeManager.Costume)Enum.Parse(typeof(CostumeManager.Costume), PlayerPrefs.GetString("CurrentCostume", "Default"));
			this.SelectAnimLibrary();
			this.juanCostume.Play("Close Mouth");
			this.CostumeDescription.text = "Selected";
			this.selectButton.SetActive(false);
			if (this.curCostume != CostumeManager.Costume.Default)
			{
				this.CostumeName.text = this.curCostume.ToString();
			}
			if (this.curCostume == CostumeManager.Costume.Newyear)
			{
				this.CostumeName.text = "New Year";
			}
			else if (this.curCostume == CostumeManager.Costume.ChineseNewYear)
			{
				this.CostumeName.text = "Chinese\n New Year";
			}
			else
			{
				this.CostumeName.text = this.curCostume.ToString();
			}
		}

		private void OnApplicationQuit()
		{
		}

		/// <summary>
		/// Starts a coin purchase when the accepted request carries "PurchaseCostume", sending the
		/// current costume's price and a "costume" purchase type on BUY_WITH_COIN.
		/// </summary>
		private void OnRequestAccept(Common.Signal.ISignalParameters parameters)
		{
			if (parameters.HasParameter("PurchaseCostume"))
			{
				GameSignals.BUY_WITH_COIN.ClearParameters();
				GameSignals.BUY_WITH_COIN.AddParameter("itemcost", this.CostumePrice[(int)this.curCostume]);
				GameSignals.BUY_WITH_COIN.AddParameter("purchasetype", "costume");
				GameSignals.BUY_WITH_COIN.Dispatch();
			}
		}

		private void OnBuySelectedItem(Common.Signal.ISignalParameters parameters)
		{
			if (parameters.HasParameter("purchasesuccesscostume"))
			{
				// The parameter is turned into text and parsed, so any value whose string form is
				// "True" or "False", in any letter case, is accepted.
				if (bool.Parse(parameters.GetParameter("purchasesuccesscostume").ToString()))
				{
					PlayerPrefs.SetString("CurrentCostume", this.curCostume.ToString());
					this.CostumeDescription.text = "Selected";
					this.selectButton.SetActive(false);
					this.buyButton.SetActive(false);
					this.juanCostume.Play("Close Mouth");
					// Marks the costume as owned; OnPickCostume reads this flag and treats 0 as
					// not bought.
					PlayerPrefs.SetInt("is" + this.curCostume.ToString() + "Purchase", 1);
					GameSignals.REQUEST_SOUND_SFX.ClearParameters();
					GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "purchaseIAP");
					GameSignals.REQUEST_SOUND_SFX.Dispatch();
				}
				else
				{
					GameSignals.INFORM_PLAYER.ClearParameters();
					GameSignals.INFORM_PLAYER.AddParameter("infomsg", "Not Enough Coins\n");
					GameSignals.INFORM_PLAYER.Dispatch();
					GameSignals.REQUEST_SOUND_SFX.ClearParameters();
					GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
					GameSignals.REQUEST_SOUND_SFX.Dispatch();
				}
			}
		}

		/// <summary>
		/// Saves whichever costume is currently shown as the player's choice. OnPickCostume enables
		/// the select button only for Default or a purchased costume that isn't already selected.
		/// </summary>
		private void OnSelectCostume(Common.Signal.ISignalParameters parameters)
		{
			PlayerPrefs.SetString("CurrentCostume", this.curCostume.ToString());
			this.CostumeDescription.text = "Selected";
			this.selectButton.SetActive(false);
		}

		private void OnBuyCostume(Common.Signal.ISignalParameters parameters)
		{
		}

		private void OnPickCostume(Common.Signal.ISignalParameters parameters)
		{
			if (parameters.HasParameter("selectcostume"))
			{
				this.buyButton.SetActive(false);
				// Adds the signed step to the enum value; for example, Luneta (7) with a step of
				// -1 becomes CityHall (6).
				this.curCostume += int.Parse(parameters.GetParameter("selectcostume").ToString());
				if ((int)this.curCostume < 0)
				{
					// Stepping back from Santa gives -1, which wraps around to Default (11).
					this.curCostume = CostumeManager.Costume.Default;
				}
				// Wraps forward: one step past Default becomes Santa (0).
				// This only handles one step past the end.
				if (this.curCostume - 1 == CostumeManager.Costume.Default)
				{
					this.curCostume = CostumeManager.Costume.Santa;
				}
				this.SelectAnimLibrary();
				if (this.curCostume == CostumeManager.Costume.Default)
				{
					this.juanCostume.Play("Close Mouth");
					this.CostumeName.text = "Juan";
					this.CostumeDescription.text = "Default Look";
					this.selectButton.SetActive(true);
					if (PlayerPrefs.GetString("CurrentCostume", "Default") == this.curCostume.ToString())
					{
						this.CostumeDescription.text = "Selected";
						this.selectButton.SetActive(false);
					}
				}
				else
				{
					this.SelectAnimLibrary();
					this.juanCostume.Play("Close Mouth");
					// A flag of 0 means the costume isn't owned, so the buy prompt with its price
					// replaces the select button.
					if (PlayerPrefs.GetInt("is" + this.curCostume.ToString() + "Purchase", 0) == 0)
					{
						if (this.curCostume == CostumeManager.Costume.CityHall)
						{
							this.CostumeDescription.text = "Buy City Hall Costume for " + this.CostumePrice[(int)this.curCostume] + " Coins";
						}
						else if (this.curCostume == CostumeManager.Costume.Newyear)
						{
							this.CostumeDescription.text = "Buy New Year Costume for " + this.CostumePrice[(int)this.curCostume] + " Coins";
						}
						else if (this.curCostume == CostumeManager.Costume.ChineseNewYear)
						{
							this.CostumeDescription.text = "Buy Chinese New Year Costume for " + this.CostumePrice[(int)this.curCostume] + " Coins";
						}
						else
						{
							this.CostumeDescription.text = "Buy " + this.curCostume.ToString() + " Costume for " + this.CostumePrice[(int)this.curCostume] + " Coins";
						}
						this.selectButton.SetActive(false);
						this.buyButton.SetActive(true);
					}
					else if (PlayerPrefs.GetString("CurrentCostume", "Default") == this.curCostume.ToString())
					{
						this.CostumeDescription.text = "Selected";
						this.selectButton.SetActive(false);
					}
					else
					{
						this.CostumeDescription.text = "Purchased";
						this.selectButton.SetActive(true);
					}
					// Names that contain spaces are written out by hand. New Year moves to y 0.7
					// and the catch-all branch to y 0.5, while Chinese New Year and City Hall keep
					// the position set by SelectAnimLibrary.
					if (this.curCostume == CostumeManager.Costume.Newyear)
					{
						this.CostumeName.text = "New Year";
						this.juanCostume.transform.localPosition = new Vector3(0f, 0.7f, -5.1f);
					}
					else if (this.curCostume == CostumeManager.Costume.ChineseNewYear)
					{
						this.CostumeName.text = "Chinese\n New Year";
					}
					else if (this.curCostume == CostumeManager.Costume.CityHall)
					{
						this.CostumeName.text = "City Hall";
					}
					else
					{
						this.CostumeName.text = this.curCostume.ToString();
						this.juanCostume.transform.localPosition = new Vector3(0f, 0.5f, -5.1f);
					}
				}
			}
		}
	}
}
