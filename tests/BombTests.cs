/*
 * Loads shipped levels with every tool unlocked and drives the explosives through Player's
 * planting and pointer commands. It then checks which sticks broke, the tool counts, the score and
 * the on-screen parts. The remaining tests build bombs, beams and the detonate button by hand on a
 * reset engine to pin down the cutter geometry and the detonation queue. Heard records each
 * exploding bomb, and CountingBomb replaces the blast with a counter.
 */
using static Player;

/// <summary>The explosives as the player uses them on a shipped level, and the rules they rest on.</summary>
[Collection("Engine")]
public class BombTests
{
	/// <summary>Hears the bombs that go off.</summary>
	class Heard : MonoBehaviour
	{
		public List<Bomb> bombs = new List<Bomb>();
		void OnBombExplode(NotificationCenter.Notification n) { bombs.Add((Bomb)n.data["bomb"]); }
	}

	/// <summary>A bomb that only counts its detonations.</summary>
	class CountingBomb : Bomb
	{
		public int detonations;
		/// <summary>
		/// Replacing Detonate with a counter lets the queue test see how often, and in what order,
		/// each bomb is set off.
		/// </summary>
		public override void Detonate() { detonations++; }
	}

	/// <summary>The level, with every tool it offers unlocked.</summary>
	static GameManager Play(string level) { return Level(level, NewFolder("bomb-tests"), true); }

	/// <summary>
	/// All also returns bombs already deactivated by their blast, which is why the tests can read
	/// an exploded bomb's activeSelf.
	/// </summary>
	static Bomb[] Bombs(ToolName tn) { return All<Bomb>().Where(b => b.toolname == tn).ToArray(); }

	[Fact]
	public void InstantTntGoesOffWhenPlantedAndRaisesTheScore()
	{
		GameManager gm = Play("level_01");
		Heard heard = new GameObject("heard").AddComponent<Heard>();
		NotificationCenter.DefaultCenter.AddObserver(heard, "OnBombExplode");
		Plant(gm, ToolName.Tnt, 3, 6);
		Assert.Equal(ToolName.Tnt, gm.activeTool.toolname);
		// Planting takes one from the tool's count of 20 and makes Tnt the active tool.
		Assert.Equal(19, Tool(gm, ToolName.Tnt).count);
		Run("frames 2");
		Bomb bomb = Bombs(ToolName.Tnt).Single();
		Assert.Equal(new[] { bomb }, heard.bombs);
		Assert.False(bomb.gameObject.activeSelf);
		// Every stick but node 5 - node 6 is in reach of (3, 6).
		Assert.Equal(8, gm.sticks.Count(s => s.isInvalid && s.GetComponents<HingeJoint>().Length == 0));
		Assert.Contains(gm.sticks, s => s.rigidbody.velocity.magnitude > 0);
		Assert.False(gm.sticks[6].isInvalid);
		// The score is the broken share of sticks as a percent: 8 of level_01's 9 sticks give 800
		// / 9, about 88.9.
		Assert.Equal(800f / 9, gm.score, 3);
	}

	[Fact]
	public void TimedTntShrinksItsBarAndGoesOffWhenTimeIsOut()
	{
		GameManager gm = Play("level_02");
		Plant(gm, ToolName.TimedTnt, 4, 6);
		Run("seconds 1.5");
		BombTimed bomb = (BombTimed)Bombs(ToolName.TimedTnt).Single();
		// bomb.time counts down from a 3 second fuse, so after 1.5 seconds about 1.5 remain and
		// the bar's x scale is time / 3, half full.
		Assert.Equal(bomb.time / 3, bomb.progress.green.transform.localScale.x, 3);
		Assert.InRange(bomb.time, 1.4f, 1.6f);
		Assert.Equal(0, gm.score);
		Run("seconds 1.6");
		Assert.False(bomb.gameObject.activeSelf);
		Assert.Equal(100, gm.score);
	}

	[Fact]
	public void RemoteTntsWaitForTheDetonateButtonAndGoOffHalfASecondApart()
	{
		GameManager gm = Play("level_01");
		Plant(gm, ToolName.RemoteTnt, 1, 4);
		Plant(gm, ToolName.RemoteTnt, 11, 4);
		ButtonDetonate detonate = UnityEngine.Object.FindObjectOfType(typeof(ButtonDetonate)) as ButtonDetonate;
		Run("seconds 1");
		Bomb[] bombs = Bombs(ToolName.RemoteTnt);
		Assert.All(bombs, b => Assert.True(b.gameObject.activeSelf));
		Assert.True(detonate.btn.activeSelf);
		Run("click Detonate Detonate");
		// The first bomb goes off at once. The second follows half a second later: still there at
		// 0.4, gone at 0.6.
		Assert.Equal(new[] { false, true }, bombs.Select(b => b.gameObject.activeSelf));
		Run("seconds 0.4");
		Assert.True(bombs[1].gameObject.activeSelf);
		Run("seconds 0.2");
		Assert.False(bombs[1].gameObject.activeSelf);
		Assert.Equal(100, gm.score);
	}

