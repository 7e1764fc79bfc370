/*
 * Runs the shop scene: four tabbed views for costumes, upgrades, powerups and backgrounds, a
 * confirmation popup, and a coin balance kept in PlayerPrefs. Control arrives only through
 * GameSignals listeners added in Awake and removed in OnDestroy. OnPurchaseSelected stores the
 * tapped item in SelectedItem and selectedItemType and opens the popup. OnConfirmPurchase then
 * prices the item, charges for it and applies it through PurchaseSelected. Upgrade levels live in
 * dataMap, which is built from XML in Start and mirrored to PlayerPrefs keys, so
 * ReadUpgradeXMLFile must run before anything indexes it.
 */
using System;
using System.Collections.Generic;
using Common.Xml;
using Common.Signal;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SocialPlatforms;

namespace Game
{

	/// <summary>
	/// The Store Main Class that Monitors the actions to be made on the Store!
	/// </summary>
	public class StoreController : MonoBehaviour {
		
		#region Inspector
		/// <summary>
		/// Text asset holding the upgrade XML. ReadUpgradeXMLFile expects an "Upgrades" element
		/// whose children each carry a "name" attribute.
		/// </summary>
		[SerializeField]
		private UnityEngine.TextAsset UpgradeData;
		/// <summary>
		/// Upgrade records keyed by their XML "name". The code reads the keys "Sunflower",
		/// "Bantay", "Bird", "Guapple" and "Hunger Bar", and a missing key throws
		/// KeyNotFoundException on first access.
		/// </summary>
		private Dictionary<string,UpgradeData> dataMap;
	
		#region UIViews
		[SerializeField]
		private GameObject upgradeView;
		[SerializeField]
		private GameObject customeView;
		[SerializeField]
		private GameObject powerupView;
		[SerializeField]
		private GameObject backgroundSelectView;
		#endregion
		
		#region UITabs
		/// <summary>
		/// Each tab handler activates exactly one of these four sprites together with its matching
		/// view.
		/// </summary>
		[SerializeField]
		private tk2dSprite costumeTab;
		[SerializeField]
		private tk2dSprite upgradeTab;
		[SerializeField]
		private tk2dSprite powerupTab;
		[SerializeField]
		private tk2dSprite bgSelectTab;
		#endregion
		
		/// <summary>
		/// Popup shown by OnPurchaseSelected and hidden again by OnConfirmPurchase; its prompt text
		/// goes into ConfirmTextMsg.
		/// </summary>
		[SerializeField]
		private GameObject ConfirmationWindow;
		[SerializeField]
		private tk2dTextMesh ConfirmTextMsg;
		/// <summary>
		/// The item and category the popup is about. Both are reset to EMPTY and NA on every tab
		/// switch, so a pick from another tab is not carried over.
		/// </summary>
		[SerializeField]
		private StoreItem SelectedItem;
		[SerializeField]
		private ItemType selectedItemType;
		
		[SerializeField]
		private GameObject[] BG_locksIndicators;
		
		/// <summary>
		/// Buttons are addressed by position. costumes needs 12 entries, with the default costume
		/// at index 0, and backgrounds needs 5, with the default background at index 0. In
		/// powerups, IRONSTOMACH is at 0, SUPERGUAVA at 1 and GUAVASTORM at 2, matching the switch
		/// statements below.
		/// </summary>
		[SerializeField]
		private ItemInStore[] costumes;
		[SerializeField]
		private ItemInStore[] powerups;
		[SerializeField]
		private ItemInStore[] backgrounds;
		
		[SerializeField]
		private GameObject backbutton;
		
		//Costume/CityBackground Button
		private ItemInStore curSelectedCostume;
		private ItemInStore curSelectedPowerup;
		/// <summary>
		/// These track the buttons currently marked as selected. They start from the saved
		/// PlayerPrefs choice in SetupCurrentSeleceted, and each is deselected before another
		/// button takes its place.
		/// </summary>
		private ItemInStore curSelectedBackGrn;
		
		//CostumeUnlockStuff
		[SerializeField]
		private int TotalCostumeOwned;
		/// <summary>
		/// Achievement counters. They are loaded in Awake, written to PlayerPrefs after each
		/// change, and written again in OnDestroy. NumberOfUpgradeMaxed rises by one each time an
		/// upgrade reaches its max level.
		/// </summary>
		[SerializeField]
		private int NumberOfUpgradeMaxed;
		
		#endregion
		
		#region Unity Events
		/// <summary>
		/// Resets the pending pick and subscribes every handler. Doing this in Awake means the
		/// listeners exist before Start runs on objects loaded with the scene.
		/// </summary>
		void Awake()
		{
			SelectedItem = StoreItem.EMPTY;
			selectedItemType = ItemType.NA;
			// Frees assets left unreferenced by the previous scene before the store builds its own
			// views.
			Resources.UnloadUnusedAssets();
			GameSignals.CLOSE_STORE.AddListener(OnCloseStore);
			// Despite its name, this signal carries costume and background selections; purchases
			// arrive through ON_PURCHASE_SELECTED.
			GameSignals.SELECT_UPGRADE.AddListener(OnSelectCostumeOrBackground);
			
			//TabSwitching Events
			GameSignals.OPEN_UPGRADE_TAB.AddListener(OnOpenUpgradeTab);
			GameSignals.OPEN_COSTUME_TAB.AddListener (OnOpenCostumeTab);
			GameSignals.OPEN_BACKGROUND_TAB.AddListener(OnOpenBackgroundTab);
			GameSignals.OPEN_POWERUP_TAB.AddListener(OnShowPowerUpTab);
			//Confirmation Events
			GameSignals.ON_CONFIRM_PURCHASE.AddListener(OnConfirmPurchase);
			GameSignals.ON_PURCHASE_SELECTED.AddListener(OnPurchaseSelected);
			GameSignals.TOGGLE_IAP_STORE.AddListener(OnToggleInAppStore);
			
			//Costume Unlock Stuff
			TotalCostumeOwned = PlayerPrefs.GetInt("totalCostumeOwned", 0);
			// Both defaults of 0 cover a first run, when the keys do not exist yet.
			NumberOfUpgradeMaxed = PlayerPrefs.GetInt("upgradeMaxed", 0);
		}
		
