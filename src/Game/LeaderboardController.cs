/*
 * Shows the leaderboard panel, toggled by TOGGLE_LEADERBOARDS, and fills it with rank rows from
 * APILeaderboardSystem once a Facebook id is known. The login button starts a Facebook login,
 * shows a spinning loading icon and arms polling in Update. A non-"0" FB_ID then loads the board,
 * while more than 7 seconds of waiting restores the connect button. If the panel is visible at
 * that point, it also reports "Connection Error!" through INFORM_PLAYER. OnConnectFBx gives the
 * same two outcomes from an explicit result. Row objects are kept in FBContainer, and the user's
 * own row uses the separate UserContainer. Awake has to run before any loader, since it records
 * the anchor position and allocates the cache.
 */
using UnityEngine;
using Common.Signal;
using System.Collections.Generic;

namespace Game
{
	public class LeaderboardController : MonoBehaviour 
	{
		/// <summary>
		/// Set in Awake to the instance that woke most recently.
		/// </summary>
		public static LeaderboardController _instance;

		[SerializeField]
		private GameObject me_view;

		[SerializeField]
		private GameObject FB_Content;
		//Server Leaderboard Stuffs
		[SerializeField]
		private GameObject ConnectToNetButton;

		//Facebook Stuffs
		[SerializeField]
		private GameObject FBLeaderboardParent;

		[SerializeField]
		private RankContainer UserContainer;
		[SerializeField]
		private RankContainer RankContainerAPref;

		[SerializeField]
		private tk2dUIScrollableArea FB_ScrollableArea;

		private List<IndividualRank> FBLeaderboardRankings;

		/// <summary>
		/// Cache of row objects, sized to maxVisibleRanking (13) in Awake and indexed by list
		/// position. An index of 13 or more throws IndexOutOfRangeException.
		/// </summary>
		GameObject[] FBContainer;

		private bool isloadingFB;

		/// <summary>
		/// Seconds spent waiting for a Facebook id. It is reset to 0 at each start of waiting, and
		/// Update gives up once it passes 7.
		/// </summary>
		[SerializeField]
		private float timeoutTime;

		[SerializeField]
		private GameObject Loading;

		[SerializeField]
		private tk2dUIItem LoginFB;


		/// <summary>
		/// World position of the user row at Awake; every row position is measured down from it.
		/// </summary>
		Vector3 initPos;

		private int maxVisibleRanking=13;

		string log = "";

		void Awake()
		{
			initPos = UserContainer.transform.position;

			FBContainer = new GameObject[maxVisibleRanking];

			_instance = this;
		}
		// Use this for initialization
		void Start () 
		{
			GameSignals.TOGGLE_LEADERBOARDS.AddListener(OnToggleLeaderboard);

			// The login click hides the connect button and shows the spinner turning 360 degrees
			// per second in a loop. It then lets Update poll for the id.
			LoginFB.OnClick += () => {

				FacebookManager.Instance.Login();

				ConnectToNetButton.SetActive(false);

				isloadingFB = true;
				timeoutTime =0;

				Loading.SetActive(true);
				iTween.RotateAdd(Loading, iTween.Hash("z", -360, "time", 1f, "delay", 0f, "easetype", "linear", "looptype", "loop"));
			};

		}

		void OnDestroy()
		{
			GameSignals.TOGGLE_LEADERBOARDS.RemoveListener(OnToggleLeaderboard);
		}

		void OnSwitchToFacebook(ISignalParameters parameters)
		{
			FB_Content.SetActive(true);
		}
		/// <summary>
		/// While waiting, each frame checks the 7-second timeout first and then the id. Both checks
		/// run in the same frame, so an id that appears as the timeout fires still loads the board
		/// after the error.
		/// </summary>
		void Update()
		{
			if(isloadingFB)
			{
				timeoutTime +=Time.deltaTime;
				if(timeoutTime>7)
				{
					ConnectToNetButton.SetActive(true);
					Loading.SetActive(false);				
					if(me_view.activeInHierarchy)
					{
						GameSignals.INFORM_PLAYER.ClearParameters();
						GameSignals.INFORM_PLAYER.AddParameter("infomsg","Connection Error!");
						GameSignals.INFORM_PLAYER.Dispatch();
					}
					isloadingFB = false;
				}
				// An FB_ID of "0" means no id is known yet.
				if(!FacebookManager.Instance.FB_ID.Equals("0"))
				{
					isloadingFB =false;
					LoadServerLeaderboard();
					Debug.LogError("Leaderboard Loaded");
				}
			}
		}

