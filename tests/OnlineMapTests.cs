using Stopwatch = System.Diagnostics.Stopwatch;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using StandInServer;
using static Player;

/// <summary>The map's online part as the player builds it, against the stand-in server (in-process, loopback).</summary>
[Collection("Engine")]
public class OnlineMapTests : IDisposable
{
	/// <summary>
	/// Base address the game calls. The constructor maps it to the local server and Dispose removes
	/// that mapping, so the next test can add its own.
	/// </summary>
	const string EndPoint = "https://mobile-services.example/";
	readonly WebServer server = new WebServer();
	readonly string url;
	readonly WorkFolder work = new WorkFolder("online-map-tests");
	readonly HttpClient http = new HttpClient();

	/// <summary>AzureManager writes ./Assets/Resources/hintsData.xml, so the tests run in a temporary folder.</summary>
	public OnlineMapTests()
	{
		// Port 0 lets the server take any free port; the url it returns is used for both the game
		// and the HttpClient.
		url = server.Start(0);
		http.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", "k");
		WWW.UrlMap.Add(new KeyValuePair<string, string>(EndPoint, url));
		// Makes the Assets/Resources folders inside the work folder, which the relative
		// hintsData.xml path needs.
		Directory.CreateDirectory(Path.Combine(work.Dir, "Assets", "Resources"));
		Application.dataPath = Assets;
		// Every test starts logged out; the tests that need a user call FB.Login themselves.
		FB.Logout();
	}

	public void Dispose()
	{
		FB.Logout();
		WWW.UrlMap.RemoveAll(m => m.Key == EndPoint);
		server.Dispose();
		work.Dispose();
	}

	AzureManager Start(string scene = "mainmenu")
	{
		// Named in full because this class's own Start hides the one brought in by using static.
		Player.Start(scene);
		return AzureManager.Instance;
	}

	JArray Players() { return JArray.Parse(http.GetStringAsync(url + "tables/DukePlayerProfile").Result); }

