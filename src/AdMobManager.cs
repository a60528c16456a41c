using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Banner ads. The ad service is a plain stand-in, so nothing is shown; the manager only keeps
/// whether a banner is wanted.
/// </summary>
public class AdMobManager : MonoBehaviour {
	
	public static AdMobManager Instance;
	public bool bannerVisible;
	
	void Awake () {
		Instance = this;
	}
	
	public void ShowBanner (AdPosition position) {
		bannerVisible = true;
	}
	
	public void HideBanner () {
		bannerVisible = false;
	}
}
