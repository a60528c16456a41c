/*
 * Loads levels through Player.Level, each on a new data folder, and checks the scene they produce:
 * nodes, sticks with their hinges, walls, camera, goals, tools and score. It also drives single
 * parts on an emptied engine: LevelRead's options on a registered XML level, GroupWalls on
 * WallBlocks built by hand, TaskManager's ordering, and ToolStatus capacity. The optional setup
 * action receives the LevelRead, so a test can change how the level is read.
 */
using static Player;

/// <summary>The play scene as the player builds it, and the rules the level load rests on.</summary>
[Collection("Engine")]
public class LevelTests
{
	/// <summary>
	/// setup is passed through to Level with the LevelRead; the option test shows its settings take
	/// effect on the load.
	/// </summary>
	static GameManager Play(string level, Action<LevelRead> setup = null) { return Level(level, NewFolder("level-tests"), setup: setup); }

	[Fact]
	public void ShippedLevelIsBuiltAndStarted()
	{
		// level_01 loads with seven nodes, the seventh a FireNode. Each of its 9 sticks carries
		// two HingeJoints, joined in order to its node1 and node2 rigidbodies.
		GameManager gm = Play("level_01");
		Assert.Equal(new[] { "Static", "Static", "Normal", "Strong", "Weak", "Static", "Fire" }, gm.nodes.Select(n => n.type.ToString()));
		Assert.IsType<FireNode>(gm.nodes[6]);
		Assert.Equal(StickMaterial.Iron, gm.nodes[3].stickMaterial);
		Assert.Equal(9, gm.originalStickCount);
		foreach (Stick s in gm.sticks)
			Assert.Equal(new[] { s.node1.rigidbody, s.node2.rigidbody }, s.GetComponents<HingeJoint>().Select(h => h.connectedBody));
		Assert.Equal(3, gm.levelRead.walls.Count);
		Assert.Equal(new Vector3(8, -1, 0), gm.levelRead.walls[1].fromPos);
		Assert.Equal(LevelEnvironment.Green, gm.environment);
		Assert.Equal(new Vector3(6, 5, -60), gm.cam.transform.position);
		Assert.Equal(3, gm.GetTaskManager().tasks.Count);
		Assert.Equal(new[] { ToolName.Tnt, ToolName.CutterTnt, ToolName.RemoteTnt }, gm.toolButtons.Select(b => b.toolInfo.toolname));
		Assert.Equal(20, gm.toolButtons[0].toolInfo.count);
		Assert.Equal(GameStateHelper.GameViewActive, GameStateHelper.State);
		// The level is already running: state GameViewActive, clock above zero, score zero.
		Assert.True(gm.time > 0);
		Assert.Equal(0, gm.score);
		// An invalid stick, an inactive one and a destroyed one each count as gone, so 3 of 9
		// gives a score of 100/3 ≈ 33.333, compared to 3 decimals.
		gm.sticks[0].isInvalid = true;
		gm.sticks[1].gameObject.SetActive(false);
		UnityEngine.Object.DestroyImmediate(gm.sticks[2].gameObject);
		Assert.Equal(100f / 3, gm.score, 3);
	}

	[Fact]
	public void ALevelStartedAfterTheMapOrAnotherLevelShowsNoTutorialBeforeItsToolBar()
	{
		// level_01 is saved as done so the map-to-level path runs as it would for a returning
		// player.
		string data = NewFolder("level-tests");
		Directory.CreateDirectory(data);
		File.WriteAllText(Path.Combine(data, "playinfos.xml"), "<playinfos><coins>0</coins><bills>0</bills><level name=\"level_01\" badge=\"false\">"
			+ "<task>TaskDemolPercent_100__</task></level></playinfos>");
		int logged;
		// Only log lines added after this count are checked. The lock is needed because
		// Debug.lines is shared.
		lock (Debug.lines) logged = Debug.lines.Count;
		// The map's state is left for level_02, then level_02's for level_01.
		GameStateHelper.State = GameStateHelper.MapViewActive;
		Level("level_02", data);
		Level("level_01", data);
		lock (Debug.lines) Assert.DoesNotContain(Debug.lines.Skip(logged), l => l.StartsWith("Exception") && l.Contains("Tutorial_"));
		Assert.Equal(GameStateHelper.GameViewActive, GameStateHelper.State);
	}

