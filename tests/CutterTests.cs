using static Player;

/// <summary>The chainsaw and the laser cutter as the player uses them, and the cutting rules.</summary>
[Collection("Engine")]
public class CutterTests
{
	/// <summary>Hears the uses counted and the sticks cut.</summary>
	class Heard : MonoBehaviour
	{
		public List<ToolInfo> used = new List<ToolInfo>();
		public List<Hashtable> cuts = new List<Hashtable>();
		void OnToolsUsed(NotificationCenter.Notification n) { used.Add((ToolInfo)n.data["ToolInfo"]); }
		void OnCutterCutStick(NotificationCenter.Notification n) { cuts.Add(n.data); }
	}

	/// <summary>A cutter whose cut is run by the test.</summary>
	class TestCutter : Cutter
	{
		protected override void Update() { }
		public void Cut(Vector3 from, Vector3 to) { CutSticks(from, to); }
	}

	static Heard heard;

	/// <summary>level_03 (a frame of four beams, the two cutters as its tools), both tools unlocked.</summary>
	static GameManager Play()
	{
		GameManager gm = Level("level_03", NewFolder("cutter-tests"), true);
		heard = new GameObject("heard").AddComponent<Heard>();
		NotificationCenter.DefaultCenter.AddObserver(heard, "OnToolsUsed");
		NotificationCenter.DefaultCenter.AddObserver(heard, "OnCutterCutStick");
		return gm;
	}

	/// <summary>A tap on the tool's button, then a press at (x, y).</summary>
	static void Select(GameManager gm, ToolName tn, float x, float y) { Run(OverButton(gm, tn), "down", "up", World(x, y), "down"); }

	/// <summary>A tap on the laser's button, a tap at its start (x1, y1), then a press at (x2, y2).</summary>
	static void Laser(GameManager gm, float x1, float y1, float x2, float y2) { Run(OverButton(gm, ToolName.LaserCutter), "down", "up", World(x1, y1), "down", "up", World(x2, y2), "down"); }

	static T Tool<T>() where T : Cutter { return All<T>().Single(); }

	static int Count(GameManager gm, ToolName tn) { return Player.Tool(gm, tn).count; }

	/// <summary>To a hundredth: the pointer goes through the camera's projection.</summary>
	static Vector3 R(Vector3 v) { return new Vector3(Mathf.Round(v.x * 100) / 100, Mathf.Round(v.y * 100) / 100, 0); }

	static bool[] Cut(GameManager gm) { return gm.sticks.Select(s => s.isInvalid && !s.gameObject.activeSelf).ToArray(); }

	[Fact]
	public void ChainsawSplitsTheBeamsOnItsPathUntilItsReachIsUsed()
	{
		GameManager gm = Play();
		Select(gm, ToolName.CutterTool, -5, 3);
		Run(World(0.5f, 3), "frames 2");
		Cutter saw = Tool<Cutter>();
		Assert.Equal(5.5f, saw.dist, 2);
		Assert.Equal(0.45f, saw.GetComponentInChildren<CutterProgress>().green.transform.localScale.x, 2);
		Assert.Equal(new[] { true, false, false, false }, Cut(gm));
		Assert.Equal(20, Count(gm, ToolName.CutterTool));
		// Its reach of 10 ends at (5, 3), short of the beam at x 6, while the button is still held.
		Run(World(10, 3), "frames 2");
		Assert.False(saw.gameObject.activeSelf);
		Assert.Equal(10, saw.dist);
		Assert.Equal(new[] { true, false, false, true }, Cut(gm));
		Assert.Equal(4, Engine.SceneObjects.Count(g => g.name == "HALF"));
		Assert.Equal(19, Count(gm, ToolName.CutterTool));
		Assert.Equal(new[] { ToolName.CutterTool }, heard.used.Select(t => t.toolname));
		Assert.Equal(50, gm.score);
	}

