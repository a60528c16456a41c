/*
 * Starts the mainmenu scene on a new data folder whose playinfos.xml lists the given goal codes
 * for level_01 only. It then works the map as the player does: Tap presses and releases at a
 * level's world position, frames run, and the test checks MapManager, the duke, BlueprintRenderer,
 * tutorials and StarsView. Tapping a level the duke is not on sends him walking there. Tapping the
 * level he stands on opens its blueprint, whose play button loads level_scene_final, and
 * GameManager.BackToMenu returns to the map. Some tests edit PlayInfos lists in memory and let one
 * frame pass so the map redraws.
 */
using static Player;

/// <summary>The map (mainmenu) as the player builds it: levels from saved play, the duke, the blueprint, play and back.</summary>
[Collection("Engine")]
public class MapTests
{
	/// <summary>The map, with level_01's saved goals when given.</summary>
	static MapManager Map(params string[] done)
	{
		string data = NewFolder("map-tests");
		Directory.CreateDirectory(data);
		// Both paths are set before Start so the scene reads the level data and the saved file
		// just written.
		Application.dataPath = Assets;
		Application.persistentDataPath = data;
		File.WriteAllText(Path.Combine(data, "playinfos.xml"), "<playinfos><coins>0</coins><bills>0</bills><level name=\"level_01\" badge=\"false\">"
			+ string.Concat(done.Select(d => "<task>" + d + "</task>")) + "</level></playinfos>");
		Start("mainmenu");
		// Five frames let the map lay out its levels and place the duke before tests read them.
		Frames(5);
		return MapManager.Instance;
	}

	/// <summary>
	/// Converts the level's world position with World and sends "down" then "up" there, one tap.
	/// </summary>
	static void Tap(MapLevel level) { Vector3 p = level.transform.position; Run(World(p.x, p.y), "down", "up"); }

	/// <summary>Frames until the blueprint's buttons show.</summary>
	static BlueprintRenderer OpenedBlueprint()
	{
		BlueprintRenderer br = BlueprintRenderer.Instance;
		// Returns after at most 500 frames even if the button never shows, so the caller's asserts
		// report it.
		for (int i = 0; i < 500 && !br.playButton.activeSelf; i++) Engine.Frame();
		return br;
	}

