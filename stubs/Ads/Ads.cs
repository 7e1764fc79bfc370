// Stand-ins for the ad and analytics services: Google Mobile Ads' banner keeps whether it is
// shown; Unity Ads is initialized and ready while the network is reachable and reports a shown
// video as finished; Unity Analytics logs its events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Bottom
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		/// <summary>Whether the last banner shown or hidden is on screen.</summary>
		public static bool Visible { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
			Visible = true;
		}

		public void Hide()
		{
			Visible = false;
		}

		/// <summary>Host: no banner on screen, for tests.</summary>
		public static void Reset()
		{
			Visible = false;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool Reachable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}

		public static bool isInitialized
		{
			get { return Reachable; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
		}

		public static bool IsReady(string zone = null)
		{
			return Reachable;
		}

		public static void Show(string zone = null, ShowOptions options = null)
		{
			Debug.Log("[ads] video " + (zone ?? "default") + " shown");
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(Reachable ? ShowResult.Finished : ShowResult.Failed);
			}
		}
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Debug.Log("[analytics] " + customEventName);
		}
	}
}