		// Use this for initialization
		private void Start () {
			
			// Order matters here. dataMap must exist before InitializeUpgrade copies saved levels
			// into it, and the saved costume button must be resolved before a purchase or
			// selection tries to deselect it.
			ReadUpgradeXMLFile ();
			InitializeUpgrade ();
			SetupCurrentSeleceted();
			
			// The priority string picks the opening tab. "Powerup" or "Background" swaps the
			// costume view and tab for that one; any other value, including "Costume", keeps the
			// scene's default costume tab.
			switch(PersistentData.Instance.GetStoreTabPriority())
			{
			case "Powerup":
				customeView.SetActive(false);
				powerupView.SetActive(true);
				powerupTab.gameObject.SetActive(true);
				costumeTab.gameObject.SetActive(false);
				SwitchedTab();
				break;
			case "Background":
				customeView.SetActive(false);
				backgroundSelectView.SetActive(true);
				bgSelectTab.gameObject.SetActive(true);
				costumeTab.gameObject.SetActive(false);
				break;
			}

			// The play button bypasses the signal system and calls OnPlayGame directly.
			PlayGame.OnClick += () => OnPlayGame();
			
			// Resetting the priority makes the next store visit open on the costume tab unless
			// other code sets it again first.
			PersistentData.Instance.SetStoreTabPriority("Costume");
		}
		
		/// <summary>
		/// Saves the achievement counters, then unsubscribes the same signal handlers added in
		/// Awake so a destroyed store stops receiving them.
		/// </summary>
		private void OnDestroy()
		{
			PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
			PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
			
			GameSignals.TOGGLE_IAP_STORE.RemoveListener(OnToggleInAppStore);
			GameSignals.CLOSE_STORE.RemoveListener(OnCloseStore);
			GameSignals.SELECT_UPGRADE.RemoveListener(OnSelectCostumeOrBackground);
			
			//Remove TabSwitching
			GameSignals.OPEN_UPGRADE_TAB.RemoveListener(OnOpenUpgradeTab);
			GameSignals.OPEN_COSTUME_TAB.RemoveListener (OnOpenCostumeTab);
			GameSignals.OPEN_BACKGROUND_TAB.RemoveListener(OnOpenBackgroundTab);
			GameSignals.OPEN_POWERUP_TAB.RemoveListener(OnShowPowerUpTab);
			
			//RemoveConfirmationEvents
			GameSignals.ON_CONFIRM_PURCHASE.RemoveListener(OnConfirmPurchase);
			GameSignals.ON_PURCHASE_SELECTED.RemoveListener(OnPurchaseSelected);
		}
		
		
		#endregion
		
