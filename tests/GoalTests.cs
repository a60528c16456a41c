/*
 * Runs whole levels through Player.Level and Frames to check how goals are judged, paid for, shown
 * in the task panel and saved to PlayInfos. Play keeps the data folder in a field, so a later call
 * with fresh false reloads the level on whatever the previous run wrote there. Demolish marks
 * every stick invalid, and the engine counts that as demolition over the next frames. The tests
 * share engine statics such as GameStateHelper.State and PlayInfos.Instance, and the "Engine"
 * collection keeps xUnit from running them side by side.
 */
using static Player;

/// <summary>The level's goals, its end and the saved progress, as the play scene joins them.</summary>
[Collection("Engine")]
public class GoalTests
{
	/// <summary>
	/// Folder of the latest fresh Play. A later Play(level, false) reuses it, and the timed-goal
	/// test replaces it with a folder holding a hand-written playinfos.xml.
	/// </summary>
	string data;

	/// <summary>The level on new saved data, or (fresh false) on what the last play saved.</summary>
	GameManager Play(string level, bool fresh = true)
	{
		// Only a fresh run asks NewFolder for a folder; otherwise the level loads on the saved
		// progress already in data.
		if (fresh) data = NewFolder("goal-tests");
		return Level(level, data);
	}

	/// <summary>Every stick taken off its hinges, as a blast does.</summary>
	static void Demolish(GameManager gm) { foreach (Stick s in gm.sticks) s.isInvalid = true; }

	/// <summary>
	/// One frame after demolition the demolition goal reads complete and coins equal the three
	/// asserted amounts summed (21000). After 30 more frames each icon the task pipe generated has
	/// been moved under the TaskBar's grid.
	/// </summary>
	[Fact]
	public void DemolishingCompletesTheGoalPaysAndParksItsIcon()
	{
		GameManager gm = Play("level_02");
		Demolish(gm);
		Frames(1);
		Assert.Equal(1, gm.taskManager.GetDemolitionTask().completion);
		Assert.Equal(20000 + 500 + 500, PlayInfos.Instance.GetCoins());
		Frames(30);
		Transform grid = (UnityEngine.Object.FindObjectOfType(typeof(TaskBar)) as TaskBar).grid.transform;
		Assert.All(gm.taskPipe.generatedIcons, i => Assert.Same(grid, i.transform.parent));
	}

	[Fact]
	public void TimedGoalFailsAtZeroOrKeepsTheTimeLeft()
	{
		GameManager gm = Play("level_02");
		TaskBase timed = gm.taskManager.tasks[1];
		TaskPanelTask row = TaskPanel.Instance.rows[1];
		// tasks[1] is level_02's timed goal. Left alone for 3000 frames it fails, its row reads
		// "00:00" and the label turns the asserted pink.
		Frames(3000);
		Assert.True(timed.failed);
		Assert.Equal("00:00", row.taskLabel.text);
		Assert.Equal(new Color(1f, 0.5f, 0.5f), row.taskLabel.color);

		gm = Play("level_02");
		timed = gm.taskManager.tasks[1];
		row = TaskPanel.Instance.rows[1];
		// Completing the level at frame 500 stops that goal's clock. The label taken one frame
		// later is unchanged 100 frames on and still starts with "49:".
		Frames(500);
		Demolish(gm);
		Frames(1);
		string left = row.taskLabel.text;
		Frames(100);
		Assert.Equal(1, timed.completion);
		Assert.Equal(left, row.taskLabel.text);
		Assert.StartsWith("49:", left);

		// Another timed goal failing leaves the row of one done before as it was.
		Resources.Register("two_timed", new TextAsset("two_timed", File.ReadAllText(Path.Combine(Assets, "LevelDataXml", "Resources", "level_02.xml")).Replace("<timeLimit>0<", "<timeLimit>2<")));
		// File.WriteAllText creates no folders, so the folder is made first. The saved file marks
		// the goal with code TaskDemolPercent_100__60 as already done for two_timed.
		Directory.CreateDirectory(data = NewFolder("goal-tests"));
		File.WriteAllText(Path.Combine(data, "playinfos.xml"), "<playinfos><coins>0</coins><bills>0</bills><level name=\"two_timed\" badge=\"false\"><task>TaskDemolPercent_100__60</task></level></playinfos>");
		// fresh is false so the level reads the folder just written instead of a new one.
		Play("two_timed", false);
		Frames(150);
		// After 150 frames the open timed goal in row 0 has failed, while row 1, the goal done
		// before, still shows its saved "60:00".
		Assert.True(TaskPanel.Instance.rows[0].task.failed);
		Assert.Equal("60:00", TaskPanel.Instance.rows[1].taskLabel.text);
	}

