using System.Xml.Linq;
using StandInServer;
using static Player;

/// <summary>Custom levels from the stand-in level server (in-process, loopback) and the editor helpers, in a copy of Assets.</summary>
[Collection("Engine")]
public class CustomLevelTests : IDisposable
{
	const string Host = "http://levels.example/jod_levels/";
	readonly WebServer server = new WebServer();
	readonly WorkFolder work = new WorkFolder("custom-tests");
	readonly StringWriter log = new StringWriter();
	readonly TextWriter stdout = Console.Out;

	public CustomLevelTests()
	{
		// Every file under Assets is copied, subfolders included, keeping its relative path.
		foreach (string f in Directory.GetFiles(Assets, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(work.Dir, "Assets", Path.GetRelativePath(Assets, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		Application.dataPath = Path.Combine(work.Dir, "Assets");
		// The tests read saved downloads from work.Dir/persistent, so persistentDataPath resolves
		// there; the folder is created before any scene saves into it.
		Directory.CreateDirectory(Application.persistentDataPath);
		server.FilesRoot = Path.Combine(work.Dir, "server");
		Directory.CreateDirectory(Path.Combine(server.FilesRoot, "levels"));
		File.Copy(Path.Combine(Assets, "LevelDataXml", "Resources", "level_02.xml"), Path.Combine(server.FilesRoot, "levels", "7.xml"));
		// Start(0) returns the address the server listens on, and the map sends requests for Host
		// there.
		WWW.UrlMap.Add(new KeyValuePair<string, string>(Host, server.Start(0)));
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(stdout);
		Scenes.Level = null;
		WWW.UrlMap.RemoveAll(m => m.Key == Host);
		server.Dispose();
		work.Dispose();
	}

	/// <summary>
	/// Hides Player.Start so that a level name can be handed to the starting scene through
	/// Scenes.Level.
	/// </summary>
	static void Start(string scene, string level = null)
	{
		Scenes.Level = level;
		Player.Start(scene);
	}

	/// <summary>The custom level scene for that id, run until its download is saved and loaded.</summary>
	GameManager PlayCustom(string id)
	{
		Start("CustomLevel", id);
		// The download counts as done once its file is saved and the GameManager is enabled;
		// thirty more frames follow before returning.
		Until(() => File.Exists(Path.Combine(Application.persistentDataPath, id + ".xml")) && GameManager.Instance.enabled);
		Frames(30);
		return GameManager.Instance;
	}

	[Fact]
	public void CustomLevelIsDownloadedSavedAndPlayed()
	{
		GameManager gm = PlayCustom("7");
		string saved = File.ReadAllText(Path.Combine(work.Dir, "persistent", "7.xml"));
		// The saved file matches the server's copy apart from surrounding whitespace.
		Assert.Equal(File.ReadAllText(Path.Combine(server.FilesRoot, "levels", "7.xml")).Trim(), saved.Trim());
		Assert.Equal("7", gm.levelName);
		Assert.Equal(gm.sticks.Count, gm.originalStickCount);
		Assert.True(gm.originalStickCount > 0);
		Assert.NotEmpty(gm.toolButtons);
		Assert.Equal(GameStateHelper.GameViewActive, GameStateHelper.State);
	}

	[Fact]
	public void AFailedRequestSavesNothingAndKeepsTheLevelSavedBefore()
	{
		Start("CustomLevel", "99");
		// Level 99 is not on the server, so the scene logs the failure and saves no file.
		Until(() => log.ToString().Contains("Level 99 could not be loaded"));
		Assert.False(File.Exists(Path.Combine(work.Dir, "persistent", "99.xml")));
		PlayCustom("7");
		// With the server gone, level 7 still plays from the file the previous run saved, and that
		// file stays unchanged.
		server.Dispose();
		GameManager gm = PlayCustom("7");
		Assert.True(gm.originalStickCount > 0);
		Assert.Equal(File.ReadAllText(Path.Combine(server.FilesRoot, "levels", "7.xml")).Trim(), File.ReadAllText(Path.Combine(work.Dir, "persistent", "7.xml")).Trim());
	}

	[Fact]
	public void LevelUploadedFromTheEditorIsDownloadedByItsId()
	{
		Start("LevelCreator");
		Run("frames 2", "click NodeButton OnClick", "world 0 0", "down", "up", "click LevelCreator ToolNodeClicked",
			"world 0 0", "down", "world 0 4.1", "frames 1", "up", "click LevelCreator UploadClicked");
		// The only upload to the fresh server gets id 1, and the same id downloads it back.
		Until(() => log.ToString().Contains("Level uploaded, id 1"));
		GameManager gm = PlayCustom("1");
		Assert.Single(gm.sticks);
		// The end drawn at 4.1 was already snapped to (0, 4) in the uploaded level.
		Assert.Equal(new Vector3(0, 4, 0), gm.sticks[0].node2.transform.position);
	}

	[Fact]
	public void LevelDumpWritesAConstructionShotPerLevel()
	{
		Start("LevelDump", "level_02");
		Frames(50);
		// a holder of helper objects in the level: its helpers go on the shot's layer
		GameObject helper = new GameObject("helper");
		helper.transform.parent = new GameObject("holder").AddComponent<SceneObjects>().transform;
		Frames(550);
		Assert.Equal(8, helper.layer);
		// the shot's camera faces the middle of the nodes and walls: x -2 to 10, y -4 to 11
		Assert.Equal(new Vector3(4, 3.5f, -50), UnityEngine.Object.FindObjectOfType<fullLevelDumpToXml>().cam.transform.position);
		string shots = Path.Combine(work.Dir, "Assets", "Screenshots", "Resources");
		Assert.Equal(new[] { "Construction_level_02.png" }, Directory.GetFiles(shots, "*.png").Select(Path.GetFileName));
		byte[] png = File.ReadAllBytes(Path.Combine(shots, "Construction_level_02.png"));
		// The file starts with the first four bytes of the PNG signature.
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		// Splitting on the message and subtracting one counts how often it appears in the log.
		Assert.Equal(2, log.ToString().Split("Took construction shot").Length - 1);
	}

	[Fact]
	public void InputGroupMakesKeyedFieldsWhoseSubmitReachesTheManager()
	{
		Start("LevelCreator");
		Run("frames 2", "set InputGroup createGroup true", "frames 1", "set InputGroup count 2", "set InputGroup createGroup true", "frames 2");
		KInputField[] fields = UnityEngine.Object.FindObjectsOfType<KInputField>();
		Assert.Equal(new[] { "key0 Field 1", "key1 Field 2" }, fields.Select(f => f.valueKey + " " + f.label.text));
		// Submitting "12 m" to the second field reaches the manager with that field's key.
		Run("click Input(Clone)#2 OnSubmit 12 m");
		Assert.Contains("ValueEntered key: key1, value: 12 m", log.ToString());
	}

	[Fact]
	public void StickLocationsOfALoadedLevelAreWritten()
	{
		Start("level_scene_final", "level_01");
		Run("frames 30", "set WriteLocations writeLocations true", "frames 1");
		// The scene writes paikat.xml into the working folder, one stick element per stick, in
		// GameManager.sticks order.
		XElement[] written = XDocument.Load(Path.Combine(work.Dir, "paikat.xml")).Root.Elements("stick").ToArray();
		List<Stick> sticks = GameManager.Instance.sticks;
		Assert.Equal(sticks.Select(s => s._ID), written.Select(e => e.Element("id").Value));
		Transform t = new GameObject().transform;
		// Reading the element of stick 3 into a new transform gives back exactly its position,
		// scale and rotation.
		XmlHelpers.ReadTransform(written[3], t);
		Assert.Equal(sticks[3].transform.position, t.position);
		Assert.Equal(sticks[3].transform.localScale, t.localScale);
		Assert.Equal(sticks[3].transform.rotation, t.rotation);
	}
}
