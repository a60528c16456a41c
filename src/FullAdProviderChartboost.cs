/*
 * Shows full-screen Chartboost interstitials through the FullAdProvider interface. OnEnable
 * attaches handlers to the SDK's static events and OnDisable detaches the same set. Start caches
 * an interstitial right away, and ShowAd, CacheAd and HasCachedAd all work on CBLocation.Default.
 * Most handlers only write to the log and the should-display handlers return true. A closed
 * interstitial calls the base class's AdClosed, a clicked one calls AdClicked, and a completed
 * rewarded video gives the player one bill and saves the stats.
 */
using UnityEngine;
using System;

using ChartboostSDK;

public class FullAdProviderChartboost : FullAdProvider
{
	/// <summary>
	/// The Chartboost events are static, so an attached handler holds a reference to this component
	/// and keeps being called until OnDisable removes it.
	/// </summary>
	void OnEnable()
	{ 
		//Listen to all impression-related events
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		// Both dismiss and close are subscribed, but only the close handler notifies the base
		// class. Dismiss is logged and nothing more.
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;

		//Listen to all impression-related events
		Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps += didDismissMoreApps;
		Chartboost.didCloseMoreApps += didCloseMoreApps;
		Chartboost.didClickMoreApps += didClickMoreApps;
		Chartboost.didCacheMoreApps += didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
		Chartboost.didDisplayMoreApps += didDisplayMoreApps;
		// didFailToRecordClick only logs the error and location, and no retry happens here.
		Chartboost.didFailToRecordClick += didFailToRecordClick;

		//Listen to all impression-related events
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		// This is the one rewarded-video event that changes game state. Every other rewarded
		// handler only logs.
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		
		//Listen to all impression-related events
		Chartboost.didCacheInPlay += didCacheInPlay;
		Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;

		// These two events carry no impression-type group and are only logged.
		Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
		Chartboost.willDisplayVideo += willDisplayVideo;
	}

	/// <summary>
	/// Each -= here must match a += in OnEnable. A handler added there but not removed here would
	/// be attached again each time the component is re-enabled, so it would run once per extra
	/// subscription.
	/// </summary>
	void OnDisable() 
	{
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;
		Chartboost.didCacheInterstitial -= didCacheInterstitial;
		Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;

		Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
		Chartboost.didDismissMoreApps -= didDismissMoreApps;
		Chartboost.didCloseMoreApps -= didCloseMoreApps;
		Chartboost.didClickMoreApps -= didClickMoreApps;
		Chartboost.didCacheMoreApps -= didCacheMoreApps;
		Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;		
		Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
		Chartboost.didFailToRecordClick -= didFailToRecordClick;

		Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;

		Chartboost.didCacheInPlay -= didCacheInPlay;
		Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;

		Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
		Chartboost.willDisplayVideo -= willDisplayVideo;
	}

	/// <summary>
	/// Caching at start gives the first ShowAd call a chance to find an interstitial already loaded
	/// at the default location.
	/// </summary>
	public override void Start()
	{
                CacheAd();
	}
	