	/// <summary>
	/// Spending one RemoteTnt from the tool panel drops the tool goal's count from 2 to 1. A Tnt
	/// explosion posted through NotificationCenter then fails the goal at once: no frame runs
	/// between the post and the assert.
	/// </summary>
	[Fact]
	public void ToolGoalCountsItsToolAndFailsOnAnother()
	{
		GameManager gm = Play("level_01");
		TaskBase toolTask = gm.taskManager.GetToolTask();
		gm.toolPanel.toolInfos.GetToolInfo(ToolName.RemoteTnt).count--;
		Assert.Equal(1, toolTask.toolcount);
		Assert.False(toolTask.failed);
		Bomb tnt = new GameObject("tnt").AddComponent<Bomb>();
		tnt.toolname = ToolName.Tnt;
		NotificationCenter.DefaultCenter.PostNotification(tnt, GameEvents.OnBombExplode, iTween.Hash("bomb", tnt));
		Assert.True(toolTask.failed);
	}

	/// <summary>
	/// Demolishing and waiting 100 frames opens the level-completed dialog with both stars shown as
	/// "2/2" and the next button. The same folder is then reloaded.
	/// </summary>
	[Fact]
	public void LevelEndShowsTheDialogSavesAndComesBackPreCompleted()
	{
		GameManager gm = Play("level_02");
		Demolish(gm);
		Frames(100);
		LevelCompletedDialog dialog = gm.levelCompletedDialog;
		Assert.True(dialog.gameObject.activeSelf);
		Assert.True(dialog.isActiveTaskCompleted);
		Assert.Equal("2/2", dialog.starsLabel.text);
		Assert.True(dialog.btnNext.activeSelf);
		Frames(50);

		gm = Play("level_02", false);
		// On reload, every goal found in the saved list is marked pre-completed and inactive.
		// Coins stay at 21000 both before and after a second demolition, so finished goals are not
		// paid twice.
		Assert.All(gm.taskManager.tasks, t => Assert.True(t.isPreCompleted && !t.isActive));
		Assert.Equal(21000, PlayInfos.Instance.GetCoins());
		Demolish(gm);
		Frames(5);
		Assert.Equal(21000, PlayInfos.Instance.GetCoins());
	}

	/// <summary>
	/// One stick is broken and one RemoteTnt spent, and 2300 frames pass so the timed goal tasks[1]
	/// fails. ResetLevel plus 30 frames must bring back all 9 sticks, score 0, the tool goal's
	/// count of 2, 3 tool buttons, 3 task icons and a clock under 1.
	/// </summary>
	[Fact]
	public void RestartRebuildsTheLevelItsToolsAndGoals()
	{
		GameManager gm = Play("level_01");
		gm.sticks[0].isInvalid = true;
		gm.toolPanel.toolInfos.GetToolInfo(ToolName.RemoteTnt).count--;
		Frames(2300);
		Assert.True(gm.taskManager.tasks[1].failed);
		gm.ResetLevel();
		Frames(30);
		Assert.Equal(9, gm.sticks.Count(s => s != null && !s.isInvalid));
		Assert.Equal(0, gm.score);
		Assert.All(gm.taskManager.tasks, t => Assert.True(t.isActive && !t.failed));
		Assert.Equal(2, gm.taskManager.GetToolTask().toolcount);
		Assert.Equal(3, gm.toolButtons.Count(b => b != null));
		Assert.Equal(3, gm.taskPipe.generatedIcons.Count);
		Assert.True(gm.time < 1);
	}

