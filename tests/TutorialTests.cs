/*
 * Runs the tutorial scenes on a private Assets folder: six level files copied from the shipped
 * ones, level_05 and wickerman as copies of level_01, and a levels.xml map listing level_01 to
 * level_05 only. NewRun points the saved-data and data paths at that folder and a data folder,
 * starts the scene and runs 30 frames. Restarting on the same data first quits the engine, so the
 * last run's saves are read back. Play adds the unlocking of every tool. The tests read which
 * child of a tutorial object is active through Phase, and what the bubble says through Bubble,
 * after pointer lines and taps sent through the player. Playinfos content can be written in before
 * a run to stand for levels and tasks already done.
 */
using static Player;

/// <summary>The tutorials as the scenes hold them, on a map of five levels (level_05 and wickerman are level_01 again).</summary>
[Collection("Engine")]
public class TutorialTests
{
	/// <summary>
	/// Built once when the class is first used and shared by all its tests.
	/// </summary>
	static readonly string Assets = MakeAssets();
	static string data;

	static string MakeAssets()
	{
		string src = Path.Combine(Player.Assets, "LevelDataXml", "Resources"), res = Path.Combine(NewFolder("tutorial-tests"), "Assets", "Resources");
		Directory.CreateDirectory(res);
		// The level_01 to level_04 files keep their own files. level_05 and wickerman get
		// level_01.xml under their own names.
		foreach (string n in new[] { "level_01", "level_02", "level_03", "level_04", "level_05", "wickerman" })
			File.Copy(Path.Combine(src, (n.StartsWith("level_0") && n != "level_05" ? n : "level_01") + ".xml"), Path.Combine(res, n + ".xml"), true);
		// Five entries level_01 to level_05, so wickerman has a file but no place on the map.
		File.WriteAllText(Path.Combine(res, "levels.xml"), "<levels>" + string.Concat(Enumerable.Range(1, 5).Select(i => "<level><file>level_0" + i + "</file></level>")) + "</levels>");
		// Returns the Assets folder, the parent of Resources, as the scene expects for the data
		// path.
		return Path.GetDirectoryName(res);
	}

	/// <summary>A new run: on fresh saved data, or (restart) on what the last run saved as it quit.</summary>
	static void NewRun(string scene, bool restart = false, string level = null, string playinfos = null)
	{
		// Quitting first makes the last run save, which the restart then reads from the same data
		// folder.
		if (restart) Engine.Quit();
		ToolboxItem.confirmboxOn = false;
		if (!restart) data = NewFolder("tutorial-tests");
		Directory.CreateDirectory(data);
		// The file starts the run with 0 coins and 0 bills, plus the given level entries.
		if (playinfos != null) File.WriteAllText(Path.Combine(data, "playinfos.xml"), "<playinfos><coins>0</coins><bills>0</bills>" + playinfos + "</playinfos>");
		// Looking at another folder first makes the store read its file back, as a new run does.
		Application.persistentDataPath = Assets;
		// Called only to make the store look at the other folder.
		PreviewLabs.PlayerPrefs.HasKey("");
		Application.persistentDataPath = data;
		Application.dataPath = Assets;
		Scenes.Level = level;
		Start(scene);
		Frames(30);
	}

	static GameManager Play(string level, bool restart = false, string playinfos = null)
	{
		NewRun("level_scene_final", restart, level, playinfos);
		// Every tool is unlocked, so any button can be pressed in a test.
		foreach (ToolButton b in GameManager.Instance.toolButtons) b.toolInfo.toolStatus.isLocked = false;
		return GameManager.Instance;
	}

	static ToolButton Button(ToolName tn) { return GameManager.Instance.toolButtons.First(b => b.toolInfo.toolname == tn); }
	/// <summary>
	/// Leaves the pointer down: the caller sends the matching "up".
	/// </summary>
	static void Press(ToolName tn) { Run(OverButton(GameManager.Instance, tn), "down"); }

	/// <summary>Press the tool's button, drag to (x, y) and let go.</summary>
	static void Plant(ToolName tn, float x, float y) { Press(tn); Run(World(x, y), "frames 3", "up", "frames 2"); }

	/// <summary>
	/// Sends the player's click line, which calls the named method on the named object.
	/// </summary>
	static void Click(string obj, string fn) { Run("click " + obj + " " + fn); }