	void AddPlayer(string client, int stars, string level)
	{
		// Seeds a profile as raw JSON, with the client id also used as the player name and an
		// empty iOS token.
		string json = "{\"clientid\":\"" + client + "\",\"stars\":" + stars + ",\"currentlevel\":\"" + level + "\",\"playername\":\"" + client + "\",\"devicetokenios\":\"\"}";
		Assert.True(http.PostAsync(url + "tables/DukePlayerProfile", new StringContent(json, Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
	}

	[Fact]
	public void LoginMakesOneProfileForThePlayerEvenWhenPressedTwice()
	{
		AzureManager azure = Start();
		FacebookLoginPanel panel = UnityEngine.Object.FindObjectOfType(typeof(FacebookLoginPanel)) as FacebookLoginPanel;
		// The login panel shows only once internet and the level data have arrived, and after one
		// more frame.
		Until(() => azure.thereWasInternet && azure.levelsRecieved);
		Engine.Frame();
		Assert.True(panel.root.activeSelf);
		Run("click FacebookLoginPanel LoginPressed");
		Until(() => azure.allPlayers.Count == 1);
		Assert.False(panel.root.activeSelf);
		Assert.Equal("Facebook:local-user", azure.azure.User.UserId);
		JToken row = Players().Single();
		// The server's user id uses a colon where the profile's client id uses an underscore. The
		// profile starts at 0 stars on level "1".
		Assert.Equal(("Facebook_local-user", 0, "1", "Local User"), ((string)row["clientid"], (int)row["stars"], (string)row["currentlevel"], (string)row["playername"]));
		Assert.Equal(new[] { "Facebook_local-user" }, azure.allPlayers.Select(p => p.clientId));

		// fetchFacebook is cleared so Until can tell when the second press has been handled. The
		// table must still hold a single row.
		MapManager.Instance.fetchFacebook = false;
		Run("click FacebookLoginPanel LoginPressed");
		Until(() => MapManager.Instance.fetchFacebook);
		Assert.Single(Players());
	}

	[Fact]
	public void ServerGoingDownDuringTheLoginLeavesNoHalfMadeProfile()
	{
		// The seeded player fills allPlayers first. The server is stopped while the player's own
		// profile is being made, and the wait covers makingNewPlayer rising and falling.
		AddPlayer("Facebook_other", 5, "1");
		AzureManager azure = Start();
		Until(() => azure.thereWasInternet && azure.levelsRecieved);
		Run("click FacebookLoginPanel LoginPressed");
		Until(() => azure.allPlayers.Count == 1);
		server.Dispose();
		Until(() => azure.makingNewPlayer);
		Until(() => !azure.makingNewPlayer);
		Assert.Null(azure.currentPlayer);
		Assert.DoesNotContain(null, azure.allPlayers);
	}

	[Fact]
	public void FinishingALevelUpdatesTheProfileOnTheMap()
	{
		AddPlayer("Facebook_local-user", 0, "1");
		// The user is logged in before the level starts, and Scenes.Level picks which level
		// level_scene_final loads.
		FB.Login(null);
		Scenes.Level = "level_01";
		Start("level_scene_final");
		Frames(30);
		foreach (Stick s in GameManager.Instance.sticks) s.isInvalid = true;
		Frames(100);
		Run("click GameManager BackToMenu");
		// The server is polled until the profile has stars. They must equal the map's total and
		// currentlevel must have moved to "2".
		Until(() => (int)Players().Single()["stars"] > 0);
		Assert.Equal((MapManager.Instance.GetAllStarCount(), "2"), ((int)Players().Single()["stars"], (string)Players().Single()["currentlevel"]));
	}

	[Fact]
	public void HighScorePanelShowsTwentyRowsMostStarsFirst()
	{
		// i*7 % 23 gives each star count from 1 to 22 once over i = 1..22, because 7 and 23 share
		// no factor. The logged-in player's own profile makes 23 players.
		for (int i = 1; i <= 22; i++) AddPlayer("Facebook_p" + i, i * 7 % 23, "1");
		FB.Login(null);
		AzureManager azure = Start();
		Until(() => azure.allPlayers.Count == 23);
		Run("click HighScoreButton OnClick");
		Engine.Frame();
		HighScoreObject[] rows = UnityEngine.Object.FindObjectsOfType(typeof(HighScoreObject)).Cast<HighScoreObject>().Where(r => r.gameObject.activeSelf).OrderBy(r => r.name).ToArray();
		Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString("000")), rows.Select(r => r.name));
		// Only 20 rows are active, named 001 to 020, showing 22 down to 3 stars. p13 leads because
		// 13*7 = 91 and 91 % 23 = 22.
		Assert.Equal(Enumerable.Range(3, 20).Reverse().Select(s => s.ToString()), rows.Select(r => r.starsLevelAll.text));
		Assert.Equal("Facebook_p13", rows[0].nameLabel.text);
		Assert.Equal(50, rows[0].pic.renderer.material.mainTexture.width);
	}

	[Fact]
	public void ServerDownShowsNoLoginPanelAndNothingFails()
	{
		// The server is stopped before the scene starts and one real second of frames runs. No
		// login panel, blocker or Facebook init may appear, and no new Exception lines may be
		// logged.
		server.Dispose();
		int logged = Debug.lines.Count;
		AzureManager azure = Start();
		Stopwatch sw = Stopwatch.StartNew();
		while (sw.ElapsedMilliseconds < 1000) Engine.Frame();
		Run("click HighScoreButton OnClick");
		FacebookLoginPanel panel = UnityEngine.Object.FindObjectOfType(typeof(FacebookLoginPanel)) as FacebookLoginPanel;
		Assert.False(azure.thereWasInternet || panel.root.activeSelf || panel.blocker.activeSelf || FacebookManager.Instance.isInit);
		lock (Debug.lines) Assert.DoesNotContain(Debug.lines.Skip(logged), l => l.StartsWith("Exception"));
	}
}
