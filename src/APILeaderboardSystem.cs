/*
 * Talks to the leaderboard server with JSON POST requests and keeps the latest rows it returns.
 * UpdateUserScore posts the "update" action, and any response, even an error body, starts
 * LoadLeaderboard, which posts "get". OnLoadLeaderboard replaces LeaderboardRankin_List and
 * CurrenUserRank, then tells LeaderboardController to show them. Every request body also carries
 * the player's FB_ID from FacebookManager, so that component must exist before either call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using BestHTTP;
using UnityEngine;
using Game;

/// <summary>
/// The game server's leaderboard, by Facebook id: it sends the player's top score and loads the
/// top rows with the player's own rank.
/// </summary>
public class APILeaderboardSystem : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the object that wakes last is the one FacebookManager reaches after log-in.
	/// </summary>
	public static APILeaderboardSystem instance;

	[SerializeField]private string LeaderboardURL = "";
	private string xAuthorization = "YOUR_X_AUTHORIZATION_TOKEN";
	private string API_KEY = "YOUR_API_KEY";

	/// <summary>
	/// Cleared and refilled on each successful load, in the order of the server's "data" array.
	/// </summary>
	public List<IndividualRank> LeaderboardRankin_List = new List<IndividualRank>();
	public int CurrenUserRank;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sends the top score for the logged-in player, then loads the rows again.
	/// </summary>
	public void UpdateUserScore()
	{
		Hashtable dataHash = new Hashtable();
		dataHash.Add("name",FacebookManager.Instance.FB_Name);
		// With no top score saved yet, 0 is sent.
		dataHash.Add("score",PlayerPrefs.GetInt("topScore",0));
		StartCoroutine(Post("update",dataHash,OnUpdateScore));
	}

	public void LoadLeaderboard()
	{
		StartCoroutine(Post("get",new Hashtable(),OnLoadLeaderboard));
	}

	IEnumerator Post(string action, Hashtable dataHash, OnRequestFinishedDelegate callback)
	{
		HTTPRequest request = new HTTPRequest(new Uri(LeaderboardURL),HTTPMethods.Post,callback);

		request.Timeout = TimeSpan.FromSeconds(60);
		request.AddHeader("X-Authorization",xAuthorization);
		request.AddHeader("Content-Type","application/json");

		// Hashtable.Add throws on a key that is already there, so each call needs a fresh table
		// without fb_id, action or api_key.
		dataHash.Add("fb_id",FacebookManager.Instance.FB_ID);
		dataHash.Add("action",action);
		dataHash.Add("api_key",API_KEY);

		request.RawData = Encoding.UTF8.GetBytes(BestHTTP.JSON.Json.Encode(dataHash));

		request.Send();

		// Send has already started the request; this only waits until it is done, and the callback
		// handles the result.
		yield return StartCoroutine(request);
	}

	void OnUpdateScore(HTTPRequest request, HTTPResponse response)
	{
		// A null response is a failed request, so nothing is reloaded.
		if(response == null)
			return;

		LoadLeaderboard();
	}

	void OnLoadLeaderboard(HTTPRequest request, HTTPResponse response)
	{
		if(response == null)
			return;

		Dictionary<string,object> dataHash = (Dictionary<string,object>)BestHTTP.JSON.Json.Decode(response.DataAsText);

		// An answer with "error_message" leaves the last rows and rank in place.
		if(dataHash == null || dataHash.ContainsKey("error_message"))
			return;

		LeaderboardRankin_List.Clear();
		foreach(Dictionary<string,object> row in (List<object>)dataHash["data"])
		{
			IndividualRank rank = new IndividualRank();
			// Convert.ToInt32 accepts the decoded number whatever its type, for example a double
			// 3.0 gives 3.
			rank.Rank = Convert.ToInt32(row["rank"]);
			rank.Name = row["name"].ToString();
			rank.Score = Convert.ToInt32(row["score"]);
			LeaderboardRankin_List.Add(rank);
		}
		CurrenUserRank = Convert.ToInt32(dataHash["user_rank"]);

		// True reports success, the same method FacebookManager calls with false when log-in
		// fails.
		LeaderboardController._instance.OnConnectFBx(true);
	}
}