		#region Store Events
		private void OnToggleInAppStore(ISignalParameters parameters)
		{
			// The "toggle" parameter is true while the in-app purchase store is shown, so the back
			// button is hidden then. bool.Parse throws unless the value's text is "True" or
			// "False", ignoring case.
			backbutton.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
			
			// activeInHierarchy is also false when a parent object is inactive. In that case the
			// INAPP panel is chosen even though the back button itself was just enabled.
			if(backbutton.activeInHierarchy)
			{
				AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.STORE);
			}
			else
			{
				AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INAPP);
			}
		}
		
		private void OnCloseStore(ISignalParameters parameters)
		{
			// Leaving the store loads the game scene by name. This component is then destroyed,
			// and OnDestroy saves its counters.
			Application.LoadLevel("Game_Dratanor");
		}
		
		/// <summary>
		/// Handles the popup's answer; without a "confirm" parameter it does nothing at all. On
		/// true it charges for SelectedItem and applies it; on false it skips straight to closing.
		/// After either answer it hides the popup, saves to the server when signed in, and returns
		/// the back key and coin collider to the store.
		/// </summary>
		private void OnConfirmPurchase(ISignalParameters parameters)
		{
			if(parameters.HasParameter("confirm"))
			{
				bool confirm = bool.Parse(parameters.GetParameter("confirm").ToString());
				
				if(confirm)
				{
					// 50 is the starting balance assumed whenever the key has never been written.
					int storedcoins = PlayerPrefs.GetInt("STORED_COINS", 50);
					//Check Coin First
					int price = 0;
					if(selectedItemType == ItemType.COSTUME)
					{
						// These prices are kept separately from the amounts written into the
						// prompts in OnPurchaseSelected, so the two lists have to match.
						switch(SelectedItem)
						{
							case(StoreItem.CITYHALL_COSTUME): price = 100; break;
							case(StoreItem.GMA_COSTUME): price = 200; break;
							case(StoreItem.LUNETA_COSTUME): price = 200; break;
							case(StoreItem.BORACAY_COSTUME): price = 350; break;
							case(StoreItem.NEWYEAR_COSTUME): price = 350; break;
							case(StoreItem.CHINESENEWYEAR_COSTUME): price = 350; break;
							case(StoreItem.VALENTINES_COSTUME): price = 500; break;
							case(StoreItem.SANTA_COSTUME): price = 500; break;
							case(StoreItem.BEAR_COSTUME): price = 500; break;
							case(StoreItem.KATIPUNERO_COSTUME): price = 500; break;
							
							case(StoreItem.SENTAI_COSTUME): price = 1000; break;
						}
					}
					else if(selectedItemType == ItemType.POWERUPS)
					{
						if(SelectedItem == StoreItem.GUAVASTORM)
						{
							price = 50;
						}
						else if(SelectedItem == StoreItem.SUPERGUAVA)
						{
							price = 50;
						}
						else if(SelectedItem == StoreItem.IRONSTOMACH)
						{
							price = 50;
						}
					}
					else if(selectedItemType == ItemType.UPGRADE)
					{
						// Upgrade prices are read from dataMap for the upgrade's current level
						// rather than being fixed here.
						price = retriveCurrentPrice(SelectedItem);
					}
					
					// For example, with 120 coins a Boracay costume at 350 stops here; with 400
					// coins it passes, and 50 remain after the deduction below. Returning here
					// skips the closing code at the end, so the popup stays open.
					if(price > storedcoins)
					{
						GameSignals.INFORM_PLAYER.ClearParameters();
						GameSignals.INFORM_PLAYER.AddParameter("infomsg", "Not Enough Gold!");
						GameSignals.INFORM_PLAYER.Dispatch();
						return;
					}
					
					// Coins are deducted before PurchaseSelected applies the item.
					PlayerPrefs.SetInt("STORED_COINS",PlayerPrefs.GetInt("STORED_COINS", 50) - price);

					PurchaseSelected();
					
					//Check Costume Unlock
					if(TotalCostumeOwned >= 5)
					{
						Debug.LogError("5 Costumes Unlock");
						Social.ReportProgress("ACHIEVEMENT_ID_COSTUMES_5",100,delegate(bool success) {
							Debug.LogError(success);
						});
					}
					
					if(TotalCostumeOwned >= 10)
					{
						Debug.LogError("10 Costumes Unlock");
						Social.ReportProgress("ACHIEVEMENT_ID_COSTUMES_10",100,delegate(bool success) {
							Debug.LogError(success);
						});
					}
					
					// Five is the number of upgrades in dataMap, so reaching it means each upgrade
					// has hit its max level once.
					if(NumberOfUpgradeMaxed >= 5)
					{
						Debug.LogError("Max Upgrade Reached");
						Social.ReportProgress("ACHIEVEMENT_ID_ALL_UPGRADES",100,delegate(bool success) {
							Debug.LogError(success);
						});
					}
					
					//Play Purchase SFX
					GameSignals.REQUEST_SOUND_SFX.ClearParameters();
						GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx","purchaseIAP");
					GameSignals.REQUEST_SOUND_SFX.Dispatch();
					
					
					// Persists the upgrade levels that PurchaseSelected may just have raised,
					// under the same keys InitializeUpgrade reads.
					SaveUpgradeData();
					PlayerPrefs.SetInt("STORED_COINS",PlayerPrefs.GetInt("STORED_COINS", 50));
					GameSignals.REFRESH_COIN_VIEW.Dispatch();
				}
				
				// Runs for both answers and clears the message, so the next popup starts empty.
				ConfirmTextMsg.text = string.Empty;
				ConfirmationWindow.SetActive(false);
				
				
				// Only signed-in players have their data pushed to the server, keyed by their
				// platform user id.
				if(Social.Active.localUser.authenticated)
				{
					GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);
				}

				AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.STORE);
				// Re-enables the coin display's collider, which OnPurchaseSelected turned off
				// while the popup was open.
				CoinInformer.Instance.ToggleBoxCollider(true);
			}
		}
		
		/// <summary>
		/// Applies SelectedItem after payment. Upgrades gain one level; costumes are counted,
		/// flagged as bought and made the saved selection; powerups get an active flag. It first
		/// deselects the highlighted background or costume button so the new one can take its
		/// place.
		/// </summary>
		private void PurchaseSelected()
		{
			Debug.LogError(PlayerPrefs.GetString("selectedCostume", StoreItem.DEFAULT_COSTUME.ToString()));
			
			switch(selectedItemType)
			{
				case(ItemType.BACKGROUND):
				
					if(curSelectedBackGrn)
					{
						curSelectedBackGrn.DeselectItem();
					}
					
					break;
				case(ItemType.COSTUME):
				
					if(curSelectedCostume)
					{
						curSelectedCostume.DeselectItem();
					}
				
					break;
			}
			

			switch(SelectedItem)
			{
				// Each upgrade case follows the same steps. For example, a Sunflower with max
				// level 5 bought at level 4 becomes 5, which equals GetMaxLevel, so
				// NumberOfUpgradeMaxed goes up by one. OnPurchaseSelected never opens the popup
				// for an upgrade already at max, which keeps the level from passing it.
				case(StoreItem.SUNFLOWER): 
					dataMap["Sunflower"].UpgradeCurrentLevel += 1;
					// Sends the new level, price and description to the upgrade view before the
					// max-level check runs.
					UpdateUpgradeInfo(StoreItem.SUNFLOWER);
					if(dataMap["Sunflower"].UpgradeCurrentLevel == dataMap["Sunflower"].GetMaxLevel())
					{
						NumberOfUpgradeMaxed += 1;
						PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
					}
					Analytics.CustomEvent("Sunflower_Buy", new Dictionary<string, object>
						{
							{ "sunflower_lvl", dataMap["Sunflower"].UpgradeCurrentLevel }
						});
					break;
				case(StoreItem.BANTAY): 
					dataMap["Bantay"].UpgradeCurrentLevel += 1;
					UpdateUpgradeInfo(StoreItem.BANTAY);
					if(dataMap["Bantay"].UpgradeCurrentLevel == dataMap["Bantay"].GetMaxLevel())
					{
						NumberOfUpgradeMaxed += 1;
						PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
					}
					Analytics.CustomEvent("Bantay_Buy", new Dictionary<string, object>
						{
							{ "bantay_lvl", dataMap["Bantay"].UpgradeCurrentLevel }
						});
					break;
				case(StoreItem.BIRD): 
					dataMap["Bird"].UpgradeCurrentLevel += 1;
					UpdateUpgradeInfo(StoreItem.BIRD);
					if(dataMap["Bird"].UpgradeCurrentLevel == dataMap["Bird"].GetMaxLevel())
					{
						NumberOfUpgradeMaxed += 1;
						PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
					}
					Analytics.CustomEvent("Bird_Buy", new Dictionary<string, object>
						{
							{ "bird_lvl", dataMap["Bird"].UpgradeCurrentLevel }
						});
					break;
				case(StoreItem.GWAPPLE): 
					dataMap["Guapple"].UpgradeCurrentLevel += 1;
					UpdateUpgradeInfo(StoreItem.GWAPPLE);
					if(dataMap["Guapple"].UpgradeCurrentLevel == dataMap["Guapple"].GetMaxLevel())
					{
						NumberOfUpgradeMaxed += 1;
						PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
					}
					Analytics.CustomEvent("Guapple_Buy", new Dictionary<string, object>
						{
							{ "guapple_lvl", dataMap["Guapple"].UpgradeCurrentLevel }
						});
					break;
				case(StoreItem.HUNGERBAR): 
					dataMap["Hunger Bar"].UpgradeCurrentLevel += 1;
					UpdateUpgradeInfo(StoreItem.HUNGERBAR);
					if(dataMap["Hunger Bar"].UpgradeCurrentLevel == dataMap["Hunger Bar"].GetMaxLevel())
					{
						NumberOfUpgradeMaxed += 1;
						PlayerPrefs.SetInt("upgradeMaxed", NumberOfUpgradeMaxed);
					}
					Analytics.CustomEvent("Hungerbar_Buy", new Dictionary<string, object>
						{
							{ "hungerbar_lvl", dataMap["Hunger Bar"].UpgradeCurrentLevel }
						});
					break;
				// Each costume case bumps the owned count, sets that costume's own purchase flag
				// to 1, makes it the saved costume, and marks its button at the index used
				// throughout this class.
				case(StoreItem.CITYHALL_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isCityHallPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.CITYHALL_COSTUME.ToString());
					// Tracking the bought button as curSelectedCostume lets the next selection or
					// purchase deselect it.
					curSelectedCostume = costumes[1];
					costumes[1].PurchaseItem(true);
					Analytics.CustomEvent("Buy_CityHallCostume", new Dictionary<string, object>());
					break;
				case(StoreItem.GMA_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isGMAPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.GMA_COSTUME.ToString());
					Analytics.CustomEvent("Buy_GMACostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[2];
					costumes[2].PurchaseItem(true);
					break;
				case(StoreItem.LUNETA_COSTUME):
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isLunetaPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.LUNETA_COSTUME.ToString());
					
					curSelectedCostume = costumes[3];
					costumes[3].PurchaseItem(true);
					break;
				case(StoreItem.BORACAY_COSTUME):
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isBoracayPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.BORACAY_COSTUME.ToString());
					Analytics.CustomEvent("Buy_BoracayCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[4];
					costumes[4].PurchaseItem(true);
					break;
				case(StoreItem.NEWYEAR_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isNewyearPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.NEWYEAR_COSTUME.ToString());
					Analytics.CustomEvent("Buy_NewYearCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[5];
					costumes[5].PurchaseItem(true);
					break;
				case(StoreItem.CHINESENEWYEAR_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isChineseNewYearPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.CHINESENEWYEAR_COSTUME.ToString());
					Analytics.CustomEvent("Buy_ChineseNYCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[6];
					costumes[6].PurchaseItem(true);
					break;
				case(StoreItem.VALENTINES_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isValentinesPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.VALENTINES_COSTUME.ToString());
					Analytics.CustomEvent("Buy_ValentinesCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[7];
					costumes[7].PurchaseItem(true);
					break;
				case(StoreItem.SANTA_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isSantaPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.SANTA_COSTUME.ToString());
					Analytics.CustomEvent("Buy_SantaCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[8];
					costumes[8].PurchaseItem(true);
					break;
				case(StoreItem.BEAR_COSTUME):
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isBearPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.BEAR_COSTUME.ToString());
					
					Analytics.CustomEvent("Buy_CityHallCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[9];
					costumes[9].PurchaseItem(true);
					break;
				case(StoreItem.SENTAI_COSTUME): 
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isSentaiPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.SENTAI_COSTUME.ToString());
					Analytics.CustomEvent("Buy_SentaiCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[10];
					costumes[10].PurchaseItem(true);
					break;
				case(StoreItem.KATIPUNERO_COSTUME):
					TotalCostumeOwned += 1;
					PlayerPrefs.SetInt("totalCostumeOwned", TotalCostumeOwned);
					PlayerPrefs.SetInt("isKatipuneroPurchase",1);
					PlayerPrefs.SetString("selectedCostume",StoreItem.KATIPUNERO_COSTUME.ToString());
					Analytics.CustomEvent("Buy_KatipuneroCostume", new Dictionary<string, object>());
					curSelectedCostume = costumes[11];
					costumes[11].PurchaseItem(true);
					break;
				// Powerup purchases only set a flag to 1 in PlayerPrefs and mark the button. No
				// count is kept, so buying the same powerup again while its flag is set leaves the
				// flag at 1.
				case(StoreItem.GUAVASTORM): 
					PlayerPrefs.SetInt("ggs_active", 1);
					Analytics.CustomEvent("Buy_GuavaStorm", new Dictionary<string, object>());
					powerups[2].PurchaseItem(true);
					break;
				case(StoreItem.SUPERGUAVA): 
					PlayerPrefs.SetInt("is_active", 1);
					Analytics.CustomEvent("Buy_SuperGuava", new Dictionary<string, object>());
					powerups[1].PurchaseItem(true);
					break;
				case(StoreItem.IRONSTOMACH): 
					PlayerPrefs.SetInt("sg_active", 1);
					Analytics.CustomEvent("Buy_IronStomach", new Dictionary<string, object>());
					powerups[0].PurchaseItem(true);
					break;
			}
		}
		
		#endregion
		
		#region Costume/Background/PowerUp Selection
		/// <summary>
		/// Restores the current background and costume buttons from their saved names, falling back
		/// to DEFAULT_BG and DEFAULT_COSTUME on a first run. Enum.Parse throws ArgumentException if
		/// a saved string is not a StoreItem name. A background name without a case here leaves
		/// curSelectedBackGrn null.
		/// </summary>
		private void SetupCurrentSeleceted()
		{
			switch ((StoreItem)Enum.Parse(typeof(StoreItem),PlayerPrefs.GetString("selectedBackground",StoreItem.DEFAULT_BG.ToString())))
			{
				case(StoreItem.DEFAULT_BG): curSelectedBackGrn = backgrounds[0]; break;
				case(StoreItem.CITYHALL_BG): curSelectedBackGrn = backgrounds[1]; break;
				case(StoreItem.GMA_BG): curSelectedBackGrn = backgrounds[2]; break;
				case(StoreItem.LUNETA_BG): curSelectedBackGrn = backgrounds[3]; break;
				case(StoreItem.BORACAY_BG): curSelectedBackGrn = backgrounds[4]; break;
			}
			
			switch ((StoreItem)Enum.Parse(typeof(StoreItem),PlayerPrefs.GetString("selectedCostume",StoreItem.DEFAULT_COSTUME.ToString())))
			{
				case(StoreItem.DEFAULT_COSTUME): curSelectedCostume = costumes[0]; break;
				case(StoreItem.CITYHALL_COSTUME): curSelectedCostume = costumes[1]; break;
				case(StoreItem.GMA_COSTUME): curSelectedCostume = costumes[2]; break;
				case(StoreItem.LUNETA_COSTUME): curSelectedCostume = costumes[3]; break;
				case(StoreItem.BORACAY_COSTUME): curSelectedCostume = costumes[4]; break;
				case(StoreItem.NEWYEAR_COSTUME): curSelectedCostume = costumes[5]; break;
				case(StoreItem.CHINESENEWYEAR_COSTUME): curSelectedCostume = costumes[6]; break;
				case(StoreItem.VALENTINES_COSTUME): curSelectedCostume = costumes[7]; break;
				case(StoreItem.SANTA_COSTUME): curSelectedCostume = costumes[8]; break;
				case(StoreItem.BEAR_COSTUME): curSelectedCostume = costumes[9]; break;
				case(StoreItem.SENTAI_COSTUME): curSelectedCostume = costumes[10]; break;
				case(StoreItem.KATIPUNERO_COSTUME): curSelectedCostume = costumes[11]; break;
			}
			
			// Only the costume button gets PurchaseItem(true) here; the background button is just
			// stored for later deselection.
			curSelectedCostume.PurchaseItem(true);
		}
		#endregion
		
		#region TabSwitching
		
		/// <summary>
		/// Each tab handler shows one view and its tab sprite, hides the other three, and then
		/// clears the pending pick through SwitchedTab.
		/// </summary>
		private void OnShowPowerUpTab(ISignalParameters parameters)
		{
			powerupView.SetActive(true);
			upgradeView.SetActive(false);
			customeView.SetActive(false);
			backgroundSelectView.SetActive(false);
			powerupTab.gameObject.SetActive(true);
			costumeTab.gameObject.SetActive(false);
			upgradeTab.gameObject.SetActive(false);
			bgSelectTab.gameObject.SetActive(false);
			
			SwitchedTab();
		}
		
		private void OnOpenBackgroundTab(ISignalParameters parameters)
		{
			upgradeView.SetActive(false);
			customeView.SetActive(false);
			powerupView.SetActive(false);
			backgroundSelectView.SetActive(true);
			powerupTab.gameObject.SetActive(false);
			costumeTab.gameObject.SetActive(false);
			upgradeTab.gameObject.SetActive(false);
			bgSelectTab.gameObject.SetActive(true);
			
			SwitchedTab();
		}
		
		private void OnOpenCostumeTab(ISignalParameters parameters)
		{
			upgradeView.SetActive(false);
			customeView.SetActive(true);
			powerupView.SetActive(false);
			backgroundSelectView.SetActive(false);
			powerupTab.gameObject.SetActive(false);
			costumeTab.gameObject.SetActive(true);
			upgradeTab.gameObject.SetActive(false);
			bgSelectTab.gameObject.SetActive(false);
			
			SwitchedTab();
		}
		
		private void OnOpenUpgradeTab(ISignalParameters parameters)
		{
			upgradeView.SetActive(true);
			customeView.SetActive(false);
			powerupView.SetActive(false);
			backgroundSelectView.SetActive(false);
			powerupTab.gameObject.SetActive(false);
			costumeTab.gameObject.SetActive(false);
			upgradeTab.gameObject.SetActive(true);
			bgSelectTab.gameObject.SetActive(false);
			
			SwitchedTab();
			
			// Opening the upgrade tab re-sends the display data of all five upgrades, one dispatch
			// each, because UpdateUpgradeInfo clears the shared signal parameters before every
			// send.
			UpdateUpgradeInfo(StoreItem.SUNFLOWER);
			UpdateUpgradeInfo(StoreItem.BANTAY);
			UpdateUpgradeInfo(StoreItem.BIRD);
			UpdateUpgradeInfo(StoreItem.GWAPPLE);
			UpdateUpgradeInfo(StoreItem.HUNGERBAR);
		}
		
		/// <summary>
		/// Clearing the pick means a popup opened later must set the item again through
		/// OnPurchaseSelected.
		/// </summary>
		private void SwitchedTab()
		{
			SelectedItem = StoreItem.EMPTY;
			selectedItemType = ItemType.NA;
		}
		#endregion
		
		#region Costume/BackGround/Powerup Component
		/// <summary>
		/// Applies a free choice of a costume or background. The choice is saved to PlayerPrefs at
		/// once, the old button is deselected and the new one highlighted. If both keys are
		/// present, only the costume branch runs. SelectedItem is set here, but selectedItemType is
		/// left unchanged.
		/// </summary>
		private void OnSelectCostumeOrBackground(ISignalParameters parameters)
		{
			if(parameters.HasParameter(ItemType.COSTUME.ToString()))
			{
				PlayerPrefs.SetString("selectedCostume", parameters.GetParameter(ItemType.COSTUME.ToString()).ToString());
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.COSTUME.ToString()).ToString());
				
				if(curSelectedCostume)
				{
					curSelectedCostume.DeselectItem();
				}
				
				switch(SelectedItem)
				{
					
					case(StoreItem.DEFAULT_COSTUME): curSelectedCostume = costumes[0]; break;
					case(StoreItem.CITYHALL_COSTUME): curSelectedCostume = costumes[1]; break;
					case(StoreItem.GMA_COSTUME): curSelectedCostume = costumes[2]; break;
					case(StoreItem.LUNETA_COSTUME): curSelectedCostume = costumes[3]; break;
					case(StoreItem.BORACAY_COSTUME): curSelectedCostume = costumes[4]; break;
					case(StoreItem.NEWYEAR_COSTUME): curSelectedCostume = costumes[5]; break;
					case(StoreItem.CHINESENEWYEAR_COSTUME): curSelectedCostume = costumes[6]; break;
					case(StoreItem.VALENTINES_COSTUME): curSelectedCostume = costumes[7]; break;
					case(StoreItem.SANTA_COSTUME): curSelectedCostume = costumes[8]; break;
					case(StoreItem.BEAR_COSTUME): curSelectedCostume = costumes[9]; break;
					case(StoreItem.SENTAI_COSTUME): curSelectedCostume = costumes[10]; break;
					case(StoreItem.KATIPUNERO_COSTUME): curSelectedCostume = costumes[11]; break;
				}
				
				 // If the parsed item matches no case, curSelectedCostume still refers to the
				 // button just deselected, and that same button is highlighted again.
				 curSelectedCostume.SelectedItem();
				
			}
			else if(parameters.HasParameter(ItemType.BACKGROUND.ToString()))
			{
				PlayerPrefs.SetString("selectedBackground", parameters.GetParameter(ItemType.BACKGROUND.ToString()).ToString());
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.BACKGROUND.ToString()).ToString());
				
				if(curSelectedBackGrn)
				{
					curSelectedBackGrn.DeselectItem();
				}
				
				switch(SelectedItem)
				{
					case(StoreItem.DEFAULT_BG): curSelectedBackGrn = backgrounds[0]; break;
					case(StoreItem.CITYHALL_BG): curSelectedBackGrn = backgrounds[1]; break;
					case(StoreItem.GMA_BG): curSelectedBackGrn = backgrounds[2]; break;
					case(StoreItem.LUNETA_BG): curSelectedBackGrn = backgrounds[3]; break;
					case(StoreItem.BORACAY_BG): curSelectedBackGrn = backgrounds[4]; break;
				}
				
				curSelectedBackGrn.SelectedItem();
			}
			
		}
		#endregion
		
		#region Purchase Selection
		/// <summary>
		/// Records which item the player tapped and opens the popup with its price. The keys are
		/// ItemType names, checked in the order upgrade, costume, powerup, background, so only the
		/// first match is used.
		/// </summary>
		private void OnPurchaseSelected(ISignalParameters parameters)
		{
			//Get Current Selection
			if(parameters.HasParameter(ItemType.UPGRADE.ToString()))
			{
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.UPGRADE.ToString()).ToString());
				selectedItemType = ItemType.UPGRADE;
				
				// VerifyUpgradeAtMaxLvl returns true while the upgrade can still level up. At max
				// it returns false and the popup is not opened, but SelectedItem and
				// selectedItemType have already been set.
				if(!VerifyUpgradeAtMaxLvl(SelectedItem))
				{
					return;
				}
			}
			else if(parameters.HasParameter(ItemType.COSTUME.ToString()))
			{
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.COSTUME.ToString()).ToString());
				selectedItemType = ItemType.COSTUME;
			}
			else if(parameters.HasParameter(ItemType.POWERUPS.ToString()))
			{
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.POWERUPS.ToString()).ToString());
				selectedItemType = ItemType.POWERUPS;
			}
			else if(parameters.HasParameter(ItemType.BACKGROUND.ToString()))
			{
				SelectedItem = (StoreItem) Enum.Parse(typeof(StoreItem), parameters.GetParameter(ItemType.BACKGROUND.ToString()).ToString());
				selectedItemType = ItemType.BACKGROUND;
			}
			
			//Set Confirmation Display Text Accordingly;
			switch(SelectedItem)
			{
				case(StoreItem.SUNFLOWER): 
				
					// Level 0 means the upgrade is not owned yet, so the prompt says unlock
					// instead of upgrade. Hunger Bar always uses the upgrade wording.
					if(dataMap["Sunflower"].UpgradeCurrentLevel == 0)
					{
						ConfirmTextMsg.text = "Unlock Sunflower for " + dataMap["Sunflower"].GetPriceForLevel() + " Coins?";
					}
					else
					{
						ConfirmTextMsg.text = "Upgrade Sunflower for " + dataMap["Sunflower"].GetPriceForLevel() + " Coins?";
					}
				break;
				case(StoreItem.BANTAY): 
					
					if(dataMap["Bantay"].UpgradeCurrentLevel == 0)
					{
						ConfirmTextMsg.text = "Unlock Bantay for " + dataMap["Bantay"].GetPriceForLevel() + " Coins?";
					}
					else
					{
						ConfirmTextMsg.text = "Upgrade Bantay for " + dataMap["Bantay"].GetPriceForLevel() + " Coins?";
					}
				break;
				case(StoreItem.BIRD): 
				
					if(dataMap["Bird"].UpgradeCurrentLevel == 0)
					{
						ConfirmTextMsg.text = "Unlock Bird for " + dataMap["Bird"].GetPriceForLevel() + " Coins?";
					}
					else
					{
						ConfirmTextMsg.text = "Upgrade Bird for " + dataMap["Bird"].GetPriceForLevel() + " Coins?";
					}
				break;
				case(StoreItem.GWAPPLE): 
					
					if(dataMap["Guapple"].UpgradeCurrentLevel == 0)
					{
						ConfirmTextMsg.text = "Unlock Guapple for " + dataMap["Guapple"].GetPriceForLevel() + " Coins?";
					}
					else
					{
						ConfirmTextMsg.text = "Upgrade Guapple for " + dataMap["Guapple"].GetPriceForLevel() + " Coins?";
					}
				break;
				case(StoreItem.HUNGERBAR): 
					ConfirmTextMsg.text = "Upgrade Hunger Bar for " + dataMap["Hunger Bar"].GetPriceForLevel() + " Coins?";
				break;
				//Costume Part
				case(StoreItem.CITYHALL_COSTUME): ConfirmTextMsg.text = "Unlock Juan's City Hall Costume for 100 Coins?"; break;
				case(StoreItem.GMA_COSTUME): ConfirmTextMsg.text = "Unlock Juan's GMA Costume for 200 Coins?"; break;
				case(StoreItem.LUNETA_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Luneta Costume for 200 Coins?"; break;
				case(StoreItem.BORACAY_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Boracay Costume for 350 Coins?"; break;
				case(StoreItem.NEWYEAR_COSTUME): ConfirmTextMsg.text = "Unlock Juan's New Year Costume for 350 Coins?"; break;
				case(StoreItem.CHINESENEWYEAR_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Chinese New Year Costume for 350 Coins?"; break;
				case(StoreItem.VALENTINES_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Valentines Costume for 500 Coins?"; break;
				case(StoreItem.SANTA_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Santa Costume for 500 Coins?"; break;
				case(StoreItem.BEAR_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Gummy Bear Costume for 500 Coins?"; break;
				case(StoreItem.SENTAI_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Super Sentai Costume for 1000 Coins?"; break;
				case(StoreItem.KATIPUNERO_COSTUME): ConfirmTextMsg.text = "Unlock Juan's Katipunero Costume for 500 Coins?"; break;
				//PowerUp Part
				case(StoreItem.GUAVASTORM): ConfirmTextMsg.text = "Do you want to Purchase\n Green Guava Storm Powerup\n for 50 Coins?"; break;
				case(StoreItem.SUPERGUAVA): ConfirmTextMsg.text = "Do you want to Purchase\n Super Guava Powerup\n for 50 Coins?"; break;
				case(StoreItem.IRONSTOMACH): ConfirmTextMsg.text = "Do you want to Purchase\n Iron Stomach Powerup\n for 50 Coins?"; break;
			}
			
			// While the popup is open, the coin display's collider is off and the Android back key
			// is routed to the purchase panel. OnConfirmPurchase undoes both.
			ConfirmationWindow.SetActive(true);
			CoinInformer.Instance.ToggleBoxCollider(false);
			AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.STORE_PURCHASE);
		}
		
		#endregion
		
		#region Upgrade Class
		/// <summary>
		/// Builds dataMap from UpgradeData, with one UpgradeData per child of the first "Upgrades"
		/// node; a later child with the same name replaces an earlier one. It also replaces any
		/// previous map, so it must run before InitializeUpgrade.
		/// </summary>
		private void ReadUpgradeXMLFile()
		{
			SimpleXmlReader reader = new SimpleXmlReader();
			SimpleXmlNode upgradesNode = reader.Read(UpgradeData.text).FindFirstNodeInChildren("Upgrades");
			this.dataMap = new Dictionary<string, UpgradeData>();
			for (int i = 0; i < upgradesNode.Children.Count; i++)
			{
				SimpleXmlNode node = upgradesNode.Children[i];
				UpgradeData data = new UpgradeData(node);
				this.dataMap[node.GetAttribute("name")] = data;
			}
		
		
		}
		
		/// <summary>
		/// Copies saved levels into dataMap. GetInt without a default returns 0 for a missing key,
		/// so a new player starts every upgrade at level 0. The key names differ from the dataMap
		/// names: Sunflower uses "Flower_Level" and Bird uses "Palayok_Level". SaveUpgradeData must
		/// use the same pairs.
		/// </summary>
		private void InitializeUpgrade()
		{
			dataMap["Bantay"].UpgradeCurrentLevel = PlayerPrefs.GetInt("Bantay_Level");
			dataMap["Sunflower"].UpgradeCurrentLevel = PlayerPrefs.GetInt("Flower_Level");
			dataMap["Guapple"].UpgradeCurrentLevel = PlayerPrefs.GetInt("Gwapple_Level");
			dataMap["Bird"].UpgradeCurrentLevel = PlayerPrefs.GetInt("Palayok_Level");
			dataMap["Hunger Bar"].UpgradeCurrentLevel = PlayerPrefs.GetInt("Hunger_Bar_Level");
		}
		
		/// <summary>
		/// Returns true when the upgrade's level differs from its max, meaning it can still be
		/// bought. Any item that is not an upgrade yields false.
		/// </summary>
		private bool VerifyUpgradeAtMaxLvl(StoreItem UpgradeType)
		{
			switch(UpgradeType)
			{
				case(StoreItem.SUNFLOWER): return (dataMap["Sunflower"].UpgradeCurrentLevel != dataMap["Sunflower"].GetMaxLevel());
				case(StoreItem.BANTAY): return (dataMap["Bantay"].UpgradeCurrentLevel != dataMap["Bantay"].GetMaxLevel());
				case(StoreItem.BIRD): return(dataMap["Bird"].UpgradeCurrentLevel != dataMap["Bird"].GetMaxLevel());
				case(StoreItem.GWAPPLE): return(dataMap["Guapple"].UpgradeCurrentLevel != dataMap["Guapple"].GetMaxLevel());
				case(StoreItem.HUNGERBAR): return (dataMap["Hunger Bar"].UpgradeCurrentLevel != dataMap["Hunger Bar"].GetMaxLevel());
			}
			
			return false;
		}
		
		/// <summary>
		/// GetPriceForLevel returns text, so int.Parse throws FormatException if the XML price is
		/// not a whole number. Items that are not upgrades cost 0.
		/// </summary>
		private int retriveCurrentPrice(StoreItem upgrade)
		{
			switch(upgrade)
			{
				case(StoreItem.SUNFLOWER): return int.Parse(dataMap["Sunflower"].GetPriceForLevel());
				case(StoreItem.BANTAY): return int.Parse(dataMap["Bantay"].GetPriceForLevel());
				case(StoreItem.BIRD): return int.Parse(dataMap["Bird"].GetPriceForLevel());
				case(StoreItem.GWAPPLE): return int.Parse(dataMap["Guapple"].GetPriceForLevel());
				case(StoreItem.HUNGERBAR): return int.Parse(dataMap["Hunger Bar"].GetPriceForLevel());
			}
			
			return 0;
		}
		
		/// <summary>
		/// Publishes one upgrade's level, price and description through the shared
		/// UPDATE_LEVEL_DISPLAY signal. Each upgrade uses its own key prefix so listeners can tell
		/// which row to refresh, and ClearParameters drops the previous upgrade's keys first.
		/// </summary>
		private void UpdateUpgradeInfo(StoreItem upgrade)
		{
			switch(upgrade)
			{
				case(StoreItem.SUNFLOWER): 
					GameSignals.UPDATE_LEVEL_DISPLAY.ClearParameters();
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("dataflower",dataMap["Sunflower"].UpgradeCurrentLevel);
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("sfpn_price",dataMap["Sunflower"].GetPriceForLevel());
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("sfpn_descp",dataMap["Sunflower"].GetDescription());
					GameSignals.UPDATE_LEVEL_DISPLAY.Dispatch();
				break;
				case(StoreItem.BANTAY): 
					GameSignals.UPDATE_LEVEL_DISPLAY.ClearParameters();
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("databantay",dataMap["Bantay"].UpgradeCurrentLevel);
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("bypn_price",dataMap["Bantay"].GetPriceForLevel());
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("bypn_descp",dataMap["Bantay"].GetDescription());
					GameSignals.UPDATE_LEVEL_DISPLAY.Dispatch();
				break;
				case(StoreItem.BIRD): 
					GameSignals.UPDATE_LEVEL_DISPLAY.ClearParameters();
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("databird",dataMap["Bird"].UpgradeCurrentLevel);
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("bdpn_price",dataMap["Bird"].GetPriceForLevel());
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("bdpn_descp",dataMap["Bird"].GetDescription());
					GameSignals.UPDATE_LEVEL_DISPLAY.Dispatch();
				break;
				case(StoreItem.GWAPPLE): 
					GameSignals.UPDATE_LEVEL_DISPLAY.ClearParameters();
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("datagwapple",dataMap["Guapple"].UpgradeCurrentLevel);
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("gppn_price",dataMap["Guapple"].GetPriceForLevel());
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("gppn_descp",dataMap["Guapple"].GetDescription());
					GameSignals.UPDATE_LEVEL_DISPLAY.Dispatch();
				break;
				case(StoreItem.HUNGERBAR): 
					GameSignals.UPDATE_LEVEL_DISPLAY.ClearParameters();
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("datahungerbar",dataMap["Hunger Bar"].UpgradeCurrentLevel);
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("hbpn_price",dataMap["Hunger Bar"].GetPriceForLevel());
					GameSignals.UPDATE_LEVEL_DISPLAY.AddParameter("hbpn_descp",dataMap["Hunger Bar"].GetDescription());
					GameSignals.UPDATE_LEVEL_DISPLAY.Dispatch();
				break;
			}
		}
		
		/// <summary>
		/// Writes every upgrade level back under the keys InitializeUpgrade reads, so a restart
		/// restores the same levels.
		/// </summary>
		private void SaveUpgradeData()
		{
			PlayerPrefs.SetInt("STORED_COINS", PlayerPrefs.GetInt("STORED_COINS", 50));
			PlayerPrefs.SetInt("Bantay_Level", dataMap["Bantay"].UpgradeCurrentLevel);
			PlayerPrefs.SetInt("Flower_Level", dataMap["Sunflower"].UpgradeCurrentLevel);
			PlayerPrefs.SetInt("Gwapple_Level", dataMap["Guapple"].UpgradeCurrentLevel);
			PlayerPrefs.SetInt("Palayok_Level", dataMap["Bird"].UpgradeCurrentLevel);
			PlayerPrefs.SetInt("Hunger_Bar_Level",dataMap["Hunger Bar"].UpgradeCurrentLevel);
		}
		#endregion
		
		//Normal Play Button
		[SerializeField]
		private tk2dUIItem PlayGame;
		
		/// <summary>
		/// Sets PersistentData's instaStartGame flag before loading the game scene, so the flag is
		/// in place when the scene changes.
		/// </summary>
		private void OnPlayGame()
		{
			PersistentData.Instance.instaStartGame = true;
			Application.LoadLevel("Game_Dratanor");
		}
	}
}
