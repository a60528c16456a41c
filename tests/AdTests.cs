/*
 * Runs the menu and level scenes against a local WebServer. The constructor maps the two ad hosts
 * onto the server's address, so the ad lists and images the scenes ask those hosts for are
 * answered locally. Dispose removes that mapping and the registered resources before the next
 * test. Each test steps frames and clicks through Player's script commands, then reads the results
 * from the ad managers, saved prefs, opened URLs and log lines.
 */
using System.Xml.Linq;
using ChartboostSDK;
using StandInServer;
using static Player;

/// <summary>Promo and game ads from the stand-in server, Chartboost, the ad interval and its tester, and recording.</summary>
[Collection("Engine")]
public class AdTests : IDisposable
{
	static readonly string[] Hosts = { "http://www.promo.example/", "https://www.games-host.example/" };
	readonly WebServer server = new WebServer();

	public AdTests()
	{
		string url = server.Start(0);
		foreach (string h in Hosts) Settings.AddMap(h + "=" + url);
		Application.persistentDataPath = NewFolder("ad-tests");
	}

	public void Dispose()
	{
		server.Dispose();
		WWW.UrlMap.RemoveAll(m => Hosts.Contains(m.Key));
		Resources.ClearRegistered();
	}

	static void Scene(string name)
	{
		Application.dataPath = Assets;
		// The log is emptied so Logged sees only this scene's lines, under the same lock Logged
		// takes.
		lock (Debug.lines) Debug.lines.Clear();
		Start(name);
		Run("frames 5");
	}

	static bool Logged(string text) { lock (Debug.lines) return Debug.lines.Any(l => l.Contains(text)); }

	[Fact]
	public void PromoAdsAreFetchedShownEveryThirdCallAndTappedToTheStore()
	{
		Resources.Register("levels", new TextAsset("levels", "<levels>" + string.Concat(new[] { 1, 2, 3 }.Select(i => "<level><file>level_0" + i + "</file></level>")) + "</levels>"));
		Scene("mainmenu");
		MelterioAds promo = MelterioAds.Instance;
		Until(() => promo.hasCachedAd);
		Assert.Equal(new[] { "promo1.png", "promo2.png" }, promo.ads.Select(a => a.image));
		MapManager.Instance.currentLevel = 1;
		// With currentLevel 1, the first two Show calls leave the panel hidden and the third shows
		// it.
		Assert.Equal(new[] { false, false, true }, new[] { 1, 2, 3 }.Select(i => { Run("click PromoAds Show"); return promo.root.activeSelf; }));
		Run("seconds 1.2");
		// After 1.2 seconds the panel has slid in to x 0, checked to two decimals.
		Assert.Equal(0, promo.panel.transform.localPosition.x, 2);
		Run("click PromoAdImage OnClick");
		Assert.Equal("market://details?id=com.example.promo.one", Application.openedUrls.Last());
		Assert.False(promo.root.activeSelf);
		// On the first map level it shows at once, with the next ad.
		Until(() => promo.hasCachedAd);
		MapManager.Instance.currentLevel = 0;
		Run("click PromoAds Show");
		Assert.True(promo.root.activeSelf);
		Run("click PromoAdImage OnClick");
		Assert.Equal("market://details?id=com.example.promo.two", Application.openedUrls.Last());
	}

	[Fact]
	public void GameAdsShowAtLevelEndsAndAClickedAdNeverComesBack()
	{
		Scene("level_scene_final");
		FullAdProviderMelterio own = (FullAdProviderMelterio)AdManagerMelterio.Instance.providers[0];
		Until(own.HasCachedAd);
		Run("click GameManager LevelCompleted");
		Assert.False(own.root.activeSelf);
		// The first level end shows nothing and the second shows the ad after two frames, leaving
		// the saved index at 1.
		Run("click GameManager LevelCompleted", "frames 2");
		Assert.True(own.root.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("melterioAdIndex"));
		Run("click GameAdImage OnClick");
		Assert.Equal("market://details?id=com.example.game.one", Application.openedUrls.Last());
		Assert.False(own.root.activeSelf);
		// Next run: only ad 12 of this game is left, so the saved index wraps to it.
		Run("load level_scene_final");
		own = (FullAdProviderMelterio)AdManagerMelterio.Instance.providers[0];
		Until(own.HasCachedAd);
		Run("click GameManager LevelCompleted", "click GameManager LevelCompleted", "frames 2", "click GameAdImage OnClick");
		Assert.Equal("market://details?id=com.example.game.two", Application.openedUrls.Last());
		Assert.Equal(0, PlayerPrefs.GetInt("melterioAdIndex"));
	}

