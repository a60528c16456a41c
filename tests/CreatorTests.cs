/*
 * Drives the level editor through Player's scripted input and checks the grid it builds. Input is
 * clicks on named handlers, pointer moves to world points, presses and frames. The tests cover
 * nodes, sticks, walls, cannons and goals, undo and redo of each command, camera panning and aim
 * snapping. They also cover the level file written on Play and read back. Each test gets a fresh
 * editor whose written files land in its own work folder. Grid and the helpers built on it look
 * objects up on every call, so they still work after the scene is loaded again.
 */
using System.Globalization;
using System.Xml.Linq;
using static Player;

/// <summary>The level editor as the player builds it, working in a copy of the level folder.</summary>
[Collection("Engine")]
public class CreatorTests : IDisposable
{
	readonly WorkFolder work = new WorkFolder("creator-tests");

	/// <summary>The editor writes to ./Assets, so it runs in a temporary folder holding the shipped levels.</summary>
	public CreatorTests()
	{
		string res = Path.Combine(work.Dir, "Assets", "LevelDataXml", "Resources");
		Directory.CreateDirectory(res);
		// GetFiles is called without a search option, so only the top-level files of the shipped
		// Resources folder are copied.
		foreach (string f in Directory.GetFiles(Path.Combine(Assets, "LevelDataXml", "Resources")))
			File.Copy(f, Path.Combine(res, Path.GetFileName(f)));
		// Pointing dataPath at the copy makes every level the editor writes land in the work
		// folder, not in the shipped Assets.
		Application.dataPath = Path.Combine(work.Dir, "Assets");
		Start("LevelCreator");
		Run("frames 2");
	}

	public void Dispose() { work.Dispose(); }

	/// <summary>
	/// Presses at the first world point, moves to the second, and lets one frame pass with the
	/// button held before releasing.
	/// </summary>
	static void Drag(float x1, float y1, float x2, float y2) { Run(World(x1, y1), "down", World(x2, y2), "frames 1", "up"); }

	/// <summary>A pointer put on a world point comes back from the screen a little off.</summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

	/// <summary>
	/// Found afresh on each use, so after "load LevelCreator" it returns the new scene's grid.
	/// </summary>
	static GameManagerGrid Grid { get { return UnityEngine.Object.FindObjectOfType<GameManagerGrid>(); } }

	/// <summary>
	/// Only active nodes count, so nodes that an undo or delete has deactivated drop out; the order
	/// follows grid.nodes.
	/// </summary>
	static Vector3[] Nodes() { return Grid.nodes.Where(n => n.gameObject.activeInHierarchy).Select(n => n.transform.position).ToArray(); }

	/// <summary>
	/// GetComponentsInChildren without includeInactive skips inactive objects, so anything undone
	/// or deleted is not returned.
	/// </summary>
	static T[] Editing<T>() where T : Component { return Grid.editorObjects.GetComponentsInChildren<T>(); }

	/// <summary>A node dragged in at (0, 0), then drawn from it: sticks to (0, 4) and on to (4, 4).</summary>
	static void Structure()
	{
		// The node button is clicked and the release at the origin drops the first node there. The
		// node tool is then chosen for drawing.
		Run("click NodeButton OnClick", World(0, 0), "down", "up", "click LevelCreator ToolNodeClicked");
		// The end at 4.1 lands on (0, 4) because aim snaps to quarter units: 4.1 / 0.25 = 16.4,
		// rounded to 16, times 0.25 gives 4.
		Drag(0, 0, 0, 4.1f);
		// Starts on the node made by the previous drag and draws the second stick and the node at
		// (4, 4).
		Drag(0, 4, 4.1f, 4.1f);
	}

