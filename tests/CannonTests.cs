/*
 * Plays level_04, or a level registered in Resources, through the player's scripted input: each
 * test loads the level with its tools unlocked, plants or drags a tool with pointer presses,
 * forces collisions and runs frames. It then checks what the tools posted, the velocities they
 * set, the tool counts and which sticks broke. Heard records the notifications, Tolerance compares
 * positions and speeds within 0.01, and Broken is the test for a broken stick. The tests drive
 * static engine state (Input, Time, Resources), so the shared "Engine" collection keeps xUnit from
 * running them in parallel.
 */
using static Player;

/// <summary>The cannons, the anvil, the ball breaker and the goal objects as the player uses them on level_04, and the rules they rest on.</summary>
[Collection("Engine")]
public class CannonTests
{
	/// <summary>Hears what the tools post: the name and data of each notification.</summary>
	class Heard : MonoBehaviour
	{
		/// <summary>
		/// Each Got adds to both lists, so names[i] and data[i] always belong to the same
		/// notification.
		/// </summary>
		public List<string> names = new List<string>();
		public List<Hashtable> data = new List<Hashtable>();
		void Got(NotificationCenter.Notification n) { names.Add(n.name); data.Add(n.data); }
		/// <summary>
		/// Each handler here is named after one notification that Listen may be asked to observe,
		/// and each one only records it.
		/// </summary>
		void OnCannonShot(NotificationCenter.Notification n) { Got(n); }
		void OnBulletTriggered(NotificationCenter.Notification n) { Got(n); }
		void OnAnvilDropped(NotificationCenter.Notification n) { Got(n); }
		void OnBallBreakerInTheAir(NotificationCenter.Notification n) { Got(n); }
		void OnBallBreakerHitStick(NotificationCenter.Notification n) { Got(n); }
		void OnRagdollBullsey(NotificationCenter.Notification n) { Got(n); }
		void OnBasketballCollision(NotificationCenter.Notification n) { Got(n); }

		public static Heard Listen(params string[] names)
		{
			// A new GameObject is made on every call, so a test hears only what is posted after it
			// starts listening.
			Heard h = new GameObject("heard").AddComponent<Heard>();
			foreach (string n in names) NotificationCenter.DefaultCenter.AddObserver(h, n);
			return h;
		}
	}

