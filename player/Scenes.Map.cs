// The map, mainmenu: the orthographic map camera, the touch plane, MapManager with five level
// spots (a MapLevel each: button, number, three stars, badge; levels.xml fills them in order), the
// duke, scenery (a cactus, a tree), EntryPoint and DebugManager, the UI camera with StarsView and
// a marker over the duke (Follow2Dcam), and the blueprint: its camera,
// BlueprintRenderer with the vector camera (RenderCamera) and the holder the plan is drawn in, the
// sheet, the goal grid with its icon templates, the play and close buttons. A GameManager that
// never starts holds the cameras, the goals' TaskManager and TaskPanel and the LevelRead that
// loads a level's goals for the blueprint; PlayInfos and XmlValues hold the saved play. Taps:
// `world X Y`, `down`, `up`; buttons: `click PlayButton OnClick`, `click CloseButton OnClick`.
using UnityEngine;

public static partial class Scenes
{
	static void BuildMap()
	{
		GameObject camGo = Make("Map Camera");
		camGo.tag = "MainCamera";
		// Over the second spot: the first levels are in view.
		camGo.transform.position = new Vector3(-12, 0, -10);
		Camera cam = camGo.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 20;
		camGo.AddComponent<Animation>().clip = new AnimationClip { name = "mapIntro", length = 3 };
		Add<CameraDrive>(camGo);
		Add<EntryPoint>(Make("EntryPoint"));
		Add<DebugManager>(Make("DebugManager"));

		GameObject touch = Make("TouchCollider");
		touch.layer = 2;
		touch.transform.position = new Vector3(0, 0, 1);
		touch.AddComponent<BoxCollider>().size = new Vector3(2000, 2000, 0.01f);

		Add<XmlValues>(Make("XmlValues"));
		StarLimits();

		MapManager map = Add<MapManager>(Make("MapManager"));
		map.cam = cam;
		map.touchCollider = touch.collider;
		map.lineMaterial = new Material { name = "mapLineWhite" };
		map.levels = Make("Levels");
		for (int i = 0; i < 5; i++) map.mapLevels.Add(MapSpot(i, map.levels.transform));
		map.duke = Add<MapDuke>(Make("Duke"));
		map.duke.transform.localScale = Vector3.one * 3.5f;
		map.duke.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "dukeIdle" };

		Cactus cactus = Add<Cactus>(Make("Cactus"));
		cactus.sprite = Make("Sprite", cactus.transform);
		cactus.sprite.AddComponent<Animation>().clip = new AnimationClip { name = "cactusSway", length = 2 };
		cactus.transform.position = new Vector3(-18, 10, 0);
		TreeAnim tree = Add<TreeAnim>(Make("Tree"));
		tree.transform.position = new Vector3(18, 10, 0);
		tree.treeTop = Make("TreeTop", tree.transform).transform;
		tree.anims = new[] { new AnimationClip { name = "treeSwayLeft" }, new AnimationClip { name = "treeSwayRight" } };
		tree.animTree = true;

		Camera uiCam = UICam("Camera", UIRoot());
		StarsView stars = Add<StarsView>(Make("StarsView", uiCam.transform));
		stars.root = Make("Root", stars.transform);
		stars.billsLabel = Add<UILabel>(Make("Stars", stars.root.transform));
		stars.levelLabel = Add<UILabel>(Make("Level", stars.root.transform));
		stars.backg = Add<UISlicedSprite>(Make("Background", stars.root.transform));
		stars.slider = Add<UISlider>(Make("LevelBar", stars.root.transform));
		GameObject toolsButton = Make("ToolsButton", uiCam.transform);
		// A marker over the duke, on the UI.
		Follow2Dcam marker = Add<Follow2Dcam>(Make("DukeMarker", uiCam.transform));
		marker.worldCam = cam;
		marker.UICam = uiCam;
		marker.worldPosition = map.duke.transform;

		GameObject gmGo = Make("GameManager");
		GameManager gm = Add<GameManager>(gmGo);
		gm.enabled = false;
		gm.cam = cam;
		gm.UICamera = uiCam;
		gm.taskManager = Add<TaskManager>(Make("TaskManager"));
		gm.levelRead = Add<LevelRead>(gmGo);
		gm.levelRead.gameManager = gm;
		BuildManager build = Add<BuildManager>(gmGo);
		build.basketball = GoalObject("Basketball", "Ball");
		build.ragdoll = GoalObject("RagDoll", "Doll");
		TaskPanel panel = Add<TaskPanel>(Make("TaskPanel", uiCam.transform));
		panel.root = Inactive(Make("Root", panel.transform));
		panel.taskTemplate = TaskRow(false);

