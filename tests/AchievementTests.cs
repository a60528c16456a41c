/*
 * Drives the achievement components with the notifications the game posts and checks step counts,
 * completion, the achievements panel and what a restart reads back. The components run either
 * inside a loaded play scene or alone on a reset engine. Play and Fresh reset the engine and
 * change the save folder before anything else. The small factories fill only the fields an
 * achievement rule reads, and Completed posts the end-of-goal notification a real task sends.
 */
using static Player;

/// <summary>The achievements as the play scene holds them, and the step and completion rules.</summary>
[Collection("Engine")]
public class AchievementTests
{
	static void Fresh()
	{
		Reset();
		Application.persistentDataPath = NewFolder("achievement-tests");
	}

	/// <summary>The level in the play scene; keep holds on to the saved data of the run before.</summary>
	static List<TaskBase> Play(string level, bool keep = false)
	{
		// The previous folder must be taken before Fresh replaces it. With keep, the level then
		// loads from that folder, so saved steps and completions come back as after a restart.
		string data = Application.persistentDataPath;
		Fresh();
		// Looking at another folder first makes the store read its file back, as a new run does.
		if (keep && !PreviewLabs.PlayerPrefs.HasKey("")) Application.persistentDataPath = data;
		return Level(level, Application.persistentDataPath).taskManager.tasks;
	}

	static T Ach<T>() where T : AchievementBase { return AchievementManager.Instance.achievements.OfType<T>().First(); }

	static AchievementBase Ach(string name) { return AchievementManager.Instance.achievements.First(a => a.name == name); }

	/// <summary>The goal's end as TaskBase posts it.</summary>
	static void Completed(TaskBase task) { NotificationCenter.DefaultCenter.PostNotification(task, "OnTaskCompletionChange", iTween.Hash("completion", 1f, "task", task)); }

	static void Post(string name) { NotificationCenter.DefaultCenter.PostNotification(null, name, new Hashtable()); }

	[Fact]
	public void TwoGoalsInARowCompleteTheStrikeAFailureBetweenResetsIt()
	{
		// The failure between the two completions keeps Strike open in level_01. level_02 starts
		// from a new save, and two completions in a row finish it.
		List<TaskBase> t = Play("level_01");
		t[0].NotifyTaskCompletionChange();
		t[1].NotifyTaskFailed();
		t[2].NotifyTaskCompletionChange();
		Assert.False(Ach<AchievementTaskStrike>().completed);
		t = Play("level_02");
		t[0].NotifyTaskCompletionChange();
		t[1].NotifyTaskCompletionChange();
		Assert.True(Ach<AchievementTaskStrike>().completed);
	}

	[Fact]
	public void BombsAndShotsStepTheToolCountsUpWhenTheGoalEnds()
	{
		// Plants and shots only fill a buffer, which moves into the steps when a goal ends, failed
		// or not: two bombs give Bomber 2 and one shot gives Gunner 1. The later completion adds
		// nothing, since the buffer is already empty.
		List<TaskBase> t = Play("level_02");
		Post("OnBombPlanted");
		Post("OnBombPlanted");
		Post("OnCannonShot");
		Assert.Equal(0, Ach("Bomber").currentStep);
		t[1].NotifyTaskFailed();
		Assert.Equal(2, Ach("Bomber").currentStep);
		Assert.Equal(1, Ach("Gunner").currentStep);
		t[0].NotifyTaskCompletionChange();
		Assert.Equal(2, Ach("Bomber").currentStep);
	}

	[Fact]
	public void BallGoalWithOneToolAndEveryGoalOfALevelComplete()
	{
		Fresh();
		AchievementHoleInOne hole = Alone<AchievementHoleInOne>("hole");
		Completed(Goal("Basketball", 1));
		Assert.True(hole.completed);
		List<TaskBase> t = Play("level_02");
		t[0].NotifyTaskCompletionChange();
		// JobWellDone waits for both of level_02's goals.
		Assert.False(Ach<AchievementJobWellDone>().completed);
		t[1].NotifyTaskCompletionChange();
		Assert.True(Ach<AchievementJobWellDone>().completed);
	}

	[Fact]
	public void PanelListsCompletedFirstWithTheCountAndFillsIconsBySteps()
	{
		Play("level_02");
		Ach("Speedy").Complete();
		Ach("Bomber").IncremenetAchievement(3);
		Run("click AchievementsButton OnClick");
		Frames(3);
		AchievementPanel panel = AchievementPanel.Instance;
		Assert.True(panel.root.activeSelf);
		Assert.Equal("1/6", panel.openLabel.text);
		// Sorting by descending local y reads the rows top to bottom: the completed one first,
		// then the one with steps.
		AchievementPanelObject[] rows = panel.template.transform.parent.GetComponentsInChildren<AchievementPanelObject>().OrderBy(o => -o.transform.localPosition.y).ToArray();
		Assert.Equal(new[] { "Speedy", "Bomber", "TaskStrike", "HoleInOne", "JobWellDone", "Gunner" }, rows.Select(o => o.achievement.name));
		// Fill is steps over target: 1 for the completed Speedy, 0.3 for Bomber's 3 steps, which
		// puts its target at 10, and 0 for an untouched one.
		Assert.Equal(new[] { 1f, 0.3f, 0f }, rows.Take(3).Select(o => o.icon.fillAmount));
		Assert.Equal("Speedy", rows[0].nameLabel.text);
		Run("click AchievementsClose OnClick");
		Assert.False(panel.root.activeSelf);
	}