	/// <summary>Vectors equal within 0.01.</summary>
	class Tolerance : IEqualityComparer<Vector3>
	{
		public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }
		/// <summary>
		/// Every vector gets the same hash, so lookups that hash first still fall through to
		/// Equals. Near-equal vectors would otherwise land in different buckets, because a distance
		/// test cannot be turned into a hash.
		/// </summary>
		public int GetHashCode(Vector3 v) { return 0; }
	}

	/// <summary>The level, its tools unlocked.</summary>
	static GameManager Play(string level = "level_04") { return Level(level, NewFolder("cannon-tests"), true); }

	/// <summary>Press the cannon's middle, pull to (x, y), and let go unless held.</summary>
	static void Aim(Cannon c, float x, float y, bool release = true)
	{
		// The press lands on the cannon's own position, which is what starts an aim rather than a
		// drag. One frame runs before the pull and three after it, so the aim is updated before
		// the check.
		Run(World(c.transform.position.x, c.transform.position.y), "down", "frames 1", World(x, y), "frames 3");
		// With release false the pointer stays down, so a test can read the aim's power, force and
		// dots before the shot.
		if (release) Run("up");
	}

	/// <summary>
	/// Runs one frame after the collision so the hit is handled before any assert.
	/// </summary>
	static void Hit(Component a, Component b) { Engine.Collide(a.gameObject, b.gameObject, Vector3.down * 20); Engine.Frame(); }

	/// <summary>
	/// A stick counts as broken only when it is marked invalid and has no hinge joints left.
	/// </summary>
	static bool Broken(Stick s) { return s.isInvalid && s.GetComponents<HingeJoint>().Length == 0; }

	[Fact]
	public void CannonIsPlacedAimedByPullingBackAndItsShellGoesOffWhereItLands()
	{
		GameManager gm = Play();
		Heard heard = Heard.Listen("OnCannonShot");
		// The cannon sits 4 above the pointer.
		Plant(gm, ToolName.CannonTnt, -8, 0);
		Cannon cannon = gm.selectedCannon.GetComponent<Cannon>();
		Assert.Equal(new Vector3(-8, 4, 0), cannon.transform.position, new Tolerance());
		// Pulled 2 left and 2 down: a pull of 2.83 of 5 aims up and right at power 57.
		Aim(cannon, -10, 2);
		BulletTriggered shell = All<BulletTriggered>().Single();
		Hashtable shot = heard.data.Single();
		Assert.Same(cannon, shot["cannon"]);
		Assert.Same(shell, shot["bullet"]);
		Assert.Equal(57, shot["power"]);
		Assert.Equal(shell.rigidbody.velocity, (Vector3)shot["force"]);
		// The power is rounded to 57, and 57% of the full-power speed of 20 is 11.4. A pull at 45
		// degrees splits that equally between the axes: 11.4 / 1.414 = 8.06 on each.
		Assert.Equal(new Vector3(8.06f, 8.06f, 0), shell.rigidbody.velocity, new Tolerance());
		// Each shot takes one use, leaving 19 of the 20.
		Assert.Equal(19, Tool(gm, ToolName.CannonTnt).count);
		// The aim's power goes back to 0 once the shell has left.
		Assert.Equal(0, cannon.cannonAim.power);

		// It lands at (-3, 1): the two sticks from node 0 are in its reach of 5.
		Run("move ShellTnt(Clone) -3 1 0");
		Hit(shell, gm.levelRead.walls[0]);
		// The shell's blast happens on its first hit, and the shell is then deactivated.
		Assert.False(shell.gameObject.activeSelf);
		Assert.Equal(new[] { gm.sticks[0], gm.sticks[3] }, gm.sticks.Where(Broken));

		// A second cannon takes the place of the first.
		Plant(gm, ToolName.CannonCluster, 5, 12);
		// One frame passes so the replacement has taken effect before the active cannons are
		// counted.
		Run("frames 1");
		Assert.Equal(ToolName.CannonCluster, All<Cannon>().Single(c => c.gameObject.activeInHierarchy).toolname);
	}

	[Fact]
	public void AimPowerStopsAtFullPullTheDotsLieOnTheShellsPathAndNoUsesLeftFiresNothing()
	{
		GameManager gm = Play();
		Plant(gm, ToolName.CannonTnt, -8, 0);
		Cannon cannon = gm.selectedCannon.GetComponent<Cannon>();
		// The pull is measured from the aim's own position, so the later pulls are set relative to
		// start.
		Vector3 start = cannon.cannonAim.transform.position;
		// A pull of 8 straight down is past the 5 of full power: straight up at 20.
		Aim(cannon, start.x, start.y - 8, false);
		CannonAim aim = cannon.cannonAim;
		Assert.Equal(100, aim.power);
		Assert.Equal(new Vector3(0, 20, 0), aim.force, new Tolerance());
		for (int i = 0; i < aim.dots.Count; i++)
		{
			// Dot i stands for the time (i + 1) * 0.1, so dot 0 is at t = 0.1, where it has risen
			// 20 * 0.1 = 2 plus half of gravity times 0.01.
			float t = (i + 1) * 0.1f;
			Assert.True(aim.dots[i].activeSelf);
			Assert.Equal(start + aim.force * t + Physics.gravity * t * t / 2, aim.dots[i].transform.position, new Tolerance());
		}
		// The shell leaves with the force as its speed, whatever its mass.
		BulletTriggered template = cannon.bullet.GetComponent<BulletTriggered>();
		// The template's mass is changed, yet the speed below is still 20, so the velocity is set
		// directly and not derived from a force over the mass.
		template.rigidbody.mass = 7;
		Run("up");
		Assert.Equal(aim.dots.Count, aim.dots.Count(d => !d.activeSelf));
		Assert.Equal(new Vector3(0, 20, 0), All<BulletTriggered>().Single().rigidbody.velocity, new Tolerance());

		// With no uses left, a full aim and release adds no shell, and only the one from before
		// remains.
		Tool(gm, ToolName.CannonTnt).count = 0;
		Aim(cannon, start.x - 2, start.y);
		Assert.Single(All<BulletTriggered>());
	}

	[Fact]
	public void TriggeredShellWaitsForItsButtonAndGoesOffOnce()
	{
		GameManager gm = Play();
		Heard heard = Heard.Listen("OnBulletTriggered");
		Plant(gm, ToolName.CannonTntTriggered, -8, 0);
		Aim(gm.selectedCannon.GetComponent<Cannon>(), -10, 2);
		BulletTriggered shell = All<BulletTriggered>().Single();
		// Only the active trigger of the triggered-shell tool is taken, so inactive copies of this
		// component are skipped.
		ButtonTriggerCannon trigger = All<ButtonTriggerCannon>().Single(t => t.gameObject.activeInHierarchy && t.toolname == ToolName.CannonTntTriggered);
		Assert.True(trigger.btn.activeSelf);
		Run("move ShellTnt(Clone) -3 1 0");
		Hit(shell, gm.levelRead.walls[0]);
		// Hitting the wall alone does not set this shell off: it waits for the button.
		Assert.True(shell.gameObject.activeSelf);
		Assert.DoesNotContain(gm.sticks, Broken);

		trigger.Detonate();
		Run("frames 1");
		Assert.False(shell.gameObject.activeSelf);
		Assert.Equal(2, gm.sticks.Count(Broken));
		Assert.False(trigger.btn.activeSelf);
		// A second Detonate posts nothing new, so the shell goes off only once.
		trigger.Detonate();
		Assert.Single(heard.names);
	}

	[Fact]
	public void ClusterShellSplitsIntoSmallBlastsAndCutterShellCutsAlongItsLine()
	{
		GameManager gm = Play();
		Plant(gm, ToolName.CannonCluster, -8, 0);
		Aim(gm.selectedCannon.GetComponent<Cannon>(), -10, 2);
		BulletCluster shell = All<BulletCluster>().Single();
		Run("move ShellCluster(Clone) 3 12 0");
		Hit(shell, gm.levelRead.walls[0]);
		Assert.False(shell.gameObject.activeSelf);
		BulletTriggered[] pieces = All<BulletTriggered>().Where(p => p.gameObject.activeSelf).ToArray();
		Assert.All(pieces, p => Assert.NotNull(p.GetComponent<Cluster>()));
		// The three pieces leave at 8 to the left, 8 up and 8 to the right.
		Assert.Equal(new[] { new Vector3(-8, 0, 0), new Vector3(0, 8, 0), new Vector3(8, 0, 0) }, pieces.Select(p => p.rigidbody.velocity), new Tolerance());
		Assert.DoesNotContain(gm.sticks, Broken);
		// A piece goes off at its first hit, with a reach of 2: at (3, 11), the sticks to node 4.
		pieces[0].transform.position = new Vector3(3, 11, 0);
		Hit(pieces[0], gm.levelRead.walls[0]);
		Assert.Equal(new[] { gm.sticks[4], gm.sticks[5] }, gm.sticks.Where(Broken));

		Plant(gm, ToolName.CannonCutter, -8, 0);
		Aim(gm.selectedCannon.GetComponent<Cannon>(), -10, 2);
		BulletFloor cutter = All<BulletFloor>().Single();
		Run("move ShellCutter(Clone) 3 3 0");
		Hit(cutter, gm.levelRead.walls[0]);
		// Ten frames give the cut time to play out before the sticks are checked.
		Run("frames 10");
		// The line y = 3 crosses node 0 - node 2, node 1 - node 3 and node 0 - node 3.
		Assert.Equal(new[] { gm.sticks[0], gm.sticks[1], gm.sticks[3] }, gm.sticks.Where(s => !s.gameObject.activeSelf));
		// Each of the three cut sticks leaves two halves: 3 * 2 = 6.
		Assert.Equal(6, Engine.SceneObjects.Count(g => g.name == "HALF"));
		Assert.False(cutter.gameObject.activeSelf);
	}

	[Fact]
	public void AnvilDroppedBreaksTheSticksItLandsOn()
	{
		GameManager gm = Play();
		Heard heard = Heard.Listen("OnAnvilDropped");
		Plant(gm, ToolName.Anvil, 1.5f, 13);
		// The anvil is taken from the notification itself, which shows that it is posted with the
		// anvil in its data.
		Anvil anvil = (Anvil)heard.data.Single()["anvil"];
		Assert.Equal(new Vector3(1.5f, 13, 0), anvil.transform.position, new Tolerance());
		Assert.Equal(100, anvil.rigidbody.mass);
		Assert.True(anvil.cutter.activeSelf && anvil.collider.enabled);
		Assert.Equal(19, Tool(gm, ToolName.Anvil).count);
		// It falls onto node 2 - node 4, then onto node 2 - node 3; the wall below stays.
		Hit(anvil, gm.sticks[4]);
		Hit(anvil, gm.sticks[2]);
		Hit(anvil, gm.levelRead.walls[0]);
		Assert.Equal(new[] { gm.sticks[2], gm.sticks[4] }, gm.sticks.Where(Broken));
	}

	[Fact]
	public void BallBreakerPlacedAboveSwingsAndBreaksTheSticksItHits()
	{
		GameManager gm = Play();
		Heard heard = Heard.Listen("OnBallBreakerInTheAir", "OnBallBreakerHitStick");
		// Held too low, it stays 6.1 over the ground (y -1).
		Run(OverButton(gm, ToolName.Ballbreaker), "down", World(2, 0), "frames 3");
		// Ground at -1 plus the minimum height of 6.1 gives 5.1, compared to three decimal places.
		Assert.Equal(5.1f, All<Ballbreaker>().Single().transform.parent.position.y, 3);
		Run(World(2, 16), "frames 2", "up", "frames 1");
		Ballbreaker ball = All<Ballbreaker>().Single(b => b.gameObject.activeInHierarchy);
		Assert.False(ball.isDummy);
		// Let go with the pointer at (2, 16), the ball hangs 4 below it at (2, 12). It then swings
		// sideways at 10.
		Assert.Equal(new Vector3(2, 12, 0), ball.transform.position, new Tolerance());
		Assert.Equal(new Vector3(10, 0, 0), ball.rigidbody.velocity);
		Assert.Equal(19, Tool(gm, ToolName.Ballbreaker).count);
		Hit(ball, gm.sticks[5]);
		Assert.Equal(new[] { gm.sticks[5] }, gm.sticks.Where(Broken));
		// In the air while dragged and once placed; then the hit.
		Assert.Equal(new[] { "OnBallBreakerInTheAir", "OnBallBreakerInTheAir", "OnBallBreakerHitStick" }, heard.names);
		Assert.Same(gm.sticks[5], heard.data[2]["stick"]);
	}

	[Fact]
	public void DollInTheGoalCompletesItsGoalAndInTheWaterFailsIt()
	{
		GameManager gm = Play();
		Heard heard = Heard.Listen("OnRagdollBullsey");
		TaskObjectGoal goal = gm.ragdoll.taskObjectGoal;
		// The doll starts at (3, 11). The move below takes it into the goal, and two frames let
		// the goal react.
		Assert.Equal(new Vector3(3, 11, 0), gm.ragdoll.mainBody.transform.position);
		Run("move Armature 10 0 0", "frames 2");
		Assert.Equal(1, goal.completion);
		Assert.True(goal.GetComponentInChildren<TaskCompletedEffect>().root.activeSelf);
		Assert.True(gm.ragdoll.mainBody.isKinematic);
		Assert.Single(heard.names);

		// The level is loaded again, so the failure below starts from an untouched goal.
		gm = Play();
		Run("move Armature -15 -2 0", "frames 2");
		Assert.True(gm.ragdoll.taskObjectGoal.failed);
	}

	[Fact]
	public void BallHitsPostWhatTheyHitAndTheBallCountsOnlyOnItsWayDown()
	{
		// Registered under the name that Play loads, this level holds only the basketball task and
		// no objects.
		Resources.Register("ball_level", new TextAsset("ball_level", "<level><name>b</name><tasks><task><code>TaskObjectGoal_Basketball_1</code>"
			+ "<percentLimit>100</percentLimit><reward>700</reward><objectTaskPrefabName>Basketball</objectTaskPrefabName></task></tasks><objects/></level>"));
		GameManager gm = Play("ball_level");
		Heard heard = Heard.Listen("OnBasketballCollision");
		GameObject ball = gm.basketball.ball;
		Hit(ball.transform, gm.basketball.transform.Find("Hoop/Rim"));
		// The notification names the part the ball hit, here the hoop's Rim.
		Assert.Equal("Rim", heard.data.Single()["collision"]);
		Assert.Same(ball.GetComponent<BasketballBall>(), heard.data.Single()["ball"]);

		ball.rigidbody.velocity = Vector3.up;
		ball.transform.position = gm.basketball.taskObjectGoal.transform.position;
		Run("frames 2");
		// Passing through the goal while moving up does not count.
		Assert.Equal(0, gm.basketball.taskObjectGoal.completion);
		// Out and back in on its way down, it counts.
		ball.transform.position = Vector3.zero;
		ball.rigidbody.velocity = Vector3.down;
		Run("frames 2");
		ball.transform.position = gm.basketball.taskObjectGoal.transform.position;
		Run("frames 2");
		Assert.Equal(1, gm.basketball.taskObjectGoal.completion);
	}

	[Fact]
	public void ToolsLetGoOverTheToolBarAreGivenBackAndACannonIsTakenAway()
	{
		GameManager gm = Play();
		foreach (ToolName tn in new[] { ToolName.Anvil, ToolName.Ballbreaker })
		{
			Run(OverButton(gm, tn), "down", World(3, 14), "frames 3");
			Assert.Equal(19, Tool(gm, tn).count);
			// Let go over its own button, the tool is given back and the count returns to 20.
			Run(OverButton(gm, tn), "frames 1", "up", "frames 1");
			Assert.Equal(20, Tool(gm, tn).count);
		}
		Assert.DoesNotContain(All<Anvil>(), a => a.gameObject.activeInHierarchy);
		Assert.DoesNotContain(All<Ballbreaker>(), b => b.gameObject.activeInHierarchy);

		// A cannon is charged by its shots: dragged by its body back to the bar it is gone, nothing to give back.
		Plant(gm, ToolName.CannonTnt, -8, 0);
		GameObject cannon = gm.selectedCannon;
		// The press lands below the cannon's middle (4), on its body, so it moves the cannon
		// instead of aiming it.
		Run(World(-8, 2.8f), "down", World(-4, 6), "frames 3", "up");
		Assert.Equal(new Vector3(-4, 6, 0), cannon.transform.position, new Tolerance());
		Run(World(-4, 5), "down", OverButton(gm, ToolName.CannonTnt), "frames 3");
		// While the cannon is dragged over the bar, the trash can is shown.
		Assert.True(ToolPanel.Instance.trashCan.activeSelf);
		Run("up", "frames 1");
		Assert.False(cannon.activeSelf);
		Assert.Null(gm.selectedCannon);
		// Planting took no use and no shell was fired, so the count is still 20.
		Assert.Equal(20, Tool(gm, ToolName.CannonTnt).count);
	}
}
