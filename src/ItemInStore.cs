/*
 * Drives one store entry's purchase button, select button and active marker. Start wires the tk2d
 * button events. Pressing a button shows a highlight effect, scrolling the store area hides it,
 * and a purchase click only dispatches while the highlight is still on. SetupButtons then reads
 * saved PlayerPrefs flags to show owned items as purchased and the saved choice as active. Clicks
 * go out as shared GameSignals, with the item type name as key and the item name as value.
 * SelectedItem, PurchaseItem and DeselectItem are public so other code can switch which buttons
 * show.
 */
using UnityEngine;

public class ItemInStore : MonoBehaviour
{
	[SerializeField] Game.StoreItem item;
	[SerializeField] Game.ItemType itemType;
	[SerializeField] tk2dUIItem PurchaseButton;
	[SerializeField] tk2dUIItem SelectButton;
	[SerializeField] GameObject ActiveButton;
	[SerializeField] GameObject SelectEfx;
	float initYPos;
	/// <summary>
	/// Optional scrollable area holding the store list. When set, scrolling hides the highlight, so
	/// a press that turns into a scroll sends no purchase on click.
	/// </summary>
	[SerializeField] tk2dUIScrollableArea ta;
	void Start()
	{

		// The highlight follows the select button's press and release. The select click dispatches
		// with no highlight check. SelectEfx must be assigned whenever SelectButton is.
		if(SelectButton != null )
		{
			SelectButton.OnClick += () =>
			{
			SelectDispatch();
			};
			SelectButton.OnDown += () =>
			{
			SelectEfx.SetActive(true);
			};
			SelectButton.OnUp += () =>
			{
			SelectEfx.SetActive(false);
			};
		}

		if(PurchaseButton != null)
		{

			if(ta != null)
			{
				ta.OnScroll += (obj) => 
				{
					if(SelectEfx.activeSelf == true)
					{
						SelectEfx.SetActive(false);
					}
				};
			}

			
			PurchaseButton.OnClick += () =>
			{
				Debug.LogError(1);
				// The highlight acts as a guard here. A scroll of the store area clears it after
				// the press, so only a press that is still highlighted reaches PurchaseDispatch.
				if(SelectEfx.activeSelf == true)
				{
					PurchaseDispatch();
				}

			};

			PurchaseButton.OnDown += () =>
			{
				initYPos =  transform.localPosition.y;
				SelectEfx.SetActive(true);
			};
			PurchaseButton.OnRelease += () =>
			{
				SelectEfx.SetActive(false);
				Debug.LogError(3);
			};
		}

		// Restores owned and chosen state from PlayerPrefs each time this entry starts.
		SetupButtons();
	}