	[Fact]
	public void StepsCompleteAtTheTargetPostOnceAndSurviveARestart()
	{
		Play("level_02");
		AchievementBase bomber = Ach("Bomber");
		Ear ear = new GameObject("ear").AddComponent<Ear>();
		NotificationCenter.DefaultCenter.AddObserver(ear, "OnAchievementCompleted");
		bomber.IncremenetAchievement(9);
		Assert.False(bomber.completed);
		// 9 + 2 = 11 passes the target of 10. The later 5 steps and the explicit Complete change
		// neither the count nor the single notification.
		bomber.IncremenetAchievement(2);
		bomber.IncremenetAchievement(5);
		bomber.Complete();
		Assert.True(bomber.completed);
		Assert.Equal(11, bomber.currentStep);
		Assert.Equal(new[] { bomber }, ear.heard);
		Ach("Gunner").IncremenetAchievement(4);
		Play("level_02", true);
		Assert.True(Ach("Bomber").completed);
		Assert.Equal(4, Ach("Gunner").currentStep);
		Assert.False(Ach("Gunner").completed);
	}

	class Ear : MonoBehaviour
	{
		public List<object> heard = new List<object>();
		void OnAchievementCompleted(NotificationCenter.Notification n) { heard.Add(n.data["achievement"]); }
	}

	static T Alone<T>(string name) where T : AchievementBase
	{
		T a = new GameObject(name).AddComponent<T>();
		// One frame lets the new component go through its start-up before anything is posted to
		// it.
		Engine.Frame();
		return a;
	}

	static TaskObjectGoal Goal(string prefab, int tools)
	{
		TaskObjectGoal g = new GameObject(prefab).AddComponent<TaskObjectGoal>();
		g.objectTaskPrefabName = prefab;
		g.toolsUsed = tools;
		return g;
	}

	static TaskBase Task(float timeLimit, float left)
	{
		TaskBase t = new GameObject("task").AddComponent<TaskDemolPercent>();
		t.timeLimit = timeLimit;
		t.completionTime = left;
		return t;
	}

	[Fact]
	public void SpeedyNeedsHalfTheLimitOrItsOwnSecondsAndATimeLimit()
	{
		List<TaskBase> t = Play("level_02");
		foreach (Stick s in GameManager.Instance.sticks) s.isInvalid = true;
		Frames(2);
		Assert.Equal(1, t[1].completion);
		Assert.True(Ach<AchievementSpeedyGonzales>().completed);

		Fresh();
		AchievementSpeedyGonzales half = Alone<AchievementSpeedyGonzales>("half"), ten = Alone<AchievementSpeedyGonzales>("ten");
		ten.timeLeftFactor = 10;
		// 29 seconds left of 60 is one short of half, and a task with no limit does not count for
		// half even with 50 left. ten, with factor 10, is complete after these two.
		Completed(Task(60, 29));
		Completed(Task(0, 50));
		Assert.False(half.completed);
		Assert.True(ten.completed);
		// Exactly 30 of 60 completes it, so the half boundary is inclusive.
		Completed(Task(60, 30));
		Assert.True(half.completed);
	}

	[Fact]
	public void ToolCountsCountTheirOwnKindAndBallGoalsOnlyWithOneTool()
	{
		Fresh();
		// Each count buffers only its own tool's event: the remote cutter the plant, the cluster
		// cannon the shot, and the nuke neither, giving 1, 0, 1.
		AchievementToolCount bombs = Alone<AchievementToolCount>("bombs"), nukes = Alone<AchievementToolCount>("nukes"), cannons = Alone<AchievementToolCount>("cannons");
		bombs.tool = ToolName.RemoteCutterTnt;
		nukes.tool = ToolName.Nuke;
		cannons.tool = ToolName.CannonCluster;
		Post("OnBombPlanted");
		Post("OnCannonShot");
		Assert.Equal(new[] { 1, 0, 1 }, new[] { bombs, nukes, cannons }.Select(a => a.bufferedCount));

		AchievementHoleInOne hole = Alone<AchievementHoleInOne>("hole");
		Completed(Goal("RagDoll", 1));
		Completed(Goal("Basketball", 2));
		Assert.False(hole.completed);
	}
}
