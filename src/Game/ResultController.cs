#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Advertisements;
using Common.Signal;
using Game;
using Common;
using BestHTTP;
using BestHTTP.JSON;
using System;

namespace Game {
    public class ResultController : MonoBehaviour {
        private static ResultController _instance;
        public static ResultController Instance {
            get {
                return _instance;
            }
        }

        [SerializeField]
        public GameObject view;

        [SerializeField]
        tk2dTextMesh result_text;
        
        [SerializeField]
        tk2dTextMesh score_text;

        [SerializeField]
        tk2dTextMesh topScore_text;

        [SerializeField]
        tk2dSprite result_sprt;

        [SerializeField]
        tk2dSprite shareSprt;

        [SerializeField]
        BoxCollider shareButton;

        [SerializeField]
        GameObject GotoStore;

        [SerializeField]
        GameObject FreeCoinAdsObject;

        [SerializeField]
        tk2dUIItem FreeCoinsAdsButton;

        [SerializeField]
        tk2dUIItem ClaimCoins;

        [SerializeField]
        GameObject ClaimView;

        [SerializeField]
        tk2dSprite enoughSprtIcon;

        [SerializeField]
        tk2dUIItem closeInfoBox;

        [SerializeField]
        GameObject InfoBoxViewResult;
        
        [SerializeField]
        int[] BGUnlockScore;

        int savedTopScore;
        int score;
        
        [SerializeField]
        int adLeft;

        [SerializeField]
        string GetTimeURL = "http://203.0.113.10/api/v1/game/date";

        void OxnGUI() {
            if (GUI.Button(new Rect(20,700,175,175), "Ads Left\n" + adLeft)) {

            }
        }

        IEnumerator CheckTime()
        {
            HTTPRequest request = new HTTPRequest(new Uri(GetTimeURL), HTTPMethods.Get, OnGetServerTimer);
            request.Timeout = TimeSpan.FromSeconds(60);
            request.AddHeader("Content-Type", "application/json");
            request.Send();
            yield return StartCoroutine(request);
        }

        IEnumerator CompareTime()
        {
            HTTPRequest request = new HTTPRequest(new Uri(GetTimeURL), HTTPMethods.Get, OnCompareTime);
            request.Timeout = TimeSpan.FromSeconds(60);
            request.AddHeader("Content-Type", "application/json");
            request.Send();
            yield return StartCoroutine(request);
        }

        void OnCompareTime(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
                return;
            Dictionary<string, object> dict =
                (Dictionary<string, object>)BestHTTP.JSON.Json.Decode(response.DataAsText);
            var timeWithTZ = dict["data"].ToString().Split(' ');
            var parseTime = timeWithTZ[0].ToString().Split('-');
            string targetTime = dict["data"].ToString() + " AM";
            DateTime timeNow = new DateTime(int.Parse(parseTime[0]), int.Parse(parseTime[1]), int.Parse(parseTime[2]), 0, 0, 0);

            if (DateTime.Compare(timeNow, DateTime.Parse(PlayerPrefs.GetString("AdCounterReset", DateTime.UtcNow.ToString()))) == 1) {
                PlayerPrefs.SetInt("adleftperday", 15);
                adLeft = 15;
                StartCoroutine(CheckTime());
            }
            Debug.LogError("TimeCompared");
        }

        //Ads Stuff
        void OnGetServerTimer(HTTPRequest request, HTTPResponse response)
        {
            if (response == null)
                return;
            Dictionary<string, object> dict =
                (Dictionary<string, object>)BestHTTP.JSON.Json.Decode(response.DataAsText);
            var timeWithTZ = dict["data"].ToString().Split(' ');
            var parseHour = timeWithTZ[1].ToString().Split(':');
            string targetTime = dict["data"].ToString() + " AM";

            if (int.Parse(parseHour[0].ToString()) >= 12 ) {
                targetTime = timeWithTZ[0] + " " + (int.Parse(parseHour[0]) - 12) + ":" + parseHour[1] + ":" + parseHour[2] + " PM";
            }

            PlayerPrefs.SetString("AdCounterReset", targetTime);
        }

        void Awake() {
            _instance = this;
            GameSignals.CALLBACK_SHARE_SCORE.AddListener(OnShare);
            GameSignals.SHARE_SCORE.AddListener(Share);
            GameSignals.SHOW_RESULTS.AddListener(OnEndGame);
            GameSignals.TOGGLE_LEADERBOARDS.AddListener(OnToggleLeaderboard);
            closeInfoBox.OnClick += ()=>{ 
                GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
                GameSignals.REQUEST_SOUND_SFX.Dispatch();
                CloseResultInfo();
            };
            FreeCoinsAdsButton.OnClick += ()=>{
                GameSignals.REQUEST_SOUND_SFX.ClearParameters();
                GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "click");
                GameSignals.REQUEST_SOUND_SFX.Dispatch();
                GameSignals.SHOW_ADVERTISMENT_VIDEO.Dispatch();
            };
            ClaimCoins.OnClick += ()=>{Claim ();};

