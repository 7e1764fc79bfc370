/*
 * Persists one ad controller across scene loads and exposes it through Instance. Awake subscribes
 * to two game signals, and OnDestroy removes them again. Start builds an AdMob bottom banner,
 * loads it and keeps it hidden until ShowAdBanner is called. The plain ad signal shows a Unity Ads
 * ad when the device is online and an ad is ready. The video signal waits for the rewardedVideo
 * placement and, after a finished view, opens the claim window.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;
using Common.Signal;
using UnityEngine.Advertisements;
using Game;

public class AdManager : MonoBehaviour {

	private static AdManager _instance;

	[SerializeField]
	private GameObject claimWindow;

	private int TimeTilNxtInterstitial;
	private bool canPlayInterstitial;

	private BannerView bannerView;

	private string gameID = "YOUR_UNITY_ADS_GAME_ID";
	private string adUnitId = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
	private string adUnitIDIOS = "YOUR_ADMOB_IOS_AD_UNIT_ID";

	private int delayBetweenInterstitial = 240;

	new private string msg = string.Empty;
	#region Singleton

	static public AdManager Instance
	{
		get{ return _instance; }
	}

	void Awake()
	{
		// Keeps this object, and with it the banner and the signal listeners, alive when scenes
		// change.
		DontDestroyOnLoad (this);
		// Assigned on every Awake, so a later instance replaces the earlier one as Instance.
		_instance = this;

		TimeTilNxtInterstitial = delayBetweenInterstitial;
		msg += Application.internetReachability.ToString ();
		msg += "Start";
		msg += "123123123";

		GameSignals.SHOW_ADVERTISMENT.AddListener(OnShowAdvertisment);
		GameSignals.SHOW_ADVERTISMENT_VIDEO.AddListener(OnWatchFreeVideo);
	}
	#endregion
	public void InitUnityAds()
	{
		// Skips a second Initialize call once the SDK reports that it is initialized.
		if (!Advertisement.isInitialized)
		{
			Advertisement.Initialize(gameID, false);
		}
	}

	
	#region Admob 
	void Start()
	{
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		
		AdRequest request = new AdRequest.Builder().Build();
		
		bannerView.LoadAd(request);

		// The banner loads right away but stays invisible until ShowAdBanner is called.
		bannerView.Hide();
		StartCoroutine (ViewInterstitialInFourMins ());
	}

	public void ShowAdBanner()
	{
		bannerView.Show ();
	}
	public void HideAdBanner()
	{
		bannerView.Hide ();
	}
	public void ShowInterstitial()
	{
	}
	IEnumerator ViewInterstitialInFourMins()
	{
		yield return new WaitForSeconds (1);
	}
	#endregion

	void OnDestroy() {
		GameSignals.SHOW_ADVERTISMENT.RemoveListener(OnShowAdvertisment);
		GameSignals.SHOW_ADVERTISMENT_VIDEO.RemoveListener(OnWatchFreeVideo);
	}

	IEnumerator ShowAdWhenReady() 
	{
		// Polls once per frame until the default placement is ready.
		while (!Advertisement.IsReady()) {
			yield return null;
		}
		
		Advertisement.Show();
	}




	#region Rewarded Video

	IEnumerator WaitForAd() 
	{
		string zone = "rewardedVideo";	
		
		UnityEngine.Advertisements.ShowOptions opts = new UnityEngine.Advertisements.ShowOptions ();
		opts.resultCallback = AdCallbackhanler;
		
		// Polls each frame until the rewardedVideo placement is ready; AdCallbackhanler then
		// receives the show result.
		while (!Advertisement.IsReady(zone)) {
			yield return null;
		}
		Advertisement.Show(zone, opts);
		
		yield return new WaitForEndOfFrame();
	}
	
	void AdCallbackhanler(UnityEngine.Advertisements.ShowResult result)
	{
		switch (result) 
		{
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log("Ad Finished. Rewarding player...");
			// Only a finished view opens the claim window and switches the soft-key panel; skips
			// and failures only log.
			claimWindow.SetActive (true);
			AndroidSoftKey.Instance.SetCurrentPanel (AndroidSoftKey.Panel.INGAME_RESULT_CLAIM);
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log ("Ad Skipped");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError ("Ad failed");
			break;
		}
	}
	void OnWatchFreeVideo(ISignalParameters parameters)
	{
		// When offline, the request is dropped rather than queued.
		if (Application.internetReachability != NetworkReachability.NotReachable)
			StartCoroutine(WaitForAd());	
		else return;
	}
	#endregion

	#region Listeners
	private void OnShowAdvertisment(ISignalParameters parameters)
	{
		// Readiness is also required here, so ShowAdWhenReady normally shows on its first check.
		if (Application.internetReachability != NetworkReachability.NotReachable && Advertisement.IsReady())
			StartCoroutine(ShowAdWhenReady());
		else
		{
		}
	}
	#endregion

	#region HELPER METHODS
	void OnGxUI () {
	}
	#endregion
}