	[Fact]
	public void CutterBombHighlightsTheBeamsOnItsLineAndCutsThemInHalves()
	{
		GameManager gm = Play("level_01");
		Run(OverButton(gm, ToolName.CutterTnt), "down", World(3, 3), "frames 3");
		// The line y = 3 from x -3 to 9 crosses node 0 - node 2, node 1 - node 3, node 0 - node 3 and node 1 - node 6.
		Stick[] crossed = { gm.sticks[0], gm.sticks[1], gm.sticks[3], gm.sticks[8] };
		// Holding the cutter highlights exactly the sticks its line crosses, before anything is
		// cut.
		Assert.Equal(crossed, gm.sticks.Where(s => s.highlight));
		Run("up", "frames 10");
		Assert.Equal(crossed, gm.sticks.Where(s => !s.gameObject.activeSelf && s.isInvalid));
		// Each cut stick is replaced by two halves, so four cuts make eight HALF objects and a
		// score of 400 / 9.
		Assert.Equal(8, Engine.SceneObjects.Count(g => g.name == "HALF"));
		Assert.Equal(400f / 9, gm.score, 3);
	}

	[Fact]
	public void PlantedBombIsDraggedAndDroppedOnTheToolBarIsRefunded()
	{
		GameManager gm = Play("level_01");
		Plant(gm, ToolName.RemoteTnt, 1, 4);
		Bomb bomb = Bombs(ToolName.RemoteTnt).Single();
		// Dragging a planted bomb moves it without using another tool, so the count stays 19.
		Run(World(1, 4), "down", World(10, 5), "frames 3", "up");
		Assert.True(Vector3.Distance(new Vector3(10, 5, 0), bomb.transform.position) < 0.01f);
		Assert.Equal(19, Tool(gm, ToolName.RemoteTnt).count);
		Run(World(10, 5), "down", OverButton(gm, ToolName.Tnt), "frames 3");
		Assert.True(ToolPanel.Instance.trashCan.activeSelf);
		Run("up", "frames 2");
		Assert.False(bomb.gameObject.activeSelf);
		// Dropping the bomb on the bar shows the trash can, deactivates it and refunds the tool;
		// with no remote bomb left, the detonate button hides.
		Assert.Equal(20, Tool(gm, ToolName.RemoteTnt).count);
		Assert.False((UnityEngine.Object.FindObjectOfType(typeof(ButtonDetonate)) as ButtonDetonate).btn.activeSelf);
	}

	[Fact]
	public void NukeLevelsAllInItsReach()
	{
		GameManager gm = Play("level_02");
		Plant(gm, ToolName.Nuke, 4, 5);
		Run("frames 2");
		Assert.All(gm.sticks, s => Assert.True(s.isInvalid));
		Assert.Equal(100, gm.score);
	}

	[Fact]
	public void ReleaseOverTheToolBarCancelsAndEmptyOrLockedToolsAreNotPicked()
	{
		GameManager gm = Play("level_01");
		Run(OverButton(gm, ToolName.Tnt), "down", World(3, 6), "frames 3");
		Assert.Equal(19, Tool(gm, ToolName.Tnt).count);
		Run(OverButton(gm, ToolName.Tnt), "frames 1", "up", "frames 3");
		// A new Tnt is taken from the count while it is dragged out. Releasing it over the bar
		// refunds it and removes the bomb without a blast, so the score stays 0.
		Assert.Equal(20, Tool(gm, ToolName.Tnt).count);
		Assert.False(Bombs(ToolName.Tnt).Single().gameObject.activeSelf);
		Assert.Equal(0, gm.score);

		Tool(gm, ToolName.CutterTnt).count = 0;
		Tool(gm, ToolName.RemoteTnt).toolStatus.isLocked = true;
		Plant(gm, ToolName.CutterTnt, 3, 3);
		Plant(gm, ToolName.RemoteTnt, 3, 3);
		// A tool with count 0 and a locked tool are both refused: the active tool stays Tnt and no
		// such bomb is made.
		Assert.Equal(ToolName.Tnt, gm.activeTool.toolname);
		Assert.Empty(Bombs(ToolName.CutterTnt).Concat(Bombs(ToolName.RemoteTnt)));
	}