	/// <summary>
	/// Works in two passes. First, if the saved ownership flag for this entry's item is 1,
	/// PurchaseItem(false) shows the select button and hides purchase. Second, if the saved
	/// selection names this item, SetItemActive shows only the active marker. Example: with
	/// isGMAPurchase = 1 and selectedCostume = "GMA_COSTUME", a GMA_COSTUME entry ends with
	/// ActiveButton on and both other buttons off.
	/// </summary>
	void SetupButtons()
	{
		if(itemType == Game.ItemType.COSTUME)
		{
			// Each branch pairs a flag with one item, so only the flag for this entry's item can
			// match. Items with no flag in this chain, such as the default costume, keep the
			// buttons set in the scene.
			if(PlayerPrefs.GetInt("isCityHallPurchase", 0) == 1 && item == Game.StoreItem.CITYHALL_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isGMAPurchase", 0) == 1 && item == Game.StoreItem.GMA_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isLunetaPurchase", 0) == 1 && item == Game.StoreItem.LUNETA_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isBoracayPurchase", 0) == 1 && item == Game.StoreItem.BORACAY_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isNewyearPurchase", 0) == 1 && item == Game.StoreItem.NEWYEAR_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isChineseNewYearPurchase", 0) == 1 && item == Game.StoreItem.CHINESENEWYEAR_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isValentinesPurchase", 0) == 1 && item == Game.StoreItem.VALENTINES_COSTUME)
			{
				PurchaseItem(false);
			}

			else if(PlayerPrefs.GetInt("isSantaPurchase", 0) == 1 && item == Game.StoreItem.SANTA_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isBearPurchase", 0) == 1 && item == Game.StoreItem.BEAR_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isSentaiPurchase", 0) == 1 && item == Game.StoreItem.SENTAI_COSTUME)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("isKatipuneroPurchase", 0) == 1 && item == Game.StoreItem.KATIPUNERO_COSTUME)
			{
				PurchaseItem(false);
			}

		}
		else if(itemType == Game.ItemType.BACKGROUND)
		{
			// Background ownership uses the *_lock keys, where a value of 1 counts as purchased.
			if(PlayerPrefs.GetInt("chbg_lock", 0) == 1 && item == Game.StoreItem.CITYHALL_BG)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("gmabg_lock", 0) == 1 && item == Game.StoreItem.GMA_BG)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("labg_lock", 0) == 1 && item == Game.StoreItem.LUNETA_BG)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("bybg_lock", 0) == 1 && item == Game.StoreItem.BORACAY_BG)
			{
				PurchaseItem(false);
			}
			
		}
		else if(itemType == Game.ItemType.POWERUPS)
		{
			// Power-ups are marked purchased when their flag is 1. No selection pass follows for
			// power-ups, so SetItemActive is never reached for them here.
			if(PlayerPrefs.GetInt("sg_active", 0) == 1 && item == Game.StoreItem.IRONSTOMACH)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("ggs_active", 0) == 1 && item == Game.StoreItem.GUAVASTORM)
			{
				PurchaseItem(false);
			}
			else if(PlayerPrefs.GetInt("is_active", 0) == 1 && item == Game.StoreItem.SUPERGUAVA)
			{
				PurchaseItem(false);
			}
		}

		if(itemType == Game.ItemType.COSTUME)
		{
			// The saved string must equal the case label exactly, the StoreItem name the store saves.
			switch(PlayerPrefs.GetString("selectedCostume", "DEFAULT_COSTUME"))
			{
				case "DEFAULT_COSTUME":
					if(item == Game.StoreItem.DEFAULT_COSTUME)
					{
						SetItemActive();
					}
					break;
					
				case "CITYHALL_COSTUME":
					if(item == Game.StoreItem.CITYHALL_COSTUME)
					{
						SetItemActive();
					}
					break;
					
				case "GMA_COSTUME":
				if(item == Game.StoreItem.GMA_COSTUME)
					{
						SetItemActive();
					}
					break;
					
				case "LUNETA_COSTUME":
				if(item == Game.StoreItem.LUNETA_COSTUME)
					{
						SetItemActive();
					}
					break;
				
				case "BORACAY_COSTUME":
					if(item == Game.StoreItem.BORACAY_COSTUME)
					{
						SetItemActive();
					}
					break;
					
				case "NEWYEAR_COSTUME":
				if(item == Game.StoreItem.NEWYEAR_COSTUME)
				{
					SetItemActive();
				}
					break;
					
				case "CHINESENEWYEAR_COSTUME":
				if(item == Game.StoreItem.CHINESENEWYEAR_COSTUME)
					{
						SetItemActive();
					}
					break;

				case "VALENTINES_COSTUME":
				if(item == Game.StoreItem.VALENTINES_COSTUME)
					{
						SetItemActive();
					}
					break;

				case "SANTA_COSTUME":
				if(item == Game.StoreItem.SANTA_COSTUME)
					{
						SetItemActive();
					}
					break;
				
				case "BEAR_COSTUME":
				if(item == Game.StoreItem.BEAR_COSTUME)
					{
						SetItemActive();
					}
					break;
				
				case "SENTAI_COSTUME":
				if(item == Game.StoreItem.SENTAI_COSTUME)
					{
						SetItemActive();
					}
					break;
				case "KATIPUNERO_COSTUME":
				if(item == Game.StoreItem.KATIPUNERO_COSTUME)
					{
						SetItemActive();
					}
					break;
			}
		}
		else if(itemType == Game.ItemType.BACKGROUND)
		{
			// Reads the same key and default as BackgroundManager, so the entry marked active here
			// is the background that manager loads.
			switch(PlayerPrefs.GetString("selectedBackground","DEFAULT_BG"))
			{
				case "DEFAULT_BG":
					if(item == Game.StoreItem.DEFAULT_BG)
					{
						SetItemActive();
					}
					break;
					
				case "CITYHALL_BG":
					if(item == Game.StoreItem.CITYHALL_BG)
					{
						SetItemActive();
					}
					break;
					
				case "GMA_BG":
					if(item == Game.StoreItem.GMA_BG)
					{
						SetItemActive();
					}
					break;
					
				case "LUNETA_BG":
					if(item == Game.StoreItem.LUNETA_BG)
					{
						SetItemActive();
					}
					break;
					
				case "BORACAY_BG":
					if(item == Game.StoreItem.BORACAY_BG)
					{
						SetItemActive();
					}
					break;
			}
		}
	}
	
	/// <summary>
	/// Shows this entry as the current choice. ActiveButton and SelectButton must be assigned;
	/// PurchaseButton may be absent.
	/// </summary>
	void SetItemActive()
	{
		ActiveButton.SetActive(true);
		SelectButton.gameObject.SetActive(false);
		
		if(PurchaseButton)
		{
			PurchaseButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Each shared signal is cleared before this entry's parameter is added, so only the current
	/// item travels with it. Example: key "COSTUME", value "GMA_COSTUME".
	/// </summary>
	void SelectDispatch()
	{
		Game.GameSignals.REQUEST_SOUND_SFX.ClearParameters();
		Game.GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
		Game.GameSignals.REQUEST_SOUND_SFX.Dispatch();
		
		Game.GameSignals.SELECT_UPGRADE.ClearParameters();
		Game.GameSignals.SELECT_UPGRADE.AddParameter(itemType.ToString(),item.ToString());
		Game.GameSignals.SELECT_UPGRADE.Dispatch();
	}
	
	/// <summary>
	/// Same pattern as SelectDispatch but sends ON_PURCHASE_SELECTED. Reached only through the
	/// highlight guard in the purchase click handler.
	/// </summary>
	void PurchaseDispatch()
	{
		Game.GameSignals.REQUEST_SOUND_SFX.ClearParameters();
		Game.GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","click");
		Game.GameSignals.REQUEST_SOUND_SFX.Dispatch();
		
		Game.GameSignals.ON_PURCHASE_SELECTED.ClearParameters();
		Game.GameSignals.ON_PURCHASE_SELECTED.AddParameter(itemType.ToString(),item.ToString());
		Game.GameSignals.ON_PURCHASE_SELECTED.Dispatch();
	}
	
	/// <summary>
	/// Does nothing when the entry has no select button. Otherwise it pulses the scale by 0.25 in x
	/// and y over 0.825 seconds. Unlike SetItemActive, it leaves the purchase button as it is.
	/// </summary>
	public void SelectedItem()
	{
		if(SelectButton != null)
		{
			ActiveButton.SetActive(true);
			SelectButton.gameObject.SetActive(false);
		
			iTween.PunchScale(gameObject,iTween.Hash("x",0.25f,
			                                         "y",0.25f,
			                                         "z",0.00f,
			                                         "time",0.825f,
			                                         "delay",0.00f,		
			                                         "easetype","linear"));
		}
	}
	
	/// <summary>
	/// Hides the purchase button and shows the select button. With autoSelect true, or with no
	/// select button, it shows the active marker instead. Example: PurchaseItem(true) leaves
	/// SelectButton unchanged and turns ActiveButton on.
	/// </summary>
	public void PurchaseItem(bool autoSelect = false)
	{
		if(SelectButton != null && autoSelect == false)
		{
			SelectButton.gameObject.SetActive(true);
		}
		else
		{
			if(ActiveButton != null)
			{
				ActiveButton.SetActive(true);
			}
		}

		if(PurchaseButton != null)
		{
			PurchaseButton.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reverses SelectedItem with no animation. Both buttons must be assigned.
	/// </summary>
	public void DeselectItem()
	{
		ActiveButton.SetActive(false);
		SelectButton.gameObject.SetActive(true);
	}
}
