// Stand-in for Google Play Games: Activate puts its platform in Social.Active; its user signs in
// with the id of the setting GUAVA_PLAY_ID, as Social's local user does.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		public static bool DebugLogEnabled;

		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

		public static PlayGamesPlatform Activate()
		{
			if (DebugLogEnabled && Social.Active != Instance)
			{
				Debug.Log("[Play Games] activated");
			}
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>Host: a new platform with nobody signed in, for tests.</summary>
		public static void Reset()
		{
			Instance = new PlayGamesPlatform();
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public delegate void InvitationReceivedDelegate(object invitation, bool shouldAutoAccept);
}