	[Fact]
	public void SegmentsMeetOnlyWithinTheirEnds()
	{
		float x = 0, y = 0;
		// A crossing counts only when it lies on both segments. The diagonals meet at (2, 2) and a
		// shared end at (0, 6) counts. Parallel lines never meet. The line x = 3 would meet y = x
		// at (3, 3), past the first segment's end at (1, 1).
		Assert.True(Cutter.LinesIntersect(0, 0, 4, 4, 0, 4, 4, 0, ref x, ref y));
		Assert.Equal(new Vector2(2, 2), new Vector2(x, y));
		Assert.True(Cutter.LinesIntersect(0, 0, 0, 6, 0, 6, 5, 6, ref x, ref y));
		Assert.Equal(new Vector2(0, 6), new Vector2(x, y));
		Assert.False(Cutter.LinesIntersect(0, 0, 4, 0, 0, 1, 4, 1, ref x, ref y));
		Assert.False(Cutter.LinesIntersect(0, 0, 1, 1, 3, 0, 3, 5, ref x, ref y));

		Rect r = new Rect(0, 0, 4, 2);
		// A segment that starts inside the rect counts, as does one passing through at y 1; one
		// running above at y 3 does not.
		Assert.True(Cutter.LineIntersectsRect(new Vector2(1, 1), new Vector2(9, 9), r));
		Assert.True(Cutter.LineIntersectsRect(new Vector2(-1, 1), new Vector2(5, 1), r));
		Assert.False(Cutter.LineIntersectsRect(new Vector2(-1, 3), new Vector2(5, 3), r));
	}

	[Fact]
	public void CutIsAtTheCrossingOrAtTheSecondNodeOfABeamInTheBand()
	{
		Engine.Reset();
		Stick crossing = Beam(2, 0, 2, 10), inBand = Beam(8, 6, 8, 11), above = Beam(0, 9, 9, 9);
		above.highlight = true;
		BombRemote bomb = new GameObject("b").AddComponent<BombRemote>();
		bomb.reach = 6;
		bomb.transform.position = new Vector3(4, 5, 0);
		List<CutStickInfo> cuts = new List<CutStickInfo>();
		// The bomb sits at (4, 5) with reach 6. The vertical beam at x 2 is cut where it crosses y
		// 5, at (2, 5). The beam at x 8 from y 6 to 11 misses that line but lies in the band, so
		// it is cut at its second node. The beam at y 9 is left out and loses its highlight.
		bomb.GetSticksToCut(cuts);
		Assert.Equal(new[] { crossing, inBand }, cuts.Select(c => c.stick));
		Assert.Equal(new[] { new Vector3(2, 5, 0), new Vector3(8, 11, 0) }, cuts.Select(c => c.cutPosition));
		Assert.False(above.highlight);
	}

	[Fact]
	public void CutterBombThrowsABallOnItsLineOncePerDetonation()
	{
		GameManager gm = Play("level_01");
		GameObject ball = new GameObject("ball");
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<Rigidbody>().isKinematic = true;
		ball.AddComponent<BasketballBall>().target = new GameObject("hoop").transform;
		// The kinematic ball sits on the cut line, four units right of the bomb; the 15 frames let
		// all five cuts finish.
		ball.transform.position = new Vector3(10, 3, 0);
		// The cut runs over several frames: the line y = 3 from x 0 to 12 crosses five beams, the
		// farthest 6 from the bomb.
		Plant(gm, ToolName.CutterTnt, 6, 3);
		Run("frames 15");
		Assert.Equal(5, gm.sticks.Count(s => !s.gameObject.activeSelf));
		Rigidbody body = ball.rigidbody;
		Assert.False(body.isKinematic);
		// Thrown away from the bomb, once, with the predictor's velocity.
		Assert.True(body.velocity.x > 0);
		Assert.Equal(((BombRemote)Bombs(ToolName.CutterTnt).Single()).predictor.startingVelocity, body.velocity);
	}

	[Fact]
	public void DetonateQueuesThePlantedBombsAndSkipsInactiveOnes()
	{
		Engine.Reset();
		ButtonDetonate d = new GameObject("d").AddComponent<ButtonDetonate>();
		d.btn = new GameObject("btn");
		d.border = new GameObject("border");
		d.toolname = ToolName.RemoteTnt;
		// One frame for the button's start-up, before bombs are posted to it as planted.
		Engine.Frame();
		CountingBomb[] bombs = Enumerable.Range(0, 3).Select(i => new GameObject("bomb").AddComponent<CountingBomb>()).ToArray();
		foreach (CountingBomb b in bombs)
		{
			b.toolname = ToolName.RemoteTnt;
			NotificationCenter.DefaultCenter.PostNotification(d, "OnBombPlanted", iTween.Hash("bomb", b));
		}
		bombs[1].gameObject.SetActive(false);
		d.Detonate();
		Engine.Frame();
		// The first bomb goes off within a frame of the press. The middle bomb, deactivated
		// beforehand, is skipped for the whole chain.
		Assert.Equal(new[] { 1, 0, 0 }, bombs.Select(b => b.detonations));
		// A second press while the chain runs adds nothing.
		d.Detonate();
		Frames(50);
		Assert.Equal(new[] { 1, 0, 1 }, bombs.Select(b => b.detonations));
		Assert.Empty(d.bombsToDetonate);
	}
}
