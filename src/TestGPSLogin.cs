/*
 * Activates Google Play Games as the Social platform with debug logging on. It then draws IMGUI
 * buttons to sign in, open the achievements UI and report two achievements at full progress,
 * logging each callback's success flag.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class TestGPSLogin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
	}
	
	private void InvitationCallback(InvitationReceivedDelegate invite, bool shouldSomething)
	{

	}

	void OnGUI()
	{
		// OnGUI can run several times per frame, so Activate is called repeatedly here as well as
		// once in Start.
		PlayGamesPlatform.Activate ();

		if (GUI.Button (new Rect(10, 10, 100, 100), "Authenticate"))
		{
			Social.localUser.Authenticate(success => {
				Debug.LogError(success + "<><<<<<<<<<<<<<<<<");
			});
		}

		if (GUI.Button (new Rect(10, 110, 100, 100), "Show Achievements"))
		{
			Social.ShowAchievementsUI();
		}

		if (GUI.Button (new Rect(10, 210, 100, 100), "Login"))
		{
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_LOGIN", 100.0f, success => {
				Debug.LogError(success + "<><<<<<<<<<<<<<<<<");
			});
		}

		if (GUI.Button (new Rect(10, 310, 100, 100), "NoviceEater"))
		{
			Social.ReportProgress("YOUR_ACHIEVEMENT_ID_NOVICE_EATER", 100.0f, success => {
				Debug.LogError(success + "<><<<<<<<<<<<<<<<<");
			});
		}
	}
}
