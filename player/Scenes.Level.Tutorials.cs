// The tutorials. Both scenes: Tutorial, the one-time bubbles (its camera, the bubble, finger,
// arrow and tool copy; a press while one shows takes it away). The play scene also: the helper who
// peeks in (GameManager.uiDuke); the level's own script when one is named lev_ and the level's
// name (its bubbles and arrows are children named after its fields); and for a level of the map
// (levels.xml) the map, left off, for what the level's tutorials read of it, and Tutorial_Tasks
// with one child per phase (Tasks; TntUsage, the hand showing the TNT; Restocking and Upgrading
// with their arrows; Nodes; the others empty). The map has Tutorial_Tasks with its phases empty;
// both scenes Tutorial_StartGeneral with its two phases.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static Tutorial TutorialBubbles(Transform uiRoot)
	{
		// On the UI root, made before the GameManager: it sees a press before a tool picked by it shows a bubble.
		Tutorial t = Add<Tutorial>(uiRoot.gameObject);
		GameObject camGo = Inactive(Make("TutorialCamera", uiRoot));
		camGo.transform.localPosition = new Vector3(0, 0, -10);
		t.tutCam = camGo.AddComponent<Camera>();
		t.tutCam.orthographic = true;
		t.tutCam.orthographicSize = 1;
		t.bubble = Add<TutorialBubble>(Inactive(Make("Bubble", t.transform)));
		t.bubble.label = Add<UILabel>(Make("Label", t.bubble.transform));
		t.bubble.ghostLabel = Add<UILabel>(Make("GhostLabel", t.bubble.transform));
		t.bubble.bg = Add<UISprite>(Make("Background", t.bubble.transform));
		t.finger = Inactive(Make("Finger", t.transform));
		t.arrow = Inactive(Make("Arrow", t.transform));
		t.toolParent = Make("ToolParent", t.transform).transform;
		t.toolPrefab = Inactive(Add<UISprite>(Make("ToolCopy", t.toolParent)).gameObject);
		t.mapFirstText = "Tap the level to see its plan.";
		t.firstBlueprint = "This is the plan of the level and its goals.";
		t.taskChangeText = "Tap a goal to play for it.";
		t.firstCompleteSucceedText = "Well done, the goal is yours!";
		t.firstCompleteFailedText = "Not this time.";
		t.upgradeRestockText1 = "Out of this tool?";
		t.upgradeRestockText2 = "Restock it or upgrade it in the toolbox.";
		t.cannonTutorialText1 = "Drag from the cannon to aim, let go to shoot.";
		t.cannonTutorialDetonator = "Shoot, then press the trigger to set it off.";
		t.detonatorTutorialText = "Press the detonator to set the bombs off.";
		t.cutterTutorialText = "Swipe across the sticks to saw them.";
		t.laserCutterTutorial = "Tap two points to cut between them.";
		return t;
	}

	static GameObject Phase(string name, Transform parent) { return Inactive(Make(name, parent)); }

	static void Tutorials(GameManager gm, Camera uiCam)
	{
		TutorialBubbles(uiCam.transform.parent);
		GameObject helper = Make("HelperGuy", uiCam.transform);
		HelperGuy duke = Add<HelperGuy>(helper);
		duke.sprite = Make("Sprite", helper.transform);
		Animation anim = duke.sprite.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = "tutorial_peak", length = 0.5f }, "tutorial_peak");
		anim.AddClip(new AnimationClip { name = "tutorial_talk", length = 1 }, "tutorial_talk");
		duke.mainRoot = Inactive(Make("Root", helper.transform));
		gm.uiDuke = helper;
		PointingArrow3 gradient = Add<PointingArrow3>(Make("RoundGradient", uiCam.transform));
		StartGeneral(uiCam.transform);
		string level = Path.GetFileNameWithoutExtension((GameEvents.GetData("levelNameToLoad") ?? gm.levelName).ToString());
		LevelScript(gm, level);
		// A level off the map is played as the editor's test play is, without the map's tutorials.
		if (!(Resources.Load("levels") as TextAsset).text.Contains("<file>" + level + "</file>")) return;

		// The map, off: its GameManager fills its levels with the one played.
		MapManager map = Add<MapManager>(Make("MapManager"));
		map.enabled = false;
		map.levels = Inactive(Make("Levels", map.transform));
		for (int i = 0; i < 5; i++) map.mapLevels.Add(MapSpot(i, map.levels.transform));
		map.duke = Add<MapDuke>(Make("Duke", map.levels.transform));
		gm.mapManager = map;

		Tutorial_Tasks tasks = Add<Tutorial_Tasks>(Make("Tutorials", uiCam.transform));
		tasks.duke = duke;
		Transform p = tasks.transform;
		GameObject phase = Phase("Tasks", p);
		tasks.taskSprite = Add<UISprite>(Make("TaskIcon", phase.transform));
		tasks.taskLabel = Add<UILabel>(Make("TaskLabel", phase.transform));
		tasks.explText = Add<UILabel>(Make("Text", phase.transform));
		tasks.starSprite = Make("Star", phase.transform);
		tasks.explTimed = "Beat the clock.";
		tasks.explBask = "Drop the ball in the basket.";
		tasks.explRag = "Bring the doll down.";
		tasks.explDemol = "Bring the building down.";
		tasks.explTool = "Use just the tools shown.";

		Tutorial_ShowBombUsage hand = Add<Tutorial_ShowBombUsage>(Phase("TntUsage", p));
		hand.toolName = ToolName.Tnt;
		hand.move = true;
		hand.mainCam = uiCam;
		hand.sprite = Make("Hand", hand.transform);
		hand.handSprite = Add<UISprite>(Make("HandSprite", hand.sprite.transform));
		hand.toolObject = Make("Tool", hand.sprite.transform);
		hand.toolSprite = Add<UISprite>(hand.toolObject);
		hand.PositionsHolder = Make("Positions", hand.transform);
		Make("Target", hand.PositionsHolder.transform).AddComponent<MeshRenderer>().transform.localPosition = new Vector3(0, 50, 0);

		Tutorial_Restocking restock = Add<Tutorial_Restocking>(Phase("Restocking", p));
		restock.duke = duke;
		restock.roundGradient = gradient;
		restock.toolToUpgrade = ToolName.Tnt;
		restock.arrowRestock = Add<PointingArrow3>(Phase("Restock", restock.transform));
		restock.arrowHurry = Add<PointingArrow3>(Phase("Hurry", restock.transform));

		Tutorial_Upgrading upgrade = Add<Tutorial_Upgrading>(Phase("Upgrading", p));
		upgrade.roundGradient = gradient;
		upgrade.toolToUpgrade = ToolName.Tnt;
		upgrade.toolbox = UnityEngine.Object.FindObjectOfType(typeof(Toolbox)) as Toolbox;
		Phase("OpenToolbox", upgrade.transform);
		upgrade.arrowUpgrade = Add<PointingArrow3>(Phase("Upgrade", upgrade.transform));
		upgrade.arrowHurry = Add<PointingArrow3>(Phase("Hurry", upgrade.transform));
		Phase("Done", upgrade.transform);

		foreach (string name in new[] { "Hints", "Welcome", "Briefing", "Briefing2", "Coinstore", "Achievements", "Sandbox" }) Phase(name, p);
		Tutorial_Nodes nodes = Add<Tutorial_Nodes>(Phase("Nodes", p));
		Make("Bubble", nodes.transform);
	}

	/// <summary>The level's own script, lev_ and the level's name, with a child per bubble and arrow it names, off until it shows them.</summary>
	static void LevelScript(GameManager gm, string level)
	{
		Type type = typeof(GameManager).Assembly.GetType("lev_" + level);
		if (type == null) return;
		GameObject go = Make("lev_" + level);
		Component script = go.AddComponent(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.FieldType == typeof(GameManager)) f.SetValue(script, gm);
			else if (f.FieldType == typeof(SpeechBubble)) f.SetValue(script, Inactive(Make(f.Name, go.transform)).AddComponent<SpeechBubble>());
			else if (f.FieldType == typeof(GameObject)) f.SetValue(script, Inactive(Make(f.Name, go.transform)).AddComponent<SinPosition>().gameObject);
		}
	}

	/// <summary>Tutorial_StartGeneral: its phases, the blueprint's and the play's.</summary>
	static void StartGeneral(Transform parent)
	{
		Transform t = Add<Tutorial_StartGeneral>(Make("StartGeneral", parent)).transform;
		Phase("Blueprint", t);
		Phase("Play", t);
	}

	static void MapTutorial(GameManager gm, MapManager map, Camera uiCam)
	{
		TutorialBubbles(uiCam.transform.parent);
		gm.mapManager = map;
		gm.blueprint = (UnityEngine.Object.FindObjectOfType(typeof(BlueprintRenderer)) as BlueprintRenderer).blueprint;
		StartGeneral(uiCam.transform);
		// Tutorial_Tasks with its phases in order; on the map it shows Welcome and Achievements.
		Transform tasks = Add<Tutorial_Tasks>(Make("Tutorials", uiCam.transform)).transform;
		foreach (string name in new[] { "Tasks", "TntUsage", "Restocking", "Upgrading", "Hints", "Welcome", "Briefing", "Briefing2", "Coinstore", "Achievements", "Sandbox", "Nodes" })
			Phase(name, tasks);
	}
}