	[Fact]
	public void LevelReadScalesSkipsAndOverrides()
	{
		// Nodes: (200, 30) divided by factor 10 is (20, 3) and (100, -50) is (10, -5); reverse
		// negates y. Node 3 is skipped, so the stick that uses it is dropped and one stick
		// remains. The level's Iron overrides node 1's wood, and strong node 2 leaves the stick's
		// second hinge unbreakable. Of the two walls only one is kept, named wallBlock_1. Even
		// with an empty tasks element the level gets limit 70 and Tnt as its only tool.
		Resources.Register("test_level", new TextAsset("test_level", "<level><name>t</name><stickMaterial>Iron</stickMaterial><tasks/><objects>"
			+ "<object><type>wall</type><x1>0</x1><y1>0</y1><x2>1</x2><y2>1</y2></object>"
			+ "<object><type>wall</type><x1>0</x1><y1>0</y1><x2>0</x2><y2>5</y2></object>"
			+ "<object><type>node</type><id>1</id><x>200</x><y>30</y><stickMaterial>wood</stickMaterial></object>"
			+ "<object><type>node</type><id>2</id><x>100</x><y>-50</y><nodeType>strong</nodeType></object>"
			+ "<object><type>node</type><id>3</id><x>0</x><y>0</y></object>"
			+ "<object><type>stick</type><fromId>1</fromId><toId>2</toId></object>"
			+ "<object><type>stick</type><fromId>2</fromId><toId>3</toId></object></objects></level>"));
		GameManager gm = Play("test_level", r => { r.factor = 10; r.reverse = true; r.normalizeNode = true; r.skipIds.Add(3); });
		// (20, -3) and (10, 5), shifted by the lowest x and y.
		Assert.Equal(new[] { new Vector3(10, 0, 0), new Vector3(0, 8, 0) }, gm.nodes.Select(n => n.transform.position));
		Assert.All(gm.nodes, n => Assert.Equal(StickMaterial.Iron, n.stickMaterial));
		Assert.Single(gm.sticks);
		Assert.Equal(StickMaterial.Iron, gm.sticks[0].stickMaterial);
		Assert.Equal(float.PositiveInfinity, gm.sticks[0].GetComponents<HingeJoint>()[1].breakForce);
		Assert.Equal("wallBlock_1", gm.levelRead.walls.Single().name);
		Assert.Equal(70, gm.limit);
		Assert.Equal(new[] { ToolName.Tnt }, gm.levelRead.tools);
	}

	/// <summary>
	/// Makes a WallBlock in the scene; GroupAllWalls finds such blocks without being handed them.
	/// </summary>
	static WallBlock Block(float x1, float y1, float x2, float y2)
	{
		WallBlock wb = new GameObject("w").AddComponent<WallBlock>();
		wb.fromPos = new Vector3(x1, y1);
		wb.toPos = new Vector3(x2, y2);
		return wb;
	}

	[Fact]
	public void GroupWallsChainsFlipsAndRunsClockwise()
	{
		Engine.Reset();
		WallBlock a = Block(0, 0, 4, 0), b = Block(8, 0, 4, 0), c = Block(8, 0, 12, -4), d = Block(20, 0, 24, 0);
		GroupWalls g = new GroupWalls();
		g.GroupAllWalls();
		Assert.Equal(2, g.wallgroups.Count);
		Assert.Equal(new[] { a, b, c }, g.wallgroups[0].wallblocks);
		Assert.Equal(new Vector3(4, 0), b.fromPos);
		Assert.Equal(new[] { new Vector2(12, -4), new Vector2(8, 0), new Vector2(4, 0), Vector2.zero }, g.wallgroups[0].points);
		Assert.False(g.wallgroups[1].IsClosed);
		// a block listed before the one leading into it stays in one group
		Engine.Reset();
		WallBlock e = Block(4, 0, 8, 0);
		Block(0, 0, 4, 0);
		g.GroupAllWalls();
		Assert.Single(g.wallgroups, w => w.Contains(e));
	}

	[Fact]
	public void TaskManagerOrdersGoals()
	{
		// Task builds a TaskDemolPercent with a tool count of 1 whenever a tool is set. Initialize
		// picks these up from the scene.
		Engine.Reset();
		TaskDemolPercent Task(int order, ToolName tool, float time)
		{
			TaskDemolPercent t = new GameObject("t").AddComponent<TaskDemolPercent>();
			t.orderNumber = order;
			t.toolname = tool;
			t.toolcount = tool == ToolName.None ? 0 : 1;
			t.timeLimit = time;
			return t;
		}
		TaskDemolPercent timed = Task(5, ToolName.None, 30), demol = Task(0, ToolName.None, 0), tool = Task(0, ToolName.Tnt, 0);
		// The order -1 task is left out of tm.tasks. The two order 0 goals are numbered 1 and 2,
		// demolition before tool, and order 5 keeps its number.
		Task(-1, ToolName.None, 10);
		TaskManager tm = new GameObject("tm").AddComponent<TaskManager>();
		tm.Initialize();
		Assert.Equal(new TaskBase[] { demol, tool, timed }, tm.tasks);
		Assert.Equal(new[] { 1, 2, 5 }, tm.tasks.Select(t => t.orderNumber));
		Assert.Same(demol, tm.GetDemolitionTask());
		Assert.Same(tool, tm.GetToolTask());
	}

	[Fact]
	public void ToolStatusCapacity()
	{
		// With no values set, level 3 gives 20. With a two-entry array, level 3 gives its last
		// entry, 25.
		ToolStatus ts = new GameObject("ts").AddComponent<ToolStatus>();
		ts.level = 3;
		Assert.Equal(20, ts.capacity);
		ts.capacityValues = new float[] { 20, 25 };
		Assert.Equal(25, ts.capacity);
	}
}