	[Fact]
	public void LaserCutsEveryBeamOnTheLineFromItsTapToTheRelease()
	{
		GameManager gm = Play();
		Laser(gm, -1, 1, 3, 3);
		Run(World(7, 5), "frames 3");
		Assert.Equal(new Vector3(-1, 1, 0), R(Tool<LaserCutter>().firstPos));
		Assert.Empty(heard.cuts);
		Run("up", "frames 2");
		// The line y = 1 + (x + 1) / 2 crosses both posts and the diagonal, not the top beam.
		Assert.Equal(new[] { true, true, false, true }, Cut(gm));
		Assert.Equal(new[] { new Vector3(0, 1.5f, 0), new Vector3(6, 4.5f, 0), new Vector3(3, 3, 0) }, heard.cuts.Select(c => R((Vector3)c["pos"])));
		Assert.Equal(19, Count(gm, ToolName.LaserCutter));
		Assert.Equal(new[] { ToolName.LaserCutter }, heard.used.Select(t => t.toolname));
	}

	[Fact]
	public void ALetGoOrMissedCutStillUsesTheTool()
	{
		GameManager gm = Play();
		Select(gm, ToolName.CutterTool, -5, 8);
		Run(World(-5, 10), "frames 2");
		Cutter saw = Tool<Cutter>();
		Run("up", "frames 2");
		Assert.False(saw.gameObject.activeSelf);
		Assert.Equal(2, saw.dist, 2);
		Laser(gm, 8, 8, 8, 8);
		Run("up", "frames 2");
		Assert.Equal(new[] { 19, 19 }, new[] { Count(gm, ToolName.CutterTool), Count(gm, ToolName.LaserCutter) });
		Assert.Equal(2, heard.used.Count);
		Assert.Empty(heard.cuts);
		Assert.Equal(0, gm.score);
	}

	static Stick Beam(GameManager gm, Transform parent, float x1, float y1, float x2, float y2)
	{
		Stick s = Player.Beam(x1, y1, x2, y2);
		s.transform.parent = parent;
		gm.sticks.Add(s);
		return s;
	}

	[Fact]
	public void EachStandingBeamTheSegmentReachesIsSplitIntoHalvesFromEachNodeToTheCut()
	{
		Engine.Reset();
		GameManager gm = new GameObject("gm").AddComponent<GameManager>();
		Transform level = new GameObject("level").transform;
		Stick crossed = Beam(gm, level, 0, 0, 0, 8), touched = Beam(gm, level, 2, 4, 6, 4), beyond = Beam(gm, level, 8, 0, 8, 8), down = Beam(gm, level, 1, 0, 1, 8);
		down.isInvalid = true;
		heard = new GameObject("heard").AddComponent<Heard>();
		NotificationCenter.DefaultCenter.AddObserver(heard, "OnCutterCutStick");
		TestCutter cutter = new GameObject("c").AddComponent<TestCutter>();
		cutter.gameManager = gm;
		// From (-2, 2) to (2, 4): the end lies on the second beam, the third is past it.
		cutter.Cut(new Vector3(-2, 2, 0), new Vector3(2, 4, 0));
		Assert.Equal(new[] { crossed, touched }, heard.cuts.Select(c => c["stick"]));
		Assert.All(heard.cuts, c => Assert.Same(cutter, c["cutter"]));
		Assert.True(crossed.isInvalid && !crossed.gameObject.activeSelf && !beyond.isInvalid && down.gameObject.activeSelf);
		GameObject s1 = (GameObject)heard.cuts[0]["s1"], s2 = (GameObject)heard.cuts[0]["s2"];
		// node1 (0, 0) to the cut (0, 3), and the cut to node2 (0, 8): middles, lengths as Y scale of a 6 long stick, upright.
		Assert.Equal(new[] { new Vector3(0, 1.5f, 0), new Vector3(0, 5.5f, 0) }, new[] { s1, s2 }.Select(h => h.transform.position));
		Assert.Equal(new[] { 0.5f, 5 / 6f }, new[] { s1, s2 }.Select(h => h.transform.localScale.y));
		Assert.All(new[] { s1, s2 }, h => Assert.True(h.GetComponent<Stick>().isInvalid && h.transform.parent == level && Mathf.Abs(h.transform.eulerAngles.z - 180) < 0.01f));
		// Cut beams and halves are not cut again.
		cutter.Cut(new Vector3(-2, 2, 0), new Vector3(2, 4, 0));
		Assert.Equal(2, heard.cuts.Count);
	}
}