	/// <summary>With the ad server down and Chartboost holding nothing, no ad shows and the level ends count on.</summary>
	[Fact]
	public void ChartboostCachesAtStartAndShowsOnlyWhenCached()
	{
		// The server is shut first, so the XML fetch fails and is logged. The single failed
		// Chartboost load shows it caches once at start, and the three level ends are counted with
		// no ad or touch blocker showing.
		server.Dispose();
		int requests = 0;
		Action<CBLocation, CBImpressionError> count = (l, e) => requests++;
		Chartboost.didFailToLoadInterstitial += count;
		try
		{
			Scene("mainmenu");
			Until(() => Logged("There was an error (XmlValues)"));
			Run("gui Next Level", "gui Next Level", "gui Next Level");
		}
		finally { Chartboost.didFailToLoadInterstitial -= count; }
		Assert.Equal(1, requests);
		Assert.Equal(3, AdManagerMelterio.Instance.levelEnds);
		Assert.False(UnityEngine.Object.FindObjectOfType<TouchBlocker>().root.activeSelf);
	}

	[Fact]
	public void CameraButtonRecordsAndTheDoneScreenOffersTheReplay()
	{
		Scene("mainmenu");
		Run("load level_scene_final");
		Until(() => GameStateHelper.State == GameStateHelper.GameViewActive);
		EveryplayReplayButton b = UnityEngine.Object.FindObjectOfType<EveryplayReplayButton>();
		Run("frames 1", "click CamButton OnClick");
		Assert.True(Everyplay.IsRecording() && b.rec.activeSelf);
		// Replaying stops the recording. The label reads replay! here and replays! at the next
		// level end.
		Run("click GameManager LevelCompleted", "frames 1", "click ReplayButton OnClick");
		Assert.False(Everyplay.IsRecording());
		Assert.Equal("replay!", b.replayLabel.text);
		Assert.True(Logged("playing the last recording"));
		Run("click GameManager ResetLevel");
		Until(() => GameStateHelper.State == GameStateHelper.GameViewActive);
		Run("click GameManager LevelCompleted", "frames 1");
		Assert.Equal("replays!", b.replayLabel.text);
	}

	[Fact]
	public void IntervalStartsAtTheMinimumAndFallsNoLower()
	{
		Scene("mainmenu");
		AdManagerMelterio m = AdManagerMelterio.Instance;
		XmlValues.Instance.MinAdInterval = 3;
		Assert.Equal(3, m.interval);
		m.IncreaseInterval(1);
		m.OnStartUp();
		// The interval starts at MinAdInterval. A raise of 1 followed by start-up still gives 3,
		// and three ShowAd calls zero the level-end count without moving the interval.
		Assert.Equal(3, m.interval);
		Until(m.providers[0].HasCachedAd);
		for (int i = 0; i < 3; i++) m.ShowAd();
		Assert.Equal((0, 3f), (m.levelEnds, m.interval));
		Run("frames 2", "click GameAdClose OnClick");
		Until(m.providers[0].HasCachedAd);
		// The gui buttons take the interval from 3 to 11 and then start-up takes it to 9. Eight
		// level ends stay below 9; the ninth reaches it, zeroes the count and leaves the interval
		// at 8.
		Assert.Equal(new float[] { 11, 9 }, new[] { "Increase Interval", "OnStartup" }.Select(b => { Run("gui " + b); return m.interval; }));
		for (int i = 0; i < 8; i++) Run("gui Next Level");
		Assert.Equal(8, m.levelEnds);
		Run("gui Next Level");
		Assert.Equal((0, 8f), (m.levelEnds, m.interval));
		Run("gui Reset Interval");
		Assert.Equal(3, m.interval);
	}

	[Fact]
	public void AdsReadTheirOrientationAndABadListGivesNone()
	{
		Engine.Reset();
		AdManagerMelterio m = new GameObject("AdManager").AddComponent<AdManagerMelterio>();
		XElement node = XElement.Parse("<ad id='7' linkAndroid='a' linkIOS='i' imageLandscape='l.png' widthLandscape='800' heightLandscape='450' imagePortrait='p.png' widthPortrait='450' heightPortrait='800'/>");
		MelterioAd ad = new MelterioAd();
		// Init reads the landscape attributes by default and the portrait ones once the manager's
		// isLandscape is false, so orientation is read each time Init runs.
		ad.Init(node);
		Assert.Equal((7, "l.png", 800, 450), (ad.id, ad.image, ad.width, ad.height));
		m.isLandscape = false;
		ad.Init(node);
		Assert.Equal(("p.png", 450, 800), (ad.image, ad.width, ad.height));

		// The promo list is served from this folder. An ad with only an id and one image is logged
		// as a parse error and leaves the list empty.
		server.FilesRoot = Path.Combine(Application.persistentDataPath, "files");
		Directory.CreateDirectory(Path.Combine(server.FilesRoot, "xml"));
		File.WriteAllText(Path.Combine(server.FilesRoot, "xml", "promo_ads.xml"), "<ads><ad id='1' imageLandscape='x.png'/></ads>");
		Scene("mainmenu");
		Until(() => Logged("Error parsing downloaded xml in MelterioAds"));
		Assert.Empty(MelterioAds.Instance.ads);
	}
}
