// The player's `dump` of the ads and recording: the ad interval and level ends counted, the game
// ad's and the promo ad's panels, the touch blocker, the banner, and the recording with its buttons.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Ads(StringBuilder sb)
	{
		AdManagerMelterio m = AdManagerMelterio.Instance;
		if (m == null) return;
		FullAdProviderMelterio own = (FullAdProviderMelterio)m.providers[0];
		sb.AppendLine("ads: interval " + m.interval + ", level ends " + m.levelEnds + ", game ad " + (own.root.activeSelf ? "shown at x " + own.panel.transform.localPosition.x : "hidden")
			+ (own.HasCachedAd() ? ", cached" : "") + ", next index " + PlayerPrefs.GetInt("melterioAdIndex", 0) + ", touch blocker " + (Object.FindObjectOfType<TouchBlocker>().root.activeSelf ? "on" : "off"));
		MelterioAds promo = MelterioAds.Instance;
		if (promo != null)
			sb.AppendLine("promo ads [" + string.Join(" ", promo.ads.Select(a => a.id + ":" + a.image)) + "] " + (promo.root.activeSelf ? "shown at x " + promo.panel.transform.localPosition.x : "hidden")
				+ (promo.hasCachedAd ? ", cached" : "") + ", index " + promo.adIndex + ", counter " + PlayerPrefs.GetInt("melterioAdInterval", 1) + " of " + promo.interval);
		if (AdMobManager.Instance != null)
			sb.AppendLine("banner " + (AdMobManager.Instance.bannerVisible ? "shown" : "hidden"));
		EveryplayReplayButton rb = Object.FindObjectOfType<EveryplayReplayButton>();
		if (rb != null)
			sb.AppendLine("recording " + (Everyplay.IsRecording() ? "on" : "off") + (EveryplayManager.Instance.HasRecorded() ? ", level recorded" : "") + ", camera button " + (rb.recRoot.activeSelf ? (rb.rec.activeSelf ? "rec" : "camera") : "hidden")
				+ ", replay button " + (rb.recordedRoot.activeSelf ? "\"" + rb.replayLabel.text + "\"" : "hidden"));
	}
}