	/// <summary>The phase the scene's tutorial of that type shows, or null.</summary>
	static string Shown<T>() where T : TutorialBase { return All<T>().Single().transform.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf)?.name; }

	static string[] Sprites(MapLevel l) { return l.threeStars.Select(s => s.GetComponent<UISprite>().spriteName).ToArray(); }

	/// <summary>
	/// NotificationCenter calls OnDukeRunning by name for each OnDukeRunning event, and its
	/// "action" value is kept in order.
	/// </summary>
	class DukeWatch : MonoBehaviour
	{
		public List<string> actions = new List<string>();
		void OnDukeRunning(NotificationCenter.Notification n) { actions.Add((string)n.data["action"]); }
	}

	[Fact]
	public void MapShowsEachLevelFromTheSavedPlay()
	{
		// Two saved codes give level_01 two stars: two filled chalk stars and one border. level_01
		// shows as visited, level_02 as unlocked and the rest as locked. The duke stands at
		// level_02.
		MapManager map = Map("TaskDemolPercent_100__", "TaskDemolPercent_100__45");
		Assert.Equal(new[] { "level_01", "level_02", "level_03", "level_04" }, map.mapLevels.Select(l => l.levelName));
		Assert.Equal(new[] { "mapLevelVisited", "mapLevelUnlocked", "mapLevelLocked", "mapLevelLocked" }, map.mapLevels.Select(l => l.levelButton.spriteName));
		Assert.Equal(new[] { "mapIcon_starChalk", "mapIcon_starChalk", "mapIcon_starChalkBorder" }, Sprites(map.mapLevels[0]));
		Assert.Equal("1", map.mapLevels[0].levelNumTxt.text);
		Assert.Equal(2, map.GetAllStarCount());
		Assert.Same(map.mapLevels[1], map.duke.currentLevel);
		StarsView view = StarsView.Instance;
		Assert.True(view.root.activeSelf);
		Assert.Equal("2", view.billsLabel.text);
		Assert.Equal("1", view.levelLabel.text);
	}

	[Fact]
	public void TapSendsTheDukeThereThenOpensItsBlueprint()
	{
		// The duke stands at level_02. Five frames after tapping level_01 he is between the two;
		// after 100 more he stands on it. He posts "running" once and "stop" once.
		MapManager map = Map("TaskDemolPercent_100__45");
		MapLevel first = map.mapLevels[0];
		DukeWatch watch = new GameObject("watch").AddComponent<DukeWatch>();
		NotificationCenter.DefaultCenter.AddObserver(watch, GameEvents.OnDukeRunning);
		Tap(first);
		Frames(5);
		Assert.True(map.duke.IsRunning);
		Assert.InRange(map.duke.transform.position.x, first.transform.position.x, map.mapLevels[1].transform.position.x);
		Frames(100);
		Assert.Equal(first.transform.position, map.duke.transform.position);
		Assert.Same(first, map.duke.currentLevel);
		Assert.Equal(new[] { "running", "stop" }, watch.actions);

		// Tapping the level he stands on opens its blueprint. It first draws vector lines into the
		// holder: 9 stick lines, 18 nodes and 4 wall lines for level_01.
		Tap(first);
		BlueprintRenderer br = BlueprintRenderer.Instance;
		for (int i = 0; i < 100 && br.holder.childCount == 0; i++) Engine.Frame();
		Assert.Equal(new[] { "9 Vector StickLine", "18 Vector Node", "4 Vector WallLine" }, br.holder.Cast<Transform>().GroupBy(t => t.name).Select(g => g.Count() + " " + g.Key));
		// Once the buttons show, the holder is emptied and the drawing is kept as the
		// RenderCamera's image. Only the saved timed goal shows its star, and the map's levels are
		// hidden.
		br = OpenedBlueprint();
		Assert.Equal(GameStateHelper.BluePrintLoaded, GameStateHelper.State);
		Frames(1);
		Assert.Equal("Blueprint", Shown<Tutorial_StartGeneral>());
		Assert.Empty(br.holder.Cast<Transform>());
		Assert.NotNull(br.vecCam.GetComponent<RenderCamera>().image);
		Assert.Equal(Vector3.one, br.blueprint.sprite.transform.localScale);
		Assert.Equal(new[] { "toolIcon_watch", "toolIcon_star", "toolIcon_remoteTnt" }, br.tasks.taskButtons.Select(b => b.icon.spriteName));
		Assert.Equal(new[] { true, false, false }, br.tasks.taskButtons.Select(b => b.star.activeSelf));
		Assert.False(map.levels.activeSelf);

		// Closing brings the map back and active, and no TaskBase is left in the scene.
		Run("click CloseButton OnClick");
		Frames(50);
		Assert.True(map.levels.activeSelf);
		Assert.True(map.enabled);
		Assert.Equal(GameStateHelper.MapViewActive, GameStateHelper.State);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(TaskBase)));
	}

	[Fact]
	public void MapWelcomesANewPlayerAndShowsAchievementsOnTheThirdLevel()
	{
		// With nothing saved the tasks tutorial greets with "Welcome", and with level_01 done it
		// shows nothing.
		Map();
		Assert.Equal("Welcome", Shown<Tutorial_Tasks>());
		MapManager map = Map("TaskDemolPercent_100__");
		Assert.Null(Shown<Tutorial_Tasks>());
		// level_02 is marked done in memory so level_03 becomes reachable. The "Achievements"
		// phase appears only once the duke arrives, not while he walks.
		PlayInfos.Instance.GetOrCreatePlayInfo("level_02").completedTasks.Add("TaskDemolPercent_100__");
		Frames(1);
		Tap(map.mapLevels[2]);
		Frames(5);
		Assert.Null(Shown<Tutorial_Tasks>());
		Frames(200);
		Assert.Same(map.mapLevels[2], map.duke.currentLevel);
		Assert.Equal("Achievements", Shown<Tutorial_Tasks>());
	}

	[Fact]
	public void PlayLoadsTheLevelAndFinishingItComesBackWithTheStars()
	{
		// With no saved goals the duke starts on level_01, so one tap opens its blueprint.
		MapManager map = Map();
		Tap(map.mapLevels[0]);
		OpenedBlueprint();
		Run("click PlayButton OnClick");
		Frames(30);
		GameManager gm = GameManager.Instance;
		Assert.Equal("level_scene_final", Application.loadedLevelName);
		Assert.Equal("level_01", gm.levelName);
		foreach (Stick s in gm.sticks) s.isInvalid = true;
		Frames(5);
		// After a full demolition, back on the map level_01 shows as visited with 3 stars and the
		// duke moved on to level_02.
		gm.BackToMenu();
		Frames(5);
		map = MapManager.Instance;
		Assert.Equal(new[] { "mapLevelVisited", "mapLevelUnlocked", "mapLevelLocked", "mapLevelLocked" }, map.mapLevels.Select(l => l.levelButton.spriteName));
		Assert.Equal(3, map.mapLevels[0].starCount);
		Assert.Same(map.mapLevels[1], map.duke.currentLevel);
	}

	[Fact]
	public void LevelIsLockedUntilTheOneBeforeHasAStarAndStarsOnlyRise()
	{
		MapManager map = Map();
		MapLevel first = map.mapLevels[0], second = map.mapLevels[1];
		Assert.Equal(new[] { "mapLevelUnlocked", "mapLevelLocked", "mapLevelLocked", "mapLevelLocked" }, map.mapLevels.Select(l => l.levelButton.spriteName));
		// level_02 is locked until level_01 has a star. Tapping it moves neither the duke nor the
		// blueprint.
		Assert.False(map.IsLevelPlayable(second));
		Tap(second);
		Frames(60);
		Assert.Same(first, map.duke.currentLevel);
		Assert.False(map.duke.IsRunning);
		Assert.False(map.blueprintOn);

		// A code added in memory unlocks level_02 after one frame. Clearing the list again leaves
		// starCount at 1, so the shown count does not drop.
		first.playInfos.completedTasks.Add("TaskDemolPercent_100__");
		Frames(1);
		Assert.Equal(new[] { "mapLevelVisited", "mapLevelUnlocked", "mapLevelLocked", "mapLevelLocked" }, map.mapLevels.Select(l => l.levelButton.spriteName));
		Assert.True(map.IsLevelPlayable(second));
		Assert.Equal(new[] { "mapIcon_starChalk", "mapIcon_starChalkBorder", "mapIcon_starChalkBorder" }, Sprites(first));
		first.playInfos.completedTasks.Clear();
		Frames(1);
		Assert.Equal(1, first.starCount);
	}

	/// <summary>
	/// XML for one node with integer coordinates, used to build plans by hand.
	/// </summary>
	static string Node(int id, int x, int y) { return $"<object><type>node</type><id>{id}</id><x>{x}</x><y>{y}</y></object>"; }

	[Fact]
	public void PlanIsFramedToItsBoundsAndTheLargerSideSetsTheZoom()
	{
		Map();
		BlueprintRenderer br = BlueprintRenderer.Instance;
		Vector3 centre = br.vecCam.transform.position;
		// A wall past the nodes widens the box: x -20 to 260 at 4 units a step, halved to 140; y 0 to 20, halved to 10.
		Resources.Register("plan_wide", new TextAsset("plan_wide", "<level><objects>" + Node(1, 0, 0) + Node(2, 30, 5)
			+ "<object><type>stick</type><fromId>1</fromId><toId>2</toId></object><object><type>wall</type><x1>-5</x1><y1>0</y1><x2>65</x2><y2>0</y2></object></objects></level>"));
		// Render is a coroutine; the size and position checks pass with no frame between, so they
		// are set before its first yield. Child order is the stick line, then the nodes, then the
		// wall line.
		br.StartCoroutine(br.Render("plan_wide"));
		// The asserted camera sizes 90, 80 and 82.5 follow the halved larger side of each plan:
		// 140, 120 and 125. The holder shifts by half of each halved side, by -70 and -5 here.
		Assert.Equal(90, br.vecCam.orthographicSize);
		Assert.Equal(new Vector3(centre.x - 70, centre.y - 5, br.holder.position.z), br.holder.position);
		Assert.Equal(new[] { "Vector StickLine", "Vector Node", "Vector Node", "Vector WallLine" }, br.holder.Cast<Transform>().Select(t => t.name));

		// Taller than wide: 0 to 240, halved to 120; the wide plan's box does not carry over.
		Resources.Register("plan_tall", new TextAsset("plan_tall", "<level><objects>" + Node(1, 0, 0) + Node(2, 0, 60) + "</objects></level>"));
		br.StartCoroutine(br.Render("plan_tall"));
		Assert.Equal(80, br.vecCam.orthographicSize);
		Assert.Equal(new Vector3(centre.x, centre.y - 60, br.holder.position.z), br.holder.position);

		// A device whose decimal separator is a comma reads the dots the same: 0 to 250, halved to 125.
		Resources.Register("plan_dot", new TextAsset("plan_dot", "<level><objects>" + Node(1, 0, 0) + "<object><type>node</type><id>2</id><x>0</x><y>62.5</y></object></objects></level>"));
		// Under de-DE a culture-bound parse would not read 62.5 as written, yet y reaches 62.5 × 4
		// = 250 as with a dot.
		InCulture("de-DE", () => br.StartCoroutine(br.Render("plan_dot")));
		Assert.Equal(82.5f, br.vecCam.orthographicSize);
	}

	[Fact]
	public void CompletedGoalsComeFirstOnTheBlueprint()
	{
		// The first tap walks the duke from level_02, and the second opens the blueprint. The two
		// saved goals come first in their saved order, then the open one, with buttons spaced 90
		// apart.
		MapManager map = Map("TaskDemolPercent_100__45", "TaskDemolPercent_100_RemoteTnt_");
		Tap(map.mapLevels[0]);
		Frames(100);
		Tap(map.mapLevels[0]);
		BlueprintRenderer br = OpenedBlueprint();
		Assert.Equal(new[] { "TaskDemolPercent_100__45", "TaskDemolPercent_100_RemoteTnt_", "TaskDemolPercent_100__" }, br.tasks.taskButtons.Select(b => b.task.CodeString));
		Assert.Equal(new[] { 0f, 90f, 180f }, br.tasks.taskButtons.Select(b => b.transform.localPosition.x));
	}
}