		MapBlueprint(map, toolsButton);
		MapAds(uiCam);
		MapTutorial(gm, map, uiCam);
		MapOnline(uiCam.transform);
		Effects(uiCam);
	}

	/// <summary>A level spot: a button to tap, its number, three stars and a badge.</summary>
	static MapLevel MapSpot(int i, Transform parent)
	{
		GameObject go = Make("Level" + (i + 1), parent);
		go.transform.position = new Vector3(-24 + 12 * i, i % 2 == 0 ? -6 : 4, 0);
		go.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		MapLevel level = Add<MapLevel>(go);
		level.levelButton = Add<UISprite>(Make("Button", go.transform));
		level.levelButton.spriteName = "mapLevelLocked";
		level.levelNumTxt = Add<UILabel>(Make("Number", go.transform));
		for (int s = 0; s < 3; s++) level.threeStars.Add(Add<UISprite>(Make("Star" + (s + 1), go.transform)).gameObject);
		level.badge = Make("Badge", go.transform);
		level.facebook = Add<FacebookMap>(Make("Friends", go.transform));
		return level;
	}

	/// <summary>The blueprint, away from the map: BlueprintRenderer (its parent is the whole view), its cameras, the sheet, the goal grid, the buttons.</summary>
	static void MapBlueprint(MapManager map, GameObject toolsButton)
	{
		GameObject view = Make("BlueprintView");
		view.transform.position = new Vector3(2000, 0, 0);
		Camera cam = Make("BlueprintCamera", view.transform).AddComponent<Camera>();
		cam.transform.localPosition = new Vector3(0, 0, -10);
		cam.orthographic = true;
		cam.enabled = false;
		BlueprintRenderer br = Add<BlueprintRenderer>(Make("BlueprintRenderer", view.transform));
		br.cam = cam;
		br.mapManager = map;
		br.toolsButton = toolsButton;
		br.chalkLine = new Material { name = "chalkLine" };
		br.wallLine = new Material { name = "chalkWall" };
		br.renderTexture = new RenderTexture(1024, 1024, 24);
		// The plan is drawn on layer 19 in front of the vector camera, far below the view.
		GameObject vec = Make("VectorCamera", view.transform);
		vec.transform.localPosition = new Vector3(0, -1000, -10);
		br.vecCam = vec.AddComponent<Camera>();
		br.vecCam.orthographic = true;
		br.vecCam.cullingMask = 1 << 19;
		RenderCamera grab = Add<RenderCamera>(vec);
		Inactive(vec);
		br.holder = Make("Holder", view.transform).transform;
		br.holder.localPosition = new Vector3(0, -1000, 0);
		br.gradient = Add<UISprite>(Make("Gradient", view.transform));
		Inactive(br.gradient.gameObject);

		br.container = Inactive(Make("Container", view.transform));
		br.blueprint = Add<Blueprint>(Inactive(Make("Blueprint", br.container.transform)));
		br.blueprint.sprite = Make("Sheet", br.blueprint.transform);
		grab.target = br.blueprint.sprite.AddComponent<MeshRenderer>();
		br.blueprint.duke = br.duke = Inactive(Make("BlueprintDuke", br.container.transform));
		br.blueprint.cam = cam;
		br.loading = Inactive(Make("Loading", br.container.transform));
		br.playButton = Inactive(UIButton("PlayButton", br.container.transform, map.gameObject, "PlayLevel"));
		br.closeButton = Inactive(UIButton("CloseButton", br.container.transform, br.gameObject, "BackToMap"));

		GameObject grid = Make("Tasks", br.container.transform);
		br.tasks = Add<BlueprintTasks>(grid);
		Add<UIGrid>(grid).cellWidth = 90;
		Inactive(grid);
		GameObject icon = Make("BlueprintTask");
		BlueprintTask bt = Add<BlueprintTask>(icon);
		bt.icon = Add<UISprite>(Make("Icon", icon.transform));
		bt.label = Add<UILabel>(Make("Label", icon.transform));
		bt.check = Make("Check", icon.transform);
		Engine.MakePrefab(icon);
		br.tasks.taskIcon = bt;
		br.tasks.taskButton = TaskButtonTemplate(Make("TaskButton"));
	}
}