            StartCoroutine(CompareTime());
            adLeft = PlayerPrefs.GetInt("adleftperday", 15);
            savedTopScore = PlayerPrefs.GetInt("topScore",0);
            topScore_text.text = savedTopScore.ToString();
        }


        public void Claim() {
            adLeft = adLeft - 1;
            PlayerPrefs.SetInt("adleftperday", adLeft);
            GameSignals.REQUEST_SOUND_SFX.ClearParameters();
            GameSignals.REQUEST_SOUND_SFX.AddParameter("requestsfx", "purchaseIAP");
            GameSignals.REQUEST_SOUND_SFX.Dispatch();
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT);
            StartCoroutine(CheckTime());

            PlayerPrefs.SetInt("STORED_COINS", PlayerPrefs.GetInt("STORED_COINS", 50) + 50);
            GameSignals.REFRESH_COIN_VIEW.Dispatch ();
            FreeCoinAdsObject.SetActive(false);
            ClaimView.SetActive(false);
            if(Social.Active.localUser.authenticated){GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id); }
        }

        public void CloseResultInfo() {
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT);
            InfoBoxViewResult.SetActive(false);
        }
        
        void OnDestroy() {
            GameSignals.CALLBACK_SHARE_SCORE.RemoveListener(OnShare);
            GameSignals.SHARE_SCORE.RemoveListener(Share);
            GameSignals.TOGGLE_LEADERBOARDS.RemoveListener(OnToggleLeaderboard);
            GameSignals.SHOW_RESULTS.RemoveListener(OnEndGame);
        }

        public void HideResultScreenX() {
            view.SetActive(false);
        }

        void OnToggleLeaderboard(ISignalParameters parameters) {
            if (parameters.HasParameter("toggle")) {
                this.view.SetActive(!bool.Parse(parameters.GetParameter("toggle").ToString()));
            }
        }

        void Share(ISignalParameters parameters) {
            if(Application.internetReachability!=NetworkReachability.NotReachable) {
                Debug.Log("Attempt To ShareScore");
                GameSignals.ON_SHARE_SCORE.ClearParameters();
                GameSignals.ON_SHARE_SCORE.AddParameter("score", score);
                GameSignals.ON_SHARE_SCORE.Dispatch();
            }else{
                AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT_INFO);
                InfoBoxViewResult.SetActive(true);
            }
        }

        void OnShare(ISignalParameters parameters) {
            if (parameters.HasParameter("success") && bool.Parse(parameters.GetParameter("success").ToString())) {
                    shareSprt.color = new Color (0.4117647f, 0.4117647f, 0.4117647f);
                    shareButton.enabled =false;
            }
        }

        void OnEndGame(ISignalParameters parameters) {
            StartCoroutine(CompareTime());
            PersistentData.Instance.retryCount++;

            savedTopScore = PlayerPrefs.GetInt("topScore",0);
            GotoStore.SetActive(false);
            FreeCoinAdsObject.SetActive(false);
            GameSignals.REFRESH_COIN_VIEW.Dispatch ();

            if (parameters.HasParameter("data")) {         
                score = int.Parse(parameters.GetParameter("score").ToString());

                if (PersistentData.Instance.retryCount == 3 && Advertisement.IsReady() && adLeft>0) {
                    FreeCoinAdsObject.SetActive(true);
                    PersistentData.Instance.retryCount = 0;
                    int id = 0;
                    bool isUnlocked = false;
                    if(PlayerPrefs.GetInt("chbg_lock", 0) == 0){
                        id = 0;
                    }else if(PlayerPrefs.GetInt("gmabg_lock", 0)==0){
                        id = 1;
                    }else if(PlayerPrefs.GetInt("labg_lock", 0)==0){
                        id = 2;
                    }else if(PlayerPrefs.GetInt("bybg_lock", 0)==0){
                        id = 3;
                    }else{
                        isUnlocked = true;
                    }

                    if (isUnlocked == false && score >= BGUnlockScore[id]) {
                        enoughSprtIcon.SetSprite("_0001_Icon_Background");
                        PersistentData.Instance.SetStoreTabPriority("Background");

                        switch(id){
                            case 0:PlayerPrefs.SetInt("chbg_lock", 1);break;
                            case 1:PlayerPrefs.SetInt("gmabg_lock", 1);break;
                            case 2:PlayerPrefs.SetInt("labg_lock", 1);break;
                            case 3:PlayerPrefs.SetInt("bybg_lock", 1);break;
                        }
                        if(Social.Active.localUser.authenticated){GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);}
                    }
                } else {
                    CheckStoreForPurchase();
                }
                ShowResultUI();
                if(Social.Active.localUser.authenticated){GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);}
            }
        }

        void CheckStoreForPurchase () {
            int StoredCoins = PlayerPrefs.GetInt("STORED_COINS", 50);
            int id = 0;
            GotoStore.SetActive(false);
            GameSignals.REFRESH_COIN_VIEW.Dispatch ();

            bool isUnlocked = false;
            if(PlayerPrefs.GetInt("chbg_lock", 0)==0){
                id = 0;
            }else if(PlayerPrefs.GetInt("gmabg_lock", 0)==0){
                id = 1;
            }else if(PlayerPrefs.GetInt("labg_lock", 0)==0){
                id = 2;
            }else if(PlayerPrefs.GetInt("bybg_lock", 0)==0){
                id = 3;
            }else{
                isUnlocked = true;
            }

            bool isAffordCostumes = false;
            if (StoredCoins >= 100 && PlayerPrefs.GetInt("isCityHallPurchase", 0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 200 && PlayerPrefs.GetInt("isGMAPurchase", 0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 200 && PlayerPrefs.GetInt("isLunetaPurchase", 0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 350 && PlayerPrefs.GetInt("isBoracayPurchase", 0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 350 && PlayerPrefs.GetInt("isNewyearPurchase", 0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 350 && PlayerPrefs.GetInt("isChineseNewYearPurchase",0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 500 && PlayerPrefs.GetInt("isValentinesPurchase",0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 500 && PlayerPrefs.GetInt("isSantaPurchase",0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 500 && PlayerPrefs.GetInt("isBearPurchase",0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 500 && PlayerPrefs.GetInt("isKatipuneroPurchase",0) == 0) {
                isAffordCostumes = true;
            }
            if (StoredCoins >= 1000 && PlayerPrefs.GetInt("isSentaiPurchase",0) == 0) {
                isAffordCostumes = true;
            }

            if (isUnlocked == false && score >= BGUnlockScore[id]) {
                enoughSprtIcon.SetSprite("_0001_Icon_Background");
                PersistentData.Instance.SetStoreTabPriority("Background");

                switch(id){
                    case 0:PlayerPrefs.SetInt("chbg_lock", 1);break;
                    case 1:PlayerPrefs.SetInt("gmabg_lock", 1);break;
                    case 2:PlayerPrefs.SetInt("labg_lock", 1);break;
                    case 3:PlayerPrefs.SetInt("bybg_lock", 1);break;
                }
                if(Social.Active.localUser.authenticated){GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);}
            } else if (isAffordCostumes && PlayerPrefs.GetInt("totalCostumeOwned", 0) <= 10 ) {
                enoughSprtIcon.SetSprite("_0001_Icon_Costume");
                PersistentData.Instance.SetStoreTabPriority("Costume");
            } else if (StoredCoins >= 50 && PlayerPrefs.GetInt("ggs_active", 0) == 0 || StoredCoins >= 50 && PlayerPrefs.GetInt("is_active",0) == 0 || StoredCoins >= 50 && PlayerPrefs.GetInt("sg_active", 0) ==0) {
                enoughSprtIcon.SetSprite("_0000_Icon_Power-ups");
                PersistentData.Instance.SetStoreTabPriority("Powerup");
            }else {
                return;
            }
            GotoStore.SetActive(true);
        }


        public void ReSetupResultUI() {
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT);
            CheckStoreForPurchase();
            
            view.SetActive(true);
            score_text.text = PersistentData.Instance.GetPrevScore().ToString();
            topScore_text.text = savedTopScore.ToString();

            if (PersistentData.Instance.GetPrevScore() >= 140) {
                result_text.text = "MARIE LOVES\nYOU!";
                result_sprt.SetSprite("maria6");
            } else if (PersistentData.Instance.GetPrevScore() >= 80) {
                result_text.text = "MARIE IS\nIMPRESSED!";
                result_sprt.SetSprite("maria5");
            } else {
                result_text.text = "MARIE HARDLY\nNOTICES YOU!";
                result_sprt.SetSprite("maria4");
            }

            shareSprt.color = Color.white;
            shareButton.enabled = true;
        }

        void ShowResultUI() {
            AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT);
            view.SetActive(true);
            PersistentData.Instance.SetPreScore(score);
            score_text.text = score.ToString();
            topScore_text.text = savedTopScore.ToString();

            if (score > savedTopScore) {
                savedTopScore = score;
                topScore_text.text = savedTopScore.ToString();
                PlayerPrefs.SetInt("topScore", savedTopScore);
                if(Social.Active.localUser.authenticated){GooglePlaySaveManager.Instance.SaveDataToServer(Social.localUser.id);}
                if (!FacebookManager.Instance.FB_ID.Equals("0")) {
                    APILeaderboardSystem.instance.UpdateUserScore();
                }
            }else{
    
            }

            if (score >= 140) {
                result_text.text = "MARIE LOVES\nYOU!";
                result_sprt.SetSprite("maria6");
            } else if (score >= 80) {
                result_text.text = "MARIE IS\nIMPRESSED!";
                result_sprt.SetSprite("maria5");
            } else {
                result_text.text = "MARIE HARDLY\nNOTICES YOU!";
                result_sprt.SetSprite("maria4");
            }

            shareSprt.color = Color.white;
            shareButton.enabled = true;
        }

        void WatchUnityAds() {
            GameSignals.SHOW_ADVERTISMENT.Dispatch();
            PlayerPrefs.SetInt("STORED_COINS", PlayerPrefs.GetInt("STORED_COINS", 50) + 100);
        }

        void AnimDone_Popin(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId) {
            view.SetActive(true);
        }

        public void OnSelectX() {
            view.SetActive(false);
        }
    }
}
