// Stand-in for the Facebook SDK: log-in answers with the user id and name of the settings
// GUAVA_FB_ID and GUAVA_FB_NAME and fails when no id is set; a shared link reports success. Both
// are refused before FB.Init, as the SDK refuses them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	class Result : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; internal set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string id = Environment.GetEnvironmentVariable("GUAVA_FB_ID");
			Result result = Answer();
			if (result.Error == null && string.IsNullOrEmpty(id))
			{
				result.Error = "Log-in failed";
			}
			else if (result.Error == null)
			{
				AccessToken.CurrentAccessToken = new AccessToken { UserId = id };
			}
			callback(result);
		}

		/// <summary>Answers "/me" with the user's id and name.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Result result = new Result();
			if (IsLoggedIn && query.StartsWith("/me"))
			{
				result.ResultDictionary["id"] = AccessToken.CurrentAccessToken.UserId;
				result.ResultDictionary["name"] = Environment.GetEnvironmentVariable("GUAVA_FB_NAME") ?? "";
			}
			else
			{
				result.Error = "Not logged in";
			}
			callback(result);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Result result = Answer();
			if (result.Error == null)
			{
				Debug.Log("[facebook] shared: " + contentDescription);
			}
			callback(result);
		}

		/// <summary>An empty result, refused with an error when FB.Init has not been called.</summary>
		static Result Answer()
		{
			return new Result { Error = IsInitialized ? null : "FB.Init() has not been called" };
		}

		/// <summary>Host: logs out, for tests.</summary>
		public static void Reset()
		{
			AccessToken.CurrentAccessToken = null;
			IsInitialized = false;
		}
	}
}