		/// <summary>
		/// Starts a fresh wait only if the panel is showing and an id is already known, so the next
		/// Update loads the board at once.
		/// </summary>
		void OnFBlogin(ISignalParameters parameters)
		{
			if(me_view.activeInHierarchy && !FacebookManager.Instance.FB_ID.Equals("0"))
			{
				timeoutTime =0;
				isloadingFB = true;
				ConnectToNetButton.SetActive(false);

				Loading.SetActive(true);
				iTween.RotateAdd(Loading, iTween.Hash("z", -360, "time", 1f, "delay", 0f, "easetype", "linear", "looptype", "loop"));
			}
		}

		/// <summary>
		/// Works like OnFBlogin, but checks the Facebook SDK's FB.IsLoggedIn instead of the id.
		/// </summary>
		public void onLogin()
		{
			if(me_view.activeInHierarchy && Facebook.Unity.FB.IsLoggedIn)
			{
				timeoutTime =0;
				isloadingFB = true;
				ConnectToNetButton.SetActive(false);

				Loading.SetActive(true);
				iTween.RotateAdd(Loading, iTween.Hash("z", -360, "time", 1f, "delay", 0f, "easetype", "linear", "looptype", "loop"));
			}

		}
		void OnSwitchToGlobal(ISignalParameters parameters)
		{
			FB_Content.SetActive(false);
		}
		/// <summary>
		/// The result switches between the rankings and the connect button. The list is rebuilt
		/// on success, and an error is shown on failure.
		/// </summary>
		public void OnConnectFBx(bool _result)
		{
			FB_ScrollableArea.gameObject.SetActive(_result);
			ConnectToNetButton.SetActive(!_result);
			UserContainer.gameObject.SetActive(_result);
			Loading.SetActive(false);
			// Clearing the flag stops Update's polling, so no timeout message follows this result.
			isloadingFB =false;
			if(_result)
				LoadServerLeaderboard();

			if(!_result)
			{
				GameSignals.INFORM_PLAYER.ClearParameters();
				GameSignals.INFORM_PLAYER.AddParameter("infomsg","Connection Error!");
				GameSignals.INFORM_PLAYER.Dispatch();
			}
		}
		public void HideLeaderboard()
		{
			Debug.LogError(123123123);
			me_view.SetActive(false);
		}
		#region Signal Callbacks & Event Handlers
		/// <summary>
		/// The "toggle" value goes through bool.Parse, which accepts "true" or "false" in any case
		/// and throws FormatException for anything else. Opening with a known id calls Login again
		/// and loads the board straight away. Closing returns the soft-key panel to INGAME_RESULT.
		/// </summary>
		void OnToggleLeaderboard(ISignalParameters parameters)
		{
			if(parameters.HasParameter("toggle"))
			{
				me_view.SetActive(bool.Parse(parameters.GetParameter("toggle").ToString()));
				
				if(me_view.activeInHierarchy)
				{
					if(!FacebookManager.Instance.FB_ID.Equals("0"))
					{
						FacebookManager.Instance.Login();
					}
					AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.LEADERBOARD);
				}
				else AndroidSoftKey.Instance.SetCurrentPanel(AndroidSoftKey.Panel.INGAME_RESULT);

				if(!FacebookManager.Instance.FB_ID.Equals("0") && bool.Parse(parameters.GetParameter("toggle").ToString()))
				{
					Debug.LogError("Leaderboard Loaded");
					LoadServerLeaderboard();
				}
			}
		}
		/// <summary>
		/// Lays out APILeaderboardSystem's list. The entry whose Rank equals CurrenUserRank fills
		/// UserContainer, and every other entry fills FBContainer at the same index. Rows are 0.8
		/// units apart, with one extra unit of gap from index 5 on, so index 3 sits 2.4 below
		/// initPos and index 6 sits 5.8 below.
		/// </summary>
		public void LoadServerLeaderboard()
		{
			Loading.SetActive(false);
			ConnectToNetButton.SetActive(false);
			Debug.Log ("Setting Leaderboards");
			FB_Content.SetActive(true);
			FB_ScrollableArea.Value=0;
			for (int i = 0; i < APILeaderboardSystem.instance.LeaderboardRankin_List.Count; i++) 
			{
				if (APILeaderboardSystem.instance.CurrenUserRank == APILeaderboardSystem.instance.LeaderboardRankin_List [i].Rank) {
					UserContainer.GetComponent<RankContainer> ().setContainerContents(
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Rank,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Name,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Score,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].ProfilePic);
					if (i < 5) {
						UserContainer.transform.position = initPos + Vector3.down * i * 0.8f;
					} else {
						UserContainer.transform.position = initPos +
							Vector3.down * (i * 0.8f + 1);
					}
					UserContainer.gameObject.SetActive (true);
				} 
				else 
				{
					// A cached row is reused with new contents and keeps the position it was
					// created at; only a newly created row is placed.
					if (FBContainer[i] == null) {
						if (i < 5) {
							FBContainer [i] = Instantiate (RankContainerAPref.gameObject,
								initPos + Vector3.down * i * 0.8f, Quaternion.identity) as GameObject;
						} else {
							FBContainer [i] = Instantiate (RankContainerAPref.gameObject,
								initPos + Vector3.down * (i * 0.8f + 1), Quaternion.identity) as GameObject;
						}
					}
					FBContainer[i].GetComponent<RankContainer>().setContainerContents(
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Rank,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Name,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].Score,
						APILeaderboardSystem.instance.LeaderboardRankin_List[i].ProfilePic);
					// Setting transform.parent keeps the row's world position, so the computed
					// layout survives the reparenting.
					FBContainer[i].transform.parent=FBLeaderboardParent.transform;
				}

			}
		}
		void RefreshServerLeaderboard()
		{

		}
		/// <summary>
		/// When logged in, builds up to ten rows from FacebookManager's list. Listed rows sit half
		/// a unit apart per index, so index 4 is 2 units down. The user's row, and placeholder rows
		/// for indexes past the list, sit a full unit per index. Listed slots that are already
		/// cached are left unchanged.
		/// </summary>
		void LoadFBLeaderboard()
		{
			FB_Content.SetActive(true);
			FB_ScrollableArea.Value=0;
			if(FacebookManager.isLogin)
			{
				FBLeaderboardRankings = new List<IndividualRank>();
				FBLeaderboardRankings=FacebookManager.Instance.FacebookList;

				for(int i=0;i<10;i++)
				{
					if(i==60)
						break;
					
					if(i<FBLeaderboardRankings.Count)
					{
						if(FBContainer[i]==null)
						{
							if(FBLeaderboardRankings[i].Rank == FacebookManager.Instance.UserRanking.Rank)
							{
								UserContainer.setContainerContents(
									FacebookManager.Instance.UserRanking.Rank,
									FacebookManager.Instance.UserRanking.Name,
									FacebookManager.Instance.UserRanking.Score,
									FacebookManager.Instance.UserRanking.ProfilePic);
								
								UserContainer.transform.position = initPos + Vector3.down * i;
								UserContainer.gameObject.SetActive(true);
							}else
							{
								if(i % 2 == 0)
								{
									//left
									FBContainer[i] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * i/2f, Quaternion.identity) as GameObject;
								}
								else
								{
									//right
									FBContainer[i] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * i/2f, Quaternion.identity) as GameObject;
								}
								FBContainer[i].GetComponent<RankContainer>().setContainerContents(
									FBLeaderboardRankings[i].Rank,
									FBLeaderboardRankings[i].Name,
									FBLeaderboardRankings[i].Score,
									FBLeaderboardRankings[i].ProfilePic);
								
								FBContainer[i].transform.parent=FBLeaderboardParent.transform;
							}
						}
						
					}else
					{
						
						// Placeholder for an index past the list: rank i + 1, name "Unknown",
						// score 0 and no picture. A new one is created on every call for these
						// indexes.
						FBContainer[i] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * i, Quaternion.identity) as GameObject;
						FBContainer[i].GetComponent<RankContainer>().setContainerContents(
							(i + 1),
							"Unknown",0,null);
						FBContainer[i].transform.parent=FBLeaderboardParent.transform;
					}
				}
				
				// When the user ranks below 10, slots 10 to 12 show the previous rank, the user
				// and the next rank. The neighbour indexes are zero-based, so rank 12 gives prev 10
				// and next 12.
				if(FacebookManager.Instance.UserRanking.Rank>10)
				{
					// Neighbour rows go to slots 10 and 12, at 11 and 12 units down, with the
					// user's row between them at 11.5. A filled cache slot is taken to mean the
					// list holds that neighbour. Otherwise a placeholder shows the index value
					// itself as its rank.
					int prev=FacebookManager.Instance.UserRanking.Rank - 2;
					//prev rank
					if(FBContainer[prev]!=null)
					{
						FBContainer[10] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * 11, Quaternion.identity) as GameObject;
						FBContainer[10].GetComponent<RankContainer>().setContainerContents(
							FBLeaderboardRankings[prev].Rank,
							FBLeaderboardRankings[prev].Name,
							FBLeaderboardRankings[prev].Score,
							FBLeaderboardRankings[prev].ProfilePic);						
						FBContainer[10].transform.parent=FBLeaderboardParent.transform;
						
					}
					else
					{
						FBContainer[10] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * 11, Quaternion.identity) as GameObject;
						FBContainer[10].GetComponent<RankContainer>().setContainerContents(
							prev,
							"Unknown",0,null);
						FBContainer[10].transform.parent=FBLeaderboardParent.transform;
					}
					FBContainer[11] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * 11.5f, Quaternion.identity) as GameObject;
					FBContainer[11].GetComponent<RankContainer>().setContainerContents(
						FacebookManager.Instance.UserRanking.Rank,
						FacebookManager.Instance.UserRanking.Name,
						FacebookManager.Instance.UserRanking.Score,
						FacebookManager.Instance.UserRanking.ProfilePic);						
					FBContainer[11].transform.parent=FBLeaderboardParent.transform;
					//neighbor next rank
					int next=FacebookManager.Instance.UserRanking.Rank;
					if(FBContainer[next]!=null)
					{
						FBContainer[12] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * 12, Quaternion.identity) as GameObject;
						FBContainer[12].GetComponent<RankContainer>().setContainerContents(
							FBLeaderboardRankings[next].Rank,
							FBLeaderboardRankings[next].Name,
							FBLeaderboardRankings[next].Score,
							FBLeaderboardRankings[next].ProfilePic);						
						FBContainer[12].transform.parent=FBLeaderboardParent.transform;
						
					}
					else
					{
						FBContainer[12] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * 12, Quaternion.identity) as GameObject;
						FBContainer[12].GetComponent<RankContainer>().setContainerContents(
							next,
							"Unknown",0,null);
						FBContainer[12].transform.parent=FBLeaderboardParent.transform;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds rows from the whole Facebook list, one unit apart per index. Unlike
		/// LoadServerLeaderboard, it also moves reused rows, so they follow their index after a
		/// reorder. The user's entry goes to UserContainer and leaves its cache slot untouched.
		/// </summary>
		void OnRepopulateList()
		{
			FBLeaderboardRankings = FacebookManager.Instance.FacebookList;
			
			for(int i=0;i<FBLeaderboardRankings.Count;i++)
			{
				if(i==60)
					break;
				
				if(FBLeaderboardRankings[i].Rank == FacebookManager.Instance.UserRanking.Rank)
				{
					UserContainer.setContainerContents(
						FacebookManager.Instance.UserRanking.Rank,
						FacebookManager.Instance.UserRanking.Name,
						FacebookManager.Instance.UserRanking.Score,
						FacebookManager.Instance.UserRanking.ProfilePic);				
					UserContainer.transform.position = initPos + Vector3.down * i;
					UserContainer.gameObject.SetActive(true);
				}else
				{
					if(FBContainer[i]==null)
					{
						if(i % 2 == 0)
						{
							//left
							FBContainer[i] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * i, Quaternion.identity) as GameObject;
						}
						else
						{
							//right
							FBContainer[i] = Instantiate(RankContainerAPref.gameObject, initPos + Vector3.down * i, Quaternion.identity) as GameObject;
						}
					}
					FBContainer[i].GetComponent<RankContainer>().setContainerContents(
						FBLeaderboardRankings[i].Rank,
						FBLeaderboardRankings[i].Name,
						FBLeaderboardRankings[i].Score,
						FBLeaderboardRankings[i].ProfilePic);
					
					FBContainer[i].transform.position=initPos + Vector3.down * i;
					FBContainer[i].transform.parent=FBLeaderboardParent.transform;
				}
			}
			
		}
		#endregion
	}


}