	/// <summary>
	/// With tasks[1] failed but tasks[0] and tasks[2] still open, no goal counts as the last one
	/// yet. Once tasks[2] completes, tasks[0] becomes the last active goal. A completed goal is no
	/// longer found by its code, and only completing tasks[0] moves the state to GameViewComplete.
	/// </summary>
	[Fact]
	public void LastTaskNeedsTwoEndedAndTheLevelEndsWithAll()
	{
		GameManager gm = Play("level_01");
		TaskManager tm = gm.taskManager;
		tm.tasks[1].NotifyTaskFailed();
		Assert.Null(tm.GetLastActiveTask());
		tm.tasks[2].NotifyTaskCompletionChange();
		Assert.Same(tm.tasks[0], tm.GetLastActiveTask());
		Assert.False(tm.IsLastTask(tm.tasks[2]));
		Assert.Null(tm.GetTaskByCode(tm.tasks[2].CodeString));
		Assert.Equal(GameStateHelper.GameViewActive, GameStateHelper.State);
		tm.tasks[0].NotifyTaskCompletionChange();
		Assert.Equal(GameStateHelper.GameViewComplete, GameStateHelper.State);
	}

	[Fact]
	public void PlayInfosRoundTripAndStarLevels()
	{
		// Engine.Reset and a new persistentDataPath give a PlayInfos with no file yet, so it
		// starts from XmlValues' initial coins.
		Engine.Reset();
		Application.persistentDataPath = NewFolder("goal-tests");
		PlayInfos pi = new GameObject("p").AddComponent<PlayInfos>();
		Assert.Equal(XmlValues.Instance.initialCoins, pi.GetCoins());
		pi.AddCoins(-500);
		pi.AddBills(3);
		pi.GetOrCreatePlayInfo("a").completedTasks.AddRange(new[] { "x", "y" });
		pi.GetOrCreatePlayInfo("a").hasBadge = true;
		pi.WritePlayinfos();

		// A second component reads back what WritePlayinfos saved: coins minus 500, bills plus 3,
		// level "a" with its two codes and badge. A level never created returns null.
		pi = new GameObject("p").AddComponent<PlayInfos>();
		Assert.Equal(XmlValues.Instance.initialCoins - 500, pi.GetCoins());
		Assert.Equal(XmlValues.Instance.initialBills + 3, pi.GetBills());
		Assert.Equal(new[] { "x", "y" }, pi.GetPlayInfo("a").completedTasks);
		Assert.True(pi.GetPlayInfo("a").hasBadge);
		Assert.Null(pi.GetPlayInfo("b"));

		// Stars are the completed codes summed over levels, and playerLevel is how many limits
		// that sum reaches. Here 2 stars reach none, 2+3=5 reaches the limit 5, and 2+3+20=25
		// reaches 5, 10 and 20 but not 40, giving level 3. playerLevel follows lists edited in
		// place with no write in between.
		pi.levelStarLimits.AddRange(new[] { 5, 10, 20, 40 });
		Assert.Equal(0, PlayInfos.playerLevel);
		pi.GetOrCreatePlayInfo("b").completedTasks.AddRange(Enumerable.Repeat("t", 3));
		Assert.Equal(1, PlayInfos.playerLevel);
		pi.GetOrCreatePlayInfo("c").completedTasks.AddRange(Enumerable.Repeat("t", 20));
		Assert.Equal(25, pi.GetStars());
		Assert.Equal(3, PlayInfos.playerLevel);
	}
}