	/// <summary>The phase the phased tutorial shows, or null.</summary>
	static string Phase(string tutorial = "Tutorials")
	{
		GameObject t = Runner.Find(tutorial);
		// The first active child gives the phase; a missing tutorial object or no active child
		// gives null.
		Transform on = t == null ? null : t.transform.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf);
		return on == null ? null : on.name;
	}

	static Tutorial Tut { get { return UnityEngine.Object.FindObjectOfType(typeof(Tutorial)) as Tutorial; } }
	/// <summary>
	/// Null while the bubble is hidden, so a test can tell that no bubble is shown from a bubble's
	/// text.
	/// </summary>
	static string Bubble() { return Tut.bubble.gameObject.activeSelf ? Tut.bubble.label.text : null; }
	/// <summary>
	/// Counts an element as shown only once it is active and scaled past half, so one still growing
	/// in is not.
	/// </summary>
	static bool Shown(Component c) { return c.gameObject.activeSelf && c.transform.localScale.x > 0.5f; }

	[Fact]
	public void FirstLevelShowsTheTntHandUntilABombGoesOffLaterOnesTheirTaskUntilAStar()
	{
		Play("level_01");
		Assert.Equal("TntUsage", Phase());
		Tutorial_ShowBombUsage hand = Runner.Find("TntUsage").GetComponent<Tutorial_ShowBombUsage>();
		Vector3 at = hand.sprite.transform.position;
		Frames(60);
		// The hand moves: after 60 frames its sprite is somewhere else.
		Assert.NotEqual(at, hand.sprite.transform.position);
		Plant(ToolName.Tnt, 3, 6);
		Assert.Equal("Tasks", Phase());
		Assert.Equal("toolIcon_star", Tutorial_Tasks.Instance.taskSprite.spriteName);
		Assert.Equal("100%", Tutorial_Tasks.Instance.taskLabel.text);
		Assert.StartsWith("Bring the building down.", Tutorial_Tasks.Instance.explText.text);

		Play("level_03");
		Assert.Equal("Tasks", Phase());
		// A saved task entry for level_03 stands for the task being done, and then no phase shows.
		Play("level_03", playinfos: "<level name=\"level_03\" badge=\"false\"><task>TaskDemolPercent_100__</task></level>");
		Assert.Null(Phase());
	}

	[Fact]
	public void SecondLevelShowsTheNodesTutorialUntilABombGoesOffThenNeverAgain()
	{
		Play("level_02");
		Assert.Equal("Nodes", Phase());
		Plant(ToolName.Tnt, 3, 6);
		Assert.Null(Phase());
		// A restart on the same data keeps the nodes tutorial done.
		Play("level_02", restart: true);
		Assert.Null(Phase());
	}

	[Fact]
	public void RestockAndUpgradeTutorialsShowWhileTheyApplyAndEndWhenDone()
	{
		Play("level_01");
		Button(ToolName.Tnt).toolInfo.count = 0;
		Frames(2);
		Assert.Equal("Restocking", Phase());
		Assert.Equal("Restock", Phase("Restocking"));
		Assert.True(Tutorial_Tasks.Instance.isRestockTutorialShowing);
		// The restock arrow points at the empty Tnt button.
		Assert.Same(Button(ToolName.Tnt).transform, Runner.Find("Restock").GetComponent<PointingArrow3>().pointedObject);
		ToolButtonRestocking view = Button(ToolName.Tnt).restockingView.GetComponent<ToolButtonRestocking>();
		view.RestockPressed();
		Click("OK", "OnClick");
		// After paying, the phase moves on to Hurry. Hurrying ends the restock tutorial and marks
		// "restock" done.
		Assert.Equal("Hurry", Phase("Restocking"));
		view.RestockPressed();
		Click("OK", "OnClick");
		Frames(1);
		Assert.Equal("TntUsage", Phase());
		Assert.True(TutorialManager.Instance.IsCompleted("restock"));

		Play("level_05");
		Assert.Equal("Upgrading", Phase());
		Assert.Equal("OpenToolbox", Phase("Upgrading"));
		Click("OpenToolbox", "OnClick");
		Frames(60);
		Assert.Equal("Upgrade", Phase("Upgrading"));
		Click("UpgradeBtn", "OnClick");
		Click("OK", "OnClick");
		Assert.Equal("Hurry", Phase("Upgrading"));
		// A second press on the running upgrade offers the hurry, and paying it reaches Done.
		Click("UpgradeBtn", "OnClick");
		Click("OK", "OnClick");
		Assert.Equal("Done", Phase("Upgrading"));
		Click("Toolbox", "CloseClicked");
		Frames(60);
		Assert.Null(Phase());
		Assert.True(TutorialManager.Instance.IsCompleted("upgradeTnt"));
	}

	/// <summary>The bubbles as their events come: the map, the blueprint, the chainsaw, the laser cutter, the cannon, the detonator, an empty tool and the level's end.</summary>
	static List<string> OneTimeBubbles(bool restart)
	{
		List<string> seen = new List<string>();
		// Passed true by its only caller, so every scene reuses one data folder and the second
		// pass sees what the first saved.
		NewRun("mainmenu", restart);
		seen.Add(Bubble());
		Vector3 duke = MapManager.Instance.duke.transform.position;
		Run(World(duke.x, duke.y), "down", "up");
		// Up to 500 frames for the blueprint after tapping at the duke's position. The loop stops
		// early once its play button shows.
		for (int i = 0; i < 500 && !BlueprintRenderer.Instance.playButton.activeSelf; i++) Engine.Frame();
		seen.Add(Bubble());
		Play("level_03", true);
		Press(ToolName.CutterTool);
		seen.Add(Bubble());
		// Releases the chainsaw press before the laser cutter is pressed.
		Run("up");
		Press(ToolName.LaserCutter);
		seen.Add(Bubble());
		Play("level_04", true);
		Plant(ToolName.CannonTnt, -8, 0);
		seen.Add(Bubble());
		GameManager gm = Play("level_01", true);
		Plant(ToolName.RemoteTnt, -15, 20);
		seen.Add(Bubble());
		Run("down", "up", "down", "up");
		Button(ToolName.Tnt).toolInfo.count = 0;
		Frames(2);
		seen.Add(Bubble());
		// Marking every stick invalid and running 300 frames brings the level's end and its
		// bubble.
		foreach (Stick s in gm.sticks) s.isInvalid = true;
		Frames(300);
		seen.Add(Bubble());
		return seen;
	}

	[Fact]
	public void OneTimeBubblesShowOnceAndNotAfterARestart()
	{
		// Set here because OneTimeBubbles always restarts and would otherwise use the last test's
		// folder.
		data = NewFolder("tutorial-tests");
		Assert.Equal(new[] { "Tap the level to see its plan.", "This is the plan of the level and its goals. Tap a goal to play for it.",
			"Swipe across the sticks to saw them.", "Tap two points to cut between them.", "Drag from the cannon to aim, let go to shoot.",
			"Press the detonator to set the bombs off.", "Restock it or upgrade it in the toolbox.", "Well done, the goal is yours! Tap a goal to play for it." },
			OneTimeBubbles(true));
		// The second pass on the same data shows no bubble at all: each was kept as shown.
		Assert.All(OneTimeBubbles(true), Assert.Null);
	}

	[Fact]
	public void LevelScriptShowsItsBubblesAsBombsAreSetOffAndItsResultByTheScore()
	{
		Play("wickerman");
		lev_wickerman script = Runner.Find("lev_wickerman").GetComponent<lev_wickerman>();
		// At the start only the tool prompt and its arrow are up. Four seconds later the welcome
		// replaces it.
		Assert.True(Shown(script.selectTool) && Shown(script.selectToolArrow.transform));
		Assert.False(Shown(script.welcome));
		Run("seconds 4");
		Assert.True(Shown(script.welcome));
		Assert.False(script.selectTool.gameObject.activeSelf);
		Plant(ToolName.Tnt, -15, 20);
		// The first bomb brings the prompt for a second one, and the second bomb clears it.
		Assert.True(script.place2BombHere.gameObject.activeSelf);
		Plant(ToolName.Tnt, -15, 20);
		Run("seconds 1");
		Assert.False(script.place2BombHere.gameObject.activeSelf);
		// No stick down: the fail bubble, and only the replay arrow moves.
		Assert.True(Shown(script.finishFail));
		Assert.False(script.finishOk.gameObject.activeSelf || script.nextArrow.activeSelf);
		Assert.True(script.replayArrow.GetComponent<SinPosition>().enabled);
		Assert.False(script.levelmenuArrow.GetComponent<SinPosition>().enabled);
		// Shown once: its arrows' tweens end.
		Run("seconds 1");
		Assert.Empty(script.replayArrow.GetComponents<iTween>());
	}

	[Fact]
	public void PhaseRulesAndAPressWithNoTutorialShown()
	{
		Play("level_01");
		Tutorial_Tasks tasks = Tutorial_Tasks.Instance;
		tasks.SetPhase(Tutorial_Tasks.PhaseRestocking);
		Assert.Equal("Restocking", Phase());
		Assert.Single(tasks.transform.Cast<Transform>(), c => c.gameObject.activeSelf);
		tasks.SetPhase(-1);
		Assert.Null(Phase());
		// Out of play no phase shows, and a press then changes nothing.
		GameStateHelper.State = GameStateHelper.GameViewPaused;
		Frames(1);
		Assert.Null(Phase());
		Run("down", "up");
		Assert.Equal(TutorialState.none, Tut.state);
		Assert.False(Tut.bubble.gameObject.activeSelf || Tut.finger.activeSelf || Tut.arrow.activeSelf || Tut.toolPrefab.activeSelf);
		Assert.Null(Phase());
		// With no bills there is no restock to offer.
		GameStateHelper.State = GameStateHelper.GameViewActive;
		PlayInfos.Instance.AddBills(-PlayInfos.Instance.GetBills());
		Button(ToolName.Tnt).toolInfo.count = 0;
		Frames(1);
		Assert.Equal("TntUsage", Phase());

		// Upgrading comes before restocking; a tool not on the panel is not offered a restock.
		Play("level_05");
		Button(ToolName.Tnt).toolInfo.count = 0;
		Frames(1);
		Assert.Equal("Upgrading", Phase());
		Assert.False(Tutorial_Tasks.Instance.isRestockTutorialShowing);
		Play("level_03");
		ToolStatus.GetToolStatus(ToolName.Tnt).available = 0;
		Frames(1);
		Assert.Equal("Tasks", Phase());
	}

	[Fact]
	public void OnceOnlyKeysAreKeptInOneStoreAndOldOnesCount()
	{
		Play("level_01");
		TutorialManager.Instance.SetTutorialCompleted("hints");
		TaskBase task = new GameObject().AddComponent<TaskDemolPercent>();
		task.instructions = "Bring it down.";
		Tut.ShowTaskTutorial(task, GameManager.Instance.UICamera);
		Assert.Equal("Bring it down.", Bubble());
		// The key for a shown task bubble is "tasklevel_01" followed by the task's code string.
		string taskKey = "tasklevel_01" + task.CodeString;
		// A key written in Unity's PlayerPrefs stands for an older save: the cannon bubble is then
		// skipped.
		UnityEngine.PlayerPrefs.SetInt("cannonTutorialShown", 1);
		Tut.Hide();
		Plant(ToolName.Tnt, -15, 20);
		Play("level_04", true);
		Plant(ToolName.CannonTnt, -8, 0);
		Assert.Null(Bubble());
		// The old key is moved into the PreviewLabs store, and Unity's store no longer has it.
		Assert.False(UnityEngine.PlayerPrefs.HasKey("cannonTutorialShown"));
		Assert.True(PreviewLabs.PlayerPrefs.HasKey("cannonTutorialShown"));
		Assert.True(PreviewLabs.PlayerPrefs.HasKey(taskKey));
		Assert.True(TutorialManager.Instance.IsCompleted("hints"));
		Assert.False(TutorialManager.Instance.IsCompleted("nodes"));
		// The first map bubble is for a new player only: with level 2 open the map starts there.
		NewRun("mainmenu", playinfos: "<level name=\"level_01\" badge=\"false\"><task>T</task></level>");
		Assert.Null(Bubble());
		// Starting the map with level 2 open neither shows the first bubble nor sets its key.
		Assert.False(PreviewLabs.PlayerPrefs.HasKey("firstGame"));
	}
}