	[Fact]
	public void NodesAndSticksAreDrawnFromANodeAndUndone()
	{
		Structure();
		// Ending near (0, 0) snaps onto the existing node, so the triangle closes with a third
		// stick and no fourth node.
		Drag(4, 4, 0.3f, 0.2f);
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4), new Vector3(4, 4) }, Nodes());
		Assert.Equal(3, Editing<Stick>().Length);
		Assert.All(Grid.nodes, n => Assert.Equal(2, n.connectedSticks.Count));
		// The first undo takes back only the closing stick, so node 0 keeps just its stick to (0,
		// 4).
		Run("click LevelCreator UndoClicked");
		Assert.Equal(2, Editing<Stick>().Length);
		Assert.Single(Grid.nodes[0].connectedSticks);
		// The second undo removes the (4, 4) node together with its stick, since one drag made
		// both.
		Run("click LevelCreator UndoClicked");
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4) }, Nodes());
		// undone and done again, as a redo does: the new node and both sticks come back
		GameManagerGrid g = Grid;
		// g.nodes[2] is read in the same declaration, right after CreateAndConnectNodes, so that
		// call has already put the new node in the list.
		Cmd build = g.CreateAndConnectNodes(g.nodes[1], new Vector3(4, 4)), connect = g.ConnectNodes(g.nodes[2], g.nodes[0]);
		// Undone newest first and redone oldest first, so the closing stick is never rebuilt
		// before its end node.
		connect.Unexecute();
		build.Unexecute();
		build.Execute();
		connect.Execute();
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4), new Vector3(4, 4) }, Nodes());
		Assert.Equal(3, Editing<Stick>().Length);
	}

	[Fact]
	public void WallsAreDrawnOnTheGridAndUndone()
	{
		Run("click LevelCreator ToolWallClicked");
		// Walls snap to whole units, not quarters: x -8.2 and 8.1 become -8 and 8, and y -1.3
		// becomes -1.
		Drag(-8.2f, -1, 8.1f, -1.3f);
		Run(World(3, 3), "down", "up");
		WallBlock wall = Editing<WallBlock>().Single();
		Assert.Equal(new Vector3(-8, -1), wall.fromPos);
		Assert.Equal(new Vector3(8, -1), wall.toPos);
		Assert.Equal("Add Wall", Grid.GetComponent<CommandHistory>().UndoDescription);
		Run("click LevelCreator UndoClicked");
		Assert.Empty(Editing<WallBlock>());
		// done again, as a redo does
		new CmdAddWall(Grid, wall).Execute();
		Assert.Same(wall, Editing<WallBlock>().Single());
	}

	[Fact]
	public void ACannonIsDraggedInCountedMovedDeletedAndUndone()
	{
		Run("click CannonButton OnClick", World(0, 0), "down", World(5, 3), "frames 1", "up");
		CannonObject cannon = Editing<CannonObject>().Single();
		Near(new Vector3(5, 3), cannon.transform.position);
		// Plus, plus, minus ending at 2 means a new cannon starts with 1 bullet.
		Run("click CannonCount PlusClicked", "click CannonCount PlusClicked", "click CannonCount MinusClicked");
		Assert.Equal(2, cannon.bullets);
		Run("click CannonUI MovePress", World(-6, 8), "down", "up");
		Near(new Vector3(-6, 8), cannon.transform.position);
		Run("click CannonUI DeleteClick");
		Assert.Empty(Editing<CannonObject>());
		// The first undo restores the deleted cannon and the second removes it altogether. So
		// neither the bullet clicks nor the move left an undo step of its own.
		Run("click LevelCreator UndoClicked");
		Assert.Same(cannon, Editing<CannonObject>().Single());
		Run("click LevelCreator UndoClicked");
		Assert.Empty(Editing<CannonObject>());
	}

	[Fact]
	public void SelectedObjectsAreDeletedAndRestoredByUndo()
	{
		Structure();
		Run("click LevelCreator ToolWallClicked");
		Drag(-8, -1, 8, -1);
		Run("click LevelCreator ToolSelectClicked");
		// Tapping (2, 4), the middle of the top stick, selects that stick. Deleting it also
		// removes the (4, 4) node it leaves without sticks.
		Run(World(2, 4), "down", "up", "click StateEditObject(Clone) Delete");
		Assert.Single(Editing<Stick>());
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4) }, Nodes());
		// After the undo, deleting the (0, 4) node takes both its sticks, and the two end nodes
		// left bare go too, so no node remains.
		Run("click LevelCreator UndoClicked", World(0, 4), "down", "up", "click StateEditObject(Clone) Delete");
		Assert.Empty(Editing<Stick>());
		Assert.Empty(Nodes());
		Run("click LevelCreator UndoClicked", World(0, -1), "down", "up", "click StateEditObject(Clone) Delete");
		Assert.Empty(Editing<WallBlock>());
		// The last undo restores the wall; the earlier undos had already brought back both sticks
		// and all three nodes.
		Run("click LevelCreator UndoClicked");
		Assert.Single(Editing<WallBlock>());
		Assert.Equal(2, Editing<Stick>().Length);
		Assert.Equal(3, Nodes().Length);

		GameManagerGrid g = Grid;
		// A node built at (8, 0) is given to CmdAddNode. Undoing the add takes it out of the list,
		// deactivates it and puts it under the grid's trash object.
		Node lone = g.BuildNode(new Vector3(8, 0, 0));
		Cmd add = new CmdAddNode(g, lone);
		add.Execute();
		Assert.Contains(lone, g.nodes);
		add.Unexecute();
		Assert.DoesNotContain(lone, g.nodes);
		Assert.False(lone.gameObject.activeSelf);
		Assert.Same(g.trash.transform, lone.transform.parent);
		// the middle node goes with both sticks, and the end nodes left bare with it; undo lists each once
		Cmd delete = new CmdDeleteNode(g, g.nodes[1], "");
		delete.Execute();
		Assert.Empty(Nodes());
		delete.Unexecute();
		Assert.Equal(3, g.nodes.Count);
		Assert.Equal(2, Editing<Stick>().Length);
		// Executing the same command again after its undo removes the sticks once more.
		delete.Execute();
		Assert.Empty(Editing<Stick>());
	}

	[Fact]
	public void TheCameraPansWithTheFinger()
	{
		Run("click LevelCreator ToolCameraClicked", World(0, 0), "down", "frames 1", World(-10, -2), "frames 1", "up", "frames 1");
		// The camera moves opposite to the finger. A drag of (-10, -2) takes it from (0, 5, -60),
		// the position a written level records, to (10, 7, -60).
		Near(new Vector3(10, 7, -60), Camera.main.transform.position);
		Assert.Null(Grid.activeState);
		// another tool picked while a press pans: the pan state is ended once
		int logged;
		// The count taken under the lock limits the check below to lines logged after this point.
		lock (Debug.lines) logged = Debug.lines.Count;
		Run(World(0, 0), "down", "click LevelCreator ToolSelectClicked");
		lock (Debug.lines) Assert.Single(Debug.lines.Skip(logged), l => l.EndsWith("=== ENDSTATE"));
	}

	[Fact]
	public void BallAndRagdollGoalsAreAdded()
	{
		// Each goal gets a code naming its kind and ending in _1, in the order the buttons were
		// clicked.
		Run("click LevelCreator AddBasketball", "click LevelCreator AddRagDoll", "frames 1");
		Assert.Equal(new[] { "TaskObjectGoal_Basketball_1", "TaskObjectGoal_RagDoll_1" }, Grid.GetComponent<LevelCreator>().taskManager.tasks.Select(t => t.CodeString));
	}

	[Fact]
	public void PlayWritesTheLevelPlaysItAndTheEditorReadsItBack()
	{
		Structure();
		Run("click LevelCreator ToolWallClicked");
		Drag(-8, -1, 8, -1);
		Run("click CannonButton OnClick", World(-6, 2), "down", "up", "click LevelCreator AddRagDoll", "frames 1");
		// written where the decimal separator is a comma
		InCulture("de-DE", () => Run("click LevelCreator PlayLevel"));
		Run("frames 30");
		GameManager gm = GameManager.Instance;
		// The play scene reads back the structure: three nodes at the drawn positions and its two
		// sticks.
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4), new Vector3(4, 4) }, gm.nodes.Select(n => n.transform.position));
		Assert.Equal(2, gm.originalStickCount);
		Assert.Single(gm.levelRead.walls);
		Assert.NotNull(gm.ragdoll);
		// The data stored under levelEditorLoadLevel is the path of the level file just written.
		XElement root = XDocument.Load(GameEvents.GetData("levelEditorLoadLevel").ToString()).Root;
		Assert.Equal("Green", root.Element("environment").Value);
		Assert.Equal("0,5,-60", root.Element("mainCamera").Element("position").Value);
		Assert.Equal("TaskObjectGoal_RagDoll_1", root.Element("tasks").Element("task").Element("code").Value);
		XElement cannon = root.Element("objects").Elements().Single(o => o.Element("type").Value == "cannon");
		// x and y are parsed with the invariant culture, so a comma written as the decimal
		// separator would misread them.
		Near(new Vector3(-6, 2), new Vector3(float.Parse(cannon.Element("x").Value, CultureInfo.InvariantCulture), float.Parse(cannon.Element("y").Value, CultureInfo.InvariantCulture)));
		Run("load LevelCreator", "frames 10");
		Assert.Equal(new[] { Vector3.zero, new Vector3(0, 4), new Vector3(4, 4) }, Nodes());
		Assert.Equal(2, Editing<Stick>().Length);
		Assert.Single(Editing<WallBlock>());
		Assert.Single(Editing<TaskObjectGoal>());
		Assert.Equal(root.Element("name").Value, Grid.GetComponent<LevelCreator>().lname);
	}

	[Fact]
	public void ToolUseInPlayIsWrittenAsHintsOfTheActiveGoal()
	{
		Structure();
		Run("click LevelCreator AddRagDoll", "frames 1", "click LevelCreator PlayLevel", "frames 30");
		GameManager gm = GameManager.Instance;
		// The tool button is placed by the UI camera, so its world position is turned into screen
		// coordinates for the pointer.
		Vector3 p = gm.UICamera.WorldToScreenPoint(gm.toolButtons[0].transform.position);
		Run(Mouse(p.x, p.y), "down", World(0, 2), "frames 3", "up");
		Assert.Equal(ToolName.Tnt, HintRecord.Instance.recordedHint.Single().toolname);
		// Going back to the editor and playing again writes the level anew, now with the recorded
		// hint under the active goal's task.
		Run("load LevelCreator", "frames 10", "click LevelCreator PlayLevel", "frames 2");
		XElement hint = XDocument.Load(GameEvents.GetData("levelEditorLoadLevel").ToString()).Descendants("task").Single().Element("hints").Element("hint");
		Assert.Equal("Tnt", hint.Element("toolname").Value);
		Assert.Equal("0", hint.Element("time").Value);
	}

	[Fact]
	public void TheTaskSetMenuPicksTheActiveGoal()
	{
		Run("click LevelCreator AddBasketball", "click LevelCreator AddRagDoll", "frames 1");
		// The rag doll goal, added last, gets a fractional time limit, so the value read back
		// depends on the decimal separator.
		Grid.GetComponent<LevelCreator>().taskManager.tasks[1].timeLimit = 1.5f;
		// Written where the decimal separator is a comma, the time limit reads back the same.
		InCulture("fi-FI", () => Run("click LevelCreator PlayLevel", "frames 30", "load LevelCreator", "frames 10", "click LevelCreator LevelSelector", "frames 1"));
		TaskManager tm = Grid.GetComponent<LevelCreator>().taskManager;
		Assert.Equal(new[] { false, true }, tm.tasks.Select(t => t.isActive));
		Assert.Equal(1.5f, tm.tasks[1].timeLimit);
		// Clicking this task set, reloading and reopening the selector makes the basketball goal
		// active instead. The change shows both in the task list and in the check sprites.
		Run("click TaskSet(Clone)#1 OnClick", "frames 10", "click LevelCreator LevelSelector", "frames 1");
		tm = Grid.GetComponent<LevelCreator>().taskManager;
		Assert.Equal(new[] { true, false }, tm.tasks.Select(t => t.isActive));
		Assert.Equal(new[] { true, false }, UnityEngine.Object.FindObjectsOfType<TaskSet>().Select(s => s.checkedSprite.enabled));
	}

	[Fact]
	public void AimSnapsToTheQuarterGridAndOntoNearNodes()
	{
		Structure();
		GameManagerGrid g = Grid;
		AimCylinder aim = g.aimCylinder;
		g.SelectNode(g.nodes[0]);
		// (2.6, -0.6, 3) loses its z and snaps to quarters: 2.6 / 0.25 = 10.4 rounds to 10, giving
		// 2.5, and -0.6 gives -0.5. No node catches it.
		g.Aim(new Vector3(2.6f, -0.6f, 3));
		Assert.Equal(new Vector3(2.5f, -0.5f, 0), aim.targetPosition.position);
		Assert.Null(aim.targetNode);
		// (4.7, 3.3) lies about 0.99 from the node at (4, 4), which catches the aim. A stick from
		// node 0 to it would be new, so the target is valid.
		g.Aim(new Vector3(4.7f, 3.3f));
		Assert.Same(g.nodes[2], aim.targetNode);
		Assert.True(aim.validTarget);
		Assert.Equal(new Vector3(4, 4), aim.targetPosition.position);
		// Node 1 catches this aim, but node 0 already has a stick to it, so the target is not
		// valid.
		g.Aim(new Vector3(0.6f, 3.5f));
		Assert.Same(g.nodes[1], aim.targetNode);
		Assert.False(aim.validTarget);
		g.Aim(new Vector3(0.4f, 0.3f));
		Assert.Same(g.nodes[0], aim.targetNode);
		Assert.False(aim.validTarget);
	}

	[Fact]
	public void NodesAreWrittenWithTheIdsTheirSticksReferTo()
	{
		Structure();
		// Deleting the top stick also drops the (4, 4) node, leaving nodes 0 and 1.
		Run("click LevelCreator ToolSelectClicked", World(2, 4), "down", "up", "click StateEditObject(Clone) Delete");
		Grid.GetComponent<LevelCreator>().WriteLevel("w.xml");
		XElement[] objs = XDocument.Load("w.xml").Root.Element("objects").Elements().ToArray();
		XElement[] nodes = objs.Where(o => o.Element("type").Value == "node").ToArray();
		// The remaining nodes are written with ids 0 and 1, and the stick's fromId and toId use
		// those same ids.
		Assert.Equal(new[] { "0 0 0", "1 0 4" }, nodes.Select(n => n.Element("id").Value + " " + n.Element("x").Value + " " + n.Element("y").Value));
		XElement stick = objs.Single(o => o.Element("type").Value == "stick");
		Assert.Equal("0 1", stick.Element("fromId").Value + " " + stick.Element("toId").Value);
	}

	[Fact]
	public void EmptyUndoAndASelfJoinedStickAreHarmless()
	{
		Run("click LevelCreator UndoClicked");
		Assert.Equal("N/A", Grid.GetComponent<CommandHistory>().UndoDescription);
		Structure();
		Stick s = Editing<Stick>()[0];
		// A stick whose two ends are the same node makes WriteLevel throw instead of writing.
		s.node2 = s.node1;
		Exception e = Assert.Throws<Exception>(() => Grid.GetComponent<LevelCreator>().WriteLevel("w.xml"));
		Assert.StartsWith("Stick not connected correctly", e.Message);
	}
}
