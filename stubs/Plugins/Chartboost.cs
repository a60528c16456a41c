// Stand-in for the Chartboost ad SDK (namespace ChartboostSDK): an ad service with no ads to give, so nothing is ever cached or shown and each cache or show request reports a load failure through the events.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	/// <summary>
	/// A named place in the game where an ad may show.
	/// </summary>
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string locationName)
		{
			name = locationName;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		Internal,
		InternetUnavailable,
		NetworkFailure,
		NoAdFound,
		SessionNotStarted,
		ImpressionAlreadyVisible,
	}

	public static class Chartboost
	{
		// Interstitials.
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;

		// More Apps.
		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Func<CBLocation, bool> shouldDisplayMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;
		public static event Action<CBLocation, CBImpressionError> didFailToRecordClick;

		// Rewarded videos.
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;

		// In-play ads.
		public static event Action<CBLocation> didCacheInPlay;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInPlay;

		// Click flow.
		public static event Action didPauseClickForConfirmation;
		public static event Action<CBLocation> willDisplayVideo;

		/// <summary>
		/// Asks for an interstitial to keep ready; there is none to be had, so
		/// didFailToLoadInterstitial reports NoAdFound.
		/// </summary>
		public static void cacheInterstitial(CBLocation location)
		{
			Fail("cacheInterstitial", location);
		}

		/// <summary>
		/// Asks to show an interstitial; with nothing cached none shows and
		/// didFailToLoadInterstitial reports NoAdFound.
		/// </summary>
		public static void showInterstitial(CBLocation location)
		{
			Fail("showInterstitial", location);
		}

		public static bool hasInterstitial(CBLocation location)
		{
			return false;
		}

		public static bool isImpressionVisible()
		{
			return false;
		}

		/// <summary>Logs the request and reports that no ad was found.</summary>
		static void Fail(string request, CBLocation location)
		{
			Debug.Log("Chartboost: " + request + " at " + location + " - no ad available");
			Action<CBLocation, CBImpressionError> handler = didFailToLoadInterstitial;
			if (handler != null)
			{
				handler(location, CBImpressionError.NoAdFound);
			}
		}
	}
}