	//Interstitial Delegate callbacks	
	private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("Chartboost didFailToLoadInterstitial: {0} at location {1}", error, location));
	}

	private void didDismissInterstitial(CBLocation location) 
	{
		Debug.Log("Chartboost didDismissInterstitial: " + location);
	}

	private void didCloseInterstitial(CBLocation location) 
	{
		Debug.Log("Chartboost didCloseInterstitial: " + location);
		// This is the only place the base class learns that an interstitial ended, so any
		// follow-up work in AdClosed depends on the SDK raising the close event.
		AdClosed();
	}

	private void didClickInterstitial(CBLocation location) 
	{
		// AdClicked runs before the log line, so the base class is told about the click even if
		// logging is slow.
		AdClicked();
		Debug.Log("Chartboost didClickInterstitial: " + location);
	}

	private void didCacheInterstitial(CBLocation location) 
	{
		Debug.Log("Chartboost didCacheInterstitial: " + location);
	}

	private bool shouldDisplayInterstitial(CBLocation location) 
	{
		Debug.Log("Chartboost shouldDisplayInterstitial: " + location);
		// Returning true lets the SDK display every interstitial it was asked to show. Returning
		// false here would hold all of them back.
		return true;
	}

	private void didDisplayInterstitial(CBLocation location) 
	{
		Debug.Log("Chartboost didDisplayInterstitial: " + location);
	}

	//More Apps delegate functions
	private void didDismissMoreApps(CBLocation location) 
	{
		Debug.Log(string.Format("Chartboost didDismissMoreApps at location: {0}", location));
	}

	private void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("Chartboost didFailToLoadMoreApps: {0} at location: {1}", error, location));
	}
	
	private void didCloseMoreApps(CBLocation location) 
	{
		Debug.Log(string.Format("Chartboost didCloseMoreApps at location: {0}", location));
	}

	private void didClickMoreApps(CBLocation location) 
	{
		Debug.Log(string.Format("Chartboost didClickMoreApps at location: {0}", location));
	}

	private void didCacheMoreApps(CBLocation location) 
	{
		Debug.Log(string.Format("Chartboost didCacheMoreApps at location: {0}", location));
	}

	private bool shouldDisplayMoreApps(CBLocation location) 
	{
		Debug.Log(string.Format("Chartboost shouldDisplayMoreApps at location: {0}", location));
		// The More Apps page is also always allowed to display. Apart from logging, this provider
		// does nothing with More Apps events.
		return true;
	}
	
	private void didDisplayMoreApps(CBLocation location) 
	{
		Debug.Log("Chartboost didDisplayMoreApps: " + location);
	}

	private void didFailToRecordClick(CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("Chartboost didFailToRecordClick: {0} at location: {1}", error, location));
	}
	
	//Rewarded Video Delegate callbacks
	private void didFailToLoadRewardedVideo (CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("Chartboost didFailToLoadRewardedVideo: {0} at location {1}", error, location));
	}
	
	private void didDismissRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost didDismissRewardedVideo: " + location);
	}
	
	private void didCloseRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost didCloseRewardedVideo: " + location);
	}
	
	private void didClickRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost didClickRewardedVideo: " + location);
	}

	private void didCacheRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost didCacheRewardedVideo: " + location);
	}
		
	private bool shouldDisplayRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost shouldDisplayRewardedVideo: " + location);
		// Rewarded videos are always allowed to display, although this class never requests or
		// caches one itself.
		return true;
	}
	
	private void didCompleteRewardedVideo (CBLocation location, int reward)
	{
		Debug.Log(string.Format("Chartboost didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
		// give reward to player
		PlayInfos.Instance.AddBills(1);
		PlayInfos.Instance.WriteStats();
	}
	
	private void didDisplayRewardedVideo (CBLocation location)
	{
		Debug.Log("Chartboost didDisplayRewardedVideo: " + location);
	}
	
	//In Play Methods
	private void didCacheInPlay (CBLocation location)
	{
		Debug.Log("Chartboost didCacheInPlay called: " + location);
	}
	
	private void didFailToLoadInPlay (CBLocation location, CBImpressionError error)
	{
		Debug.Log(string.Format("Chartboost didFailToLoadInPlay: {0} at location: {1}", error, location));
	}
	
	//Click-flow pause functions
	private void didPauseClickForConfirmation()
	{
		Debug.Log("Chartboost didPauseClickForConfirmation called");
	}

	private void willDisplayVideo(CBLocation location)
	{
		Debug.Log("Chartboost willDisplayVideo: " + location);
	}

	public override void ShowAd()
	{
		// The base ShowAd runs first, before the SDK is asked to show the ad.
		base.ShowAd();
		
		// If nothing is cached at CBLocation.Default, the outcome is left to the SDK. Callers can
		// check HasCachedAd before calling this.
		Chartboost.showInterstitial(CBLocation.Default);
	}
	
	public override void CacheAd()
	{
		base.CacheAd();
		
		// Cache, show and has-check all use CBLocation.Default, so a change of location has to be
		// made in all three together.
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	public override bool HasCachedAd()
	{
		// The result comes straight from the SDK, and this class keeps no cache flag of its own.
		return Chartboost.hasInterstitial(CBLocation.Default);
	}
}
