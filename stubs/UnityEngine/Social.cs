// Stand-in for Unity's Social API. Its local user signs in with the id of the setting
// GUAVA_PLAY_ID and fails when none is set; achievements are recorded once signed in, and shown
// by printing them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new Local();

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; set; }
			public string id { get; set; } = "0";

			public void Authenticate(Action<bool> callback)
			{
				string userId = Environment.GetEnvironmentVariable("GUAVA_PLAY_ID");
				authenticated = !string.IsNullOrEmpty(userId);
				if (authenticated)
				{
					id = userId;
				}
				callback(authenticated);
			}
		}

		readonly User user = new User();

		/// <summary>The achievements reported while signed in, and their progress.</summary>
		readonly Dictionary<string, double> reported = new Dictionary<string, double>();

		public ILocalUser localUser
		{
			get { return user; }
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated)
			{
				reported[achievementID] = progress;
			}
			callback(user.authenticated);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements: " + (reported.Count == 0 ? "none" : string.Join(", ", reported.Keys)));
		}
	}
}
