/*
 * Copies a player's progress between PlayerPrefs and a remote server as one text record. Saving
 * reads purchase flags, upgrade levels, background locks, coins, high score and an ad counter from
 * PlayerPrefs. It formats each into a group of label:value pairs, joins the six groups with dashes
 * and posts them as JSON with a "save" action. Loading posts a "get" action, and the response
 * callback splits the record back apart, writes each known value into PlayerPrefs, stores totals,
 * reports achievements and sets the synced flag. One instance survives scene changes and is
 * reached through the static accessor that Awake fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using UnityEngine;

public class GooglePlaySaveManager : MonoBehaviour
{
	private static GooglePlaySaveManager _instance;
	/// <summary>
	/// Null until Awake runs; if another instance wakes later, it replaces the stored one.
	/// </summary>
	public static GooglePlaySaveManager Instance
	{
		get
		{
			return _instance;
		}
	}

	[SerializeField]private string RequestServerDataURL = "https://203.0.113.10/api/v1/players/googledata?";
	private string xAuthorization = "YOUR_X_AUTHORIZATION_TOKEN";
	private string API_KEY = "YOUR_API_KEY";

	/// <summary>
	/// Holds the record last built by SaveDataToServer; SaveData reads this field rather than a
	/// parameter, so it must be filled before that coroutine starts.
	/// </summary>
	[SerializeField]private string EncodedGameData;
	[SerializeField]private string CostumeData;
	[SerializeField]private string UpgradeData;
	[SerializeField]private string BackgroundData;
	[SerializeField]private string CurrencyData;
	[SerializeField]private string HighScoreData;
	[SerializeField]private string AdCounterData;
	/// <summary>
	/// Set by finishSync or at the end of a successful load; nothing in this class sets it back to
	/// false.
	/// </summary>
	[SerializeField]private bool isSynced;

	/// <summary>
	/// Groups go in the order costume, upgrade, background, currency, high score, ad counter;
	/// OnLoadFromServer reads them back by position in this same order.
	/// </summary>
	private string EncodedGameDataFormat = "{0}-{1}-{2}-{3}-{4}-{5}";
	/// <summary>
	/// Within a group the loader matches labels, not positions, so each label here must equal a
	/// case in the matching switch in OnLoadFromServer.
	/// </summary>
	private string CostumeDataFormat = "CityHall:{0},GMA:{1},Luneta:{2},Boracay:{3},NewYear:{4},ChineseNY:{5},Valentine:{6},Santa:{7},Bear:{8},Sentai:{9},Katipunero:{10}";
	private string UpgradeDataFormat = "Sunflower:{0},Bird:{1},Bantay:{2},Gwapple:{3},Hungerbar:{4}";
	private string BackgroundDataFormat = "CityHall:{0},GMA:{1},Luneta:{2},Boracay:{3}";
	private string CurrencyDataFormat = "Coin:{0}";
	private string HighScoreDataFormat = "HighScore:{0}";
	private string ADCounterFormat = "AdCounter:{0}";
	private string GPID = "000000000000000000000";

	public bool IsSynced()
	{
		return isSynced;
	}

	public void finishSync()
	{
		isSynced = true;
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(this);
	}

	public void SaveDataToServer(string email)
	{
		// An empty id skips the whole save; the argument must not be null, since Equals is called
		// on it.
		if(!email.Equals(string.Empty))
		{
			// Missing keys read as 0, so with only CityHall and Bear bought this gives
			// "CityHall:1,GMA:0,...,Bear:1,Sentai:0,Katipunero:0".
			CostumeData = string.Format(CostumeDataFormat,PlayerPrefs.GetInt("isCityHallPurchase",0),
				PlayerPrefs.GetInt("isGMAPurchase",0),
				PlayerPrefs.GetInt("isLunetaPurchase",0),
				PlayerPrefs.GetInt("isBoracayPurchase",0),
				PlayerPrefs.GetInt("isNewyearPurchase",0),
				PlayerPrefs.GetInt("isChineseNewYearPurchase",0),
				PlayerPrefs.GetInt("isValentinesPurchase",0),
				PlayerPrefs.GetInt("isSantaPurchase",0),
				PlayerPrefs.GetInt("isBearPurchase",0),
				PlayerPrefs.GetInt("isSentaiPurchase",0),
				PlayerPrefs.GetInt("isKatipuneroPurchase",0));

			UpgradeData = string.Format(UpgradeDataFormat,PlayerPrefs.GetInt("Flower_Level",0),
				PlayerPrefs.GetInt("Palayok_Level",0),
				PlayerPrefs.GetInt("Bantay_Level",0),
				PlayerPrefs.GetInt("Gwapple_Level",0),
				PlayerPrefs.GetInt("Hunger_Bar_Level",0));

			BackgroundData = string.Format(BackgroundDataFormat,PlayerPrefs.GetInt("chbg_lock",0),
				PlayerPrefs.GetInt("gmabg_lock",0),
				PlayerPrefs.GetInt("labg_lock",0),
				PlayerPrefs.GetInt("bybg_lock",0));


			// Coins default to 50 and the ad counter to 15 when their keys are absent, so a device
			// with no saved values sends these numbers rather than zero.
			CurrencyData = string.Format(CurrencyDataFormat,PlayerPrefs.GetInt("STORED_COINS",50));

			HighScoreData = string.Format(HighScoreDataFormat,PlayerPrefs.GetInt("topScore",0));

			AdCounterData = string.Format(ADCounterFormat,PlayerPrefs.GetInt("adleftperday",15));

			// A fresh device would produce
			// "CityHall:0,...-Sunflower:0,...-CityHall:0,...-Coin:50-HighScore:0-AdCounter:15".
			EncodedGameData = string.Format(EncodedGameDataFormat,CostumeData,UpgradeData,BackgroundData,CurrencyData,HighScoreData,AdCounterData);

			StartCoroutine(SaveData(email));
		}
	}
	public void LoadDataToServer(string gpID)
	{
		if(!gpID.Equals(string.Empty))
		{
			
			StartCoroutine(LoadData(gpID));
		}
	}
	/// <summary>
	/// The reply is handled by OnLoadFromServer, given to the request as its callback, not by this
	/// coroutine.
	/// </summary>
	IEnumerator LoadData(string gpID)
	{
		HTTPRequest request = new HTTPRequest(new Uri(RequestServerDataURL),HTTPMethods.Post,OnLoadFromServer);

		request.Timeout = TimeSpan.FromSeconds(60);
		request.AddHeader("X-Authorization",xAuthorization);
		request.AddHeader("Content-Type","application/json");

		Hashtable dataHash = new Hashtable();
		dataHash.Add("gmail",gpID);
		dataHash.Add("action","get");
		dataHash.Add("api_key",API_KEY);

		// BestHTTP's JSON encoder turns the table into a JSON object whose UTF-8 bytes become the
		// POST body, matching the Content-Type header set above.
		request.RawData = Encoding.UTF8.GetBytes(BestHTTP.JSON.Json.Encode(dataHash));

		request.Send();

		// Yielding the request as a nested coroutine keeps this coroutine alive until the request
		// finishes; the result still arrives only through the callback.
		yield return StartCoroutine(request);
	}
	IEnumerator SaveData(string email)
	{
		HTTPRequest request = new HTTPRequest(new Uri(RequestServerDataURL),HTTPMethods.Post,OnSaveToServer);

		request.Timeout = TimeSpan.FromSeconds(60);
		request.AddHeader("X-Authorization",xAuthorization);
		request.AddHeader("Content-Type","application/json");

		Hashtable dataHash = new Hashtable();
		dataHash.Add("gmail",email);
		dataHash.Add("data",EncodedGameData);
		dataHash.Add("action","save");
		dataHash.Add("api_key",API_KEY);

		request.RawData = Encoding.UTF8.GetBytes(BestHTTP.JSON.Json.Encode(dataHash));

		request.Send();

		yield return StartCoroutine(request);
	}

	/// <summary>
	/// A null response is ignored; otherwise the reply is only logged and the synced flag is left
	/// alone.
	/// </summary>
	void OnSaveToServer(HTTPRequest request, HTTPResponse response)
	{
		if(response == null)
			return;

		Debug.LogError(response.DataAsText);
	}
	void OnLoadFromServer(HTTPRequest request, HTTPResponse response)
	{
		if(response == null)
			return;

		Debug.LogError(response.DataAsText);
		Dictionary<string,object> dataHash = (Dictionary<string,object>)BestHTTP.JSON.Json.Decode(response.DataAsText);

		// Returning here comes before any PlayerPrefs write, so a reply with no decoded object or
		// with an error message leaves local data untouched.
		if(dataHash == null || dataHash.ContainsKey("error_message"))
			return;

		// Splitting on '-' recovers the groups by position; a record with only five groups is
		// accepted and leaves the ad counter unchanged.
		string[] DataSeparated = dataHash["data"].ToString().Split('-');

		CostumeData = DataSeparated[0];
		UpgradeData = DataSeparated[1];
		BackgroundData = DataSeparated[2];
		CurrencyData = DataSeparated[3];
		HighScoreData = DataSeparated[4];

		if(DataSeparated.Length == 6)
			AdCounterData = DataSeparated[5];
		
		// Each group splits on ',' into label:value pairs, which the loops below split again on
		// ':'.
		var CostumeDatas = CostumeData.Split(',');
		var UpgradeDatas = UpgradeData.Split(',');
		var BackgroundDatas = BackgroundData.Split(',');
		string[] buffData;
		int totalCostumeOwned = 0;
		int totalMaxLevel = 0;

		#region parsing the Costume Data
		// Each known label writes its value to its key, and a value of exactly 1 adds to the owned
		// count; "CityHall:1,GMA:0,Bear:1" gives 2. Unknown labels are skipped.
		for(int i = 0; i<CostumeDatas.Length;i++)
		{
			
			buffData = CostumeDatas[i].Split(':');
			switch(buffData[0])
			{
				case "CityHall":
		
						if(int.Parse(buffData[1]) == 1)
						{
							totalCostumeOwned++;
						}
				
					PlayerPrefs.SetInt("isCityHallPurchase",int.Parse(buffData[1]));
					break;
				case "GMA":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isGMAPurchase",int.Parse(buffData[1]));
					break;
				case "Luneta":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isLunetaPurchase",int.Parse(buffData[1]));
					break;
				case "Bear":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isBearPurchase",int.Parse(buffData[1]));
					break;
				case "Boracay":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isBoracayPurchase",int.Parse(buffData[1]));
					break;
				case "NewYear":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isNewyearPurchase",int.Parse(buffData[1]));
					break;
				case "ChineseNY":		
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isChineseNewYearPurchase",int.Parse(buffData[1]));
					break;
				case "Valentine":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isValentinesPurchase",int.Parse(buffData[1]));
					break;
				case "Santa":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isSantaPurchase",int.Parse(buffData[1]));
					break;
				case "Sentai":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isSentaiPurchase",int.Parse(buffData[1]));
					break;
				case "Katipunero":
					if(int.Parse(buffData[1]) == 1)
					{
						totalCostumeOwned++;
					}
					PlayerPrefs.SetInt("isKatipuneroPurchase",int.Parse(buffData[1]));
					break;
			}		
		}
		#endregion
			
		#region parsing the Upgrade Data
		// Four upgrades count as maxed at exactly 5 and Hungerbar at exactly 10; a level of 4, or
		// one above the cap, adds nothing to totalMaxLevel.
		for(int i = 0; i<UpgradeDatas.Length;i++)
		{
			buffData = UpgradeDatas[i].Split(':');

			switch(buffData[0])
			{
				case "Sunflower":
				
					if(int.Parse(buffData[1]) == 5)
					{
						totalMaxLevel++;
					}
					PlayerPrefs.SetInt("Flower_Level",int.Parse(buffData[1]));
					
					break;
				case "Bird":
				
					if(int.Parse(buffData[1]) == 5)
					{
						totalMaxLevel++;
					}
					PlayerPrefs.SetInt("Palayok_Level",int.Parse(buffData[1]));
					break;
				case "Bantay":
					
					if(int.Parse(buffData[1]) == 5)
					{
						totalMaxLevel++;
					}
					PlayerPrefs.SetInt("Bantay_Level",int.Parse(buffData[1]));
					break;
				case "Gwapple":
				
					if(int.Parse(buffData[1]) == 5)
					{
						totalMaxLevel++;
					}
					PlayerPrefs.SetInt("Gwapple_Level",int.Parse(buffData[1]));
					break;
				case "Hungerbar":
					
					if(int.Parse(buffData[1]) == 10)
					{
						totalMaxLevel++;
					}
					PlayerPrefs.SetInt("Hunger_Bar_Level",int.Parse(buffData[1]));
					break;
			}		
		}
		#endregion

		#region parsing background data 
		// Background values are copied as they are and do not feed any total or achievement.
		for(int i = 0; i<BackgroundDatas.Length;i++)
		{
			buffData = BackgroundDatas[i].Split(':');

			switch(buffData[0])
			{
				case "CityHall":
					PlayerPrefs.SetInt("chbg_lock",int.Parse(buffData[1]));
					break;
				case "GMA":
					PlayerPrefs.SetInt("gmabg_lock",int.Parse(buffData[1]));
					break;
				case "Luneta":
					PlayerPrefs.SetInt("labg_lock",int.Parse(buffData[1]));
					break;
				case "Boracay":
					PlayerPrefs.SetInt("bybg_lock",int.Parse(buffData[1]));
					break;			
			}


	
		}
		#endregion

		// Both totals are recomputed only from the loaded record and overwrite whatever counts
		// were stored before.
		PlayerPrefs.SetInt("totalCostumeOwned",totalCostumeOwned);
		PlayerPrefs.SetInt("upgradeMaxed",totalMaxLevel);

		// Thresholds are 5 and 10 costumes and 5 maxed upgrades, which means all five; progress
		// 100 marks an achievement complete, and each callback ignores its result.
		if(totalCostumeOwned>=5)
			Social.ReportProgress("ACHIEVEMENT_ID_COSTUMES_5",100,(bool success)=>{});

		if(totalCostumeOwned>=10)
			Social.ReportProgress("ACHIEVEMENT_ID_COSTUMES_10",100,(bool success)=>{});
		
		if(totalMaxLevel>=5)
			Social.ReportProgress("ACHIEVEMENT_ID_UPGRADES_MAXED",100,(bool success)=>{});

		// These checks read counters that the loaded record never writes, so they use whatever
		// this device already holds.
		if(PlayerPrefs.GetInt("goldguavaEater_prefname",0) >=  500)
			Social.ReportProgress("ACHIEVEMENT_ID_GOLD_GUAVA_500",100,(bool success)=>{});

		if(PlayerPrefs.GetInt("powerupused",0)>= 300)
				Social.ReportProgress("ACHIEVEMENT_ID_POWERUP_300",100,(bool success)=>{});
		
		if(PlayerPrefs.GetInt("guavaEater_prefname",0)>= 20)
				Social.ReportProgress("ACHIEVEMENT_ID_GUAVA_20",100,(bool success)=>{});

		if(PlayerPrefs.GetInt("guavaEater_prefname",0)>= 50)
				Social.ReportProgress("ACHIEVEMENT_ID_GUAVA_50",100,(bool success)=>{});

		if(PlayerPrefs.GetInt("guavaEater_prefname",0)>= 150)
				Social.ReportProgress("ACHIEVEMENT_ID_GUAVA_150",100,(bool success)=>{});

		if(PlayerPrefs.GetInt("guavaEater_prefname",0)>= 450)
				Social.ReportProgress("ACHIEVEMENT_ID_GUAVA_450",100,(bool success)=>{});

		// Coins and high score take the server value, replacing the local ones even when the local
		// ones are higher.
		buffData = CurrencyData.Split(':');
		PlayerPrefs.SetInt("STORED_COINS",int.Parse(buffData[1]));

		buffData = HighScoreData.Split(':');
		PlayerPrefs.SetInt("topScore",int.Parse(buffData[1]));

		// Checked again because AdCounterData keeps its earlier value when the record has only
		// five groups.
		if(DataSeparated.Length == 6)
		{
			buffData = AdCounterData.Split(':');
			PlayerPrefs.SetInt("adleftperday",int.Parse(buffData[1]));
		}

		// Reached only after every write; if a parse throws earlier, the flag stays as it was
		// while the writes already made remain.
		isSynced = true;
	}



}
