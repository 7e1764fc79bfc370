/*
 * Logs the player in with Facebook, reads their name and then loads the leaderboard, and shares
 * scores on request. The order is Login, then OnLogin, then a "/me" query, then OnUserInfo.
 * OnUserInfo stores the id and name before calling LoadLeaderboard, whose request reads FB_ID. A
 * share is started by ON_SHARE_SCORE, and its outcome goes back out through CALLBACK_SHARE_SCORE.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Common.Signal;
using Game;

/// <summary>
/// Facebook log-in for the leaderboard, and sharing the score. FB_ID is "0" until logged in.
/// </summary>
public class FacebookManager : MonoBehaviour
{
	private static FacebookManager _instance;
	public static FacebookManager Instance{get{return _instance;}}

	/// <summary>
	/// Static, so every instance sees it; it is set after log-in and never cleared here.
	/// </summary>
	public static bool isLogin;

	public string FB_ID = "0";
	public string FB_Name = "";

	public List<IndividualRank> FacebookList = new List<IndividualRank>();
	public IndividualRank UserRanking = new IndividualRank();

	void Awake()
	{
		_instance = this;
		FB.Init();
		GameSignals.ON_SHARE_SCORE.AddListener(OnShareScore);
	}

	void OnDestroy()
	{
		GameSignals.ON_SHARE_SCORE.RemoveListener(OnShareScore);
	}

	public void Login()
	{
		FB.LogInWithReadPermissions(new List<string>{"public_profile","user_friends"},OnLogin);
	}

	/// <summary>
	/// A failed log-in tells the leaderboard, which shows the connection error.
	/// </summary>
	void OnLogin(ILoginResult result)
	{
		if(!string.IsNullOrEmpty(result.Error))
		{
			LeaderboardController._instance.OnConnectFBx(false);
			return;
		}
		FB.API("/me?fields=name",HttpMethod.GET,OnUserInfo);
	}

	void OnUserInfo(IGraphResult result)
	{
		isLogin = true;
		// Must be set before LoadLeaderboard below, because the request body reads FB_ID.
		FB_ID = AccessToken.CurrentAccessToken.UserId;
		FB_Name = result.ResultDictionary["name"].ToString();

		APILeaderboardSystem.instance.LoadLeaderboard();
		TitleController.Instance.DisableFBButton();
	}

	void OnShareScore(ISignalParameters parameters)
	{
		if(parameters.HasParameter("score"))
		{
			FB.ShareLink(null,"Guava","I caught "+parameters.GetParameter("score")+" guavas!",null,OnShare);
		}
	}

	void OnShare(IShareResult result)
	{
		GameSignals.CALLBACK_SHARE_SCORE.ClearParameters();
		// Success is true when Error is null or empty.
		GameSignals.CALLBACK_SHARE_SCORE.AddParameter("success",string.IsNullOrEmpty(result.Error));
		GameSignals.CALLBACK_SHARE_SCORE.Dispatch();
	}
}
