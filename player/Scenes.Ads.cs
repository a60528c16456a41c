// The ads and the recording. Both scenes: AdManagerMelterio with its providers in order (the game's
// own ads, FullAdProviderMelterio, then Chartboost and Playhaven), the game ad's panel on the UI
// (`click GameAdImage OnClick` taps the ad, `click GameAdClose OnClick` closes it) and the touch
// blocker. The map also has the promo ads, MelterioAds (`click PromoAds Show`, `click PromoAdImage
// OnClick`, `click PromoAdClose OnClick`) and the tester's OnGUI buttons (`gui Next Level`); the play
// scene the banner manager, EveryplayManager and the record/replay button (`click CamButton
// OnClick`, `click ReplayButton OnClick`).
using UnityEngine;

public static partial class Scenes
{
	static void MapAds(Camera uiCam)
	{
		AdManager(uiCam);
		MelterioAds promo = Add<MelterioAds>(Make("PromoAds", uiCam.transform));
		promo.root = Make("PromoAdRoot", promo.transform);
		promo.panel = Make("Panel", promo.root.transform);
		promo.androidSprite = Make("AndroidSprite", promo.panel.transform);
		promo.iosSprite = Make("IosSprite", promo.panel.transform);
		promo.ad = AdButtons("PromoAd", promo.panel.transform, promo.gameObject);
		Add<TesterUI>(Make("TesterUI"));
	}

	static void LevelAds(Camera uiCam)
	{
		AdManager(uiCam);
		Add<AdMobManager>(Make("AdMobManager"));
		Add<EveryplayManager>(Make("EveryplayManager"));
		EveryplayReplayButton button = Add<EveryplayReplayButton>(Make("Everyplay", uiCam.transform));
		button.recRoot = UIButton("CamButton", button.transform, button.gameObject, "CamPressed");
		button.videoCam = Make("VideoCam", button.recRoot.transform);
		button.rec = Make("Rec", button.recRoot.transform);
		button.recordedRoot = UIButton("ReplayButton", button.transform, button.gameObject, "ReplayPressed");
		Add<SinScale>(button.recordedRoot);
		button.replayLabel = Add<UILabel>(Make("Label", button.recordedRoot.transform));
	}

	static void AdManager(Camera uiCam)
	{
		AdManagerMelterio manager = Add<AdManagerMelterio>(Make("AdManager"));
		FullAdProviderMelterio own = Add<FullAdProviderMelterio>(Make("GameAds", manager.transform));
		own.root = Make("GameAdRoot", uiCam.transform);
		own.bg = Add<UISprite>(Make("Background", own.root.transform)).gameObject;
		own.panel = Make("Panel", own.root.transform);
		own.androidSprite = Make("AndroidSprite", own.panel.transform);
		own.iosSprite = Make("IosSprite", own.panel.transform);
		own.wp8Sprite = Make("Wp8Sprite", own.panel.transform);
		own.ad = AdButtons("GameAd", own.panel.transform, own.gameObject);
		manager.providers = new FullAdProvider[] { own, Add<FullAdProviderChartboost>(Make("Chartboost", manager.transform)), Add<FullAdProviderPlayhaven>(Make("Playhaven", manager.transform)) };
		TouchBlocker blocker = Add<TouchBlocker>(Make("TouchBlocker", uiCam.transform));
		blocker.root = Make("Blocker", blocker.transform);
		blocker.root.AddComponent<BoxCollider>().size = new Vector3(2000, 2000, 1);
	}

	/// <summary>An ad panel's image (a press sends GetFromStore to ads) and close button (Hide); returns the image.</summary>
	static GameObject AdButtons(string name, Transform panel, GameObject ads)
	{
		GameObject ad = UIButton(name + "Image", panel, ads, "GetFromStore");
		ad.AddComponent<MeshRenderer>();
		UIButton(name + "Close", panel, ads, "Hide");
		return ad;
	}
}
