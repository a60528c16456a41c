// The level editor, LevelCreator: the main camera with its
// limits, the UI cameras, the touch plane, one object with GameManagerGrid + LevelCreator +
// CommandHistory, the editor's buttons (play, stop, the node and cannon buttons dragged from),
// the tool selection, the state templates (edit object, pan, grouped object, cannon with its
// CannonUI, wall), the node/stick prefabs and environments of a BuildManager with the basketball
// and ragdoll goal templates, the level reader that loads a level as editable, the task-set menu,
// and the play-mode objects: a GameManager that never starts (the readers and menus look to it)
// and its task pipe. Buttons: `click LevelCreator ToolNodeClicked|ToolWallClicked|
// ToolSelectClicked|ToolCameraClicked|UndoClicked|PlayLevel|NewLevelClicked|AddBasketball|
// AddRagDoll|LevelSelector`, `click NodeButton|CannonButton|TaskSet(Clone)#N OnClick`.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The play scene records the tool uses of a level played from the editor as hints.</summary>
	static void HintRecording()
	{
		Add<HintRecord>(Make("HintRecord"));
	}

	static void BuildCreator()
	{
		Camera cam = MainCamera();
		Transform ui = UIRoot();
		Camera uiCam = UICam("Camera", ui), uiCam2 = UICam("Camera2", ui);
		BoxCollider touchCollider = TouchPlane();

		GameObject lcGo = Make("LevelCreator");
		GameManagerGrid grid = Add<GameManagerGrid>(lcGo);
		LevelCreator creator = Add<LevelCreator>(lcGo);
		Add<CommandHistory>(lcGo);
		TaskManager taskManager = Add<TaskManager>(Make("TaskManager"));
		Add<CreatorManager>(Make("CreatorManager")).stickMaterial = StickMaterial.None;
		ToolSelection selection = Tools();

		BuildManager build = Add<BuildManager>(Make("BuildManager"));
		Constructs(build);
		// A new level stands in the green environment.
		build._envGreen.SetActive(true);
		build.basketball = GoalObject("Basketball", "Ball");
		build.ragdoll = GoalObject("RagDoll", "Doll");
		GameObject wall = WallTemplate();

		GameObject editorObjects = Make("EditorObjects"), play = Make("PlayModeObjects");
		GameObject gmGo = Make("GameManager", play.transform);
		GameManager gm = Add<GameManager>(gmGo);
		gm.enabled = false;
		gm.taskManager = taskManager;
		GameObject hud = Make("HUD", play.transform);
		Add<UIAnchor>(hud);
		gm.taskPipe = Add<TaskPipe>(Make("TaskPipe", hud.transform));
		gm.taskPipe.smiley = Make("Smiley", gm.taskPipe.transform);
		gm.taskPipe.frowney = Make("Frowney", gm.taskPipe.transform);

		LevelRead read = Add<LevelRead>(Make("LevelReaderToEditor"));
		read.gameManager = gm;
		read.buildManager = build;
		read.levelEditorManager = grid;
		read.creator = creator;
		read.toolSelection = selection;
		read.playCamera = cam;
		read.wallPrefab = wall;

		grid.cam = cam;
		grid.touchCollider = touchCollider;
		grid.UICamera = uiCam;
		grid.UICamera2 = uiCam2;
		grid.buildManager = build;
		grid.nodePrefab = build.woodConstruct.transform.Find("_Node").gameObject;
		grid.stickPrefab = build.woodConstruct.transform.Find("_Stick").gameObject;
		grid.aimCyl = Make("AimCylinder");
		grid.aimCylinder = Add<AimCylinder>(Inactive(grid.aimCyl));
		grid.aimCylinder.targetPosition = Make("AimTarget").transform;
		grid.editorObjects = editorObjects;
		grid.playModeObjects = play;
		grid.trash = Make("Trash");
		grid.stateEditObject = State<StateEditObject>();
		grid.statePanZoom = State<StatePanZoom>();
		grid.stateGroupObject = State<StateGroupObject>();
		grid.stateBuildWall = State<StateBuildWall>();
		grid.stateBuildWall.wallPrefab = wall;
		grid.stateEditCannon = EditCannon();

		GameObject panel = Make("EditorUI", uiCam.transform);
		grid.settingsUI = Inactive(Make("Settings", panel.transform));
		grid.stickCount = Add<UILabel>(Make("StickCount", panel.transform));
		grid.coordinateView = Add<UILabel>(Make("Coordinates", panel.transform));
		CoordinateView cv = Add<CoordinateView>(grid.coordinateView.gameObject);
		cv.label = grid.coordinateView;
		cv.manager = grid;
		DragButton("NodeButton", panel.transform, lcGo, NodeGroup());
		DragButton("CannonButton", panel.transform, lcGo, CannonTemplate());

		creator.touchCollider = touchCollider;
		creator.cam = cam;
		creator.manager = grid;
		creator.toolselection = selection.gameObject;
		creator.disableInPlayMode = new[] { panel };
		creator.levelReader = Add<LevelRead>(gmGo);
		creator.levelReaderToEditor = read;
		creator.btnPlay = Make("Play", panel.transform);
		creator.btnStop = Make("Stop", uiCam.transform);
		creator.nameLabel = Add<UILabel>(Make("Name", panel.transform));
		creator.authorLabel = Add<UILabel>(Make("Author", panel.transform));
		creator.taskManager = taskManager;
		creator.selector = TaskSetMenu(uiCam);
		CreatorHelpers(lcGo, uiCam);
	}

	/// <summary>A button on the editor's bar that, pressed, hands its target to GameManagerGrid.ToolButtonDown for dragging in.</summary>
	static void DragButton(string name, Transform parent, GameObject manager, GameObject target)
	{
		GameObject go = Make(name, parent);
		Add<CreatorToolButton>(go).Target = target;
		ButtonMessage(go, manager, "ToolButtonDown");
	}

	/// <summary>A free node, dragged in as a grouped object: editor nodes have no body.</summary>
	static GameObject NodeGroup()
	{
		GameObject go = Make("Node");
		go.layer = 30;
		Add<GroupedObject>(go);
		Add<Node>(go);
		go.AddComponent<BoxCollider>();
		Make("NodeSprite", go.transform);
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>A cannon as the editor places it: its count of bullets, and the cannon itself, which does not run in the editor.</summary>
	static GameObject CannonTemplate()
	{
		GameObject go = Make("Cannon");
		go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
		CannonObject c = Add<CannonObject>(go);
		c.bullets = 1;
		c.type = "NORMAL";
		c.cannon = Add<Cannon>(Make("CannonBody", go.transform));
		c.cannon.toolname = ToolName.CannonTnt;
		c.cannon.enabled = false;
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>The cannon state's template, holding its CannonUI: the bullet count with + and -, delete and move.</summary>
	static StateEditCannon EditCannon()
	{
		GameObject go = Make("StateEditCannon");
		StateEditCannon s = Add<StateEditCannon>(go);
		s.ui = Add<CannonUI>(Make("CannonUI", go.transform));
		s.ui.s = s;
		s.ui.cc = Add<CountControl>(Make("CannonCount", s.ui.transform));
		s.ui.cc.text = Add<UILabel>(Make("Count", s.ui.cc.transform));
		s.ui.cc.plusBtn = Make("Plus", s.ui.cc.transform);
		s.ui.cc.minusBtn = Make("Minus", s.ui.cc.transform);
		Make("Delete", s.ui.transform);
		Make("Move", s.ui.transform);
		Engine.MakePrefab(go);
		return s;
	}

	/// <summary>A goal object's template (Basketball or RagDoll): the object, and 10 to its right the goal trigger waiting for it.</summary>
	static GameObject GoalObject(string name, string part)
	{
		GameObject go = Make(name);
		GameObject obj = Make(part, go.transform);
		obj.AddComponent<BoxCollider>();
		Rigidbody body = obj.AddComponent<Rigidbody>();
		GameObject trigger = Make("Goal", go.transform);
		trigger.transform.localPosition = new Vector3(10, 0, 0);
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		TaskObjectGoal goal = Add<TaskObjectGoal>(trigger);
		goal.objects.Add(obj);
		goal.objectTaskPrefabName = name;
		if (name == "Basketball")
		{
			Basketball b = Add<Basketball>(go);
			b.ball = obj;
			b.taskObjectGoal = goal;
		}
		else
		{
			Ragdoll r = Add<Ragdoll>(go);
			r.doll = obj;
			r.mainBody = body;
			r.bodyMaterial = new Material { name = "ragdollBody" };
			r.taskObjectGoal = goal;
		}
		Engine.MakePrefab(go);
		return go;
	}

	/// <summary>The task-set menu (LevelCreator's selector, shown by LevelSelector): a button template per goal that sends itself to TaskSetClicked.</summary>
	static GameObject TaskSetMenu(Camera uiCam)
	{
		GameObject go = Inactive(Make("TaskSetMenu", uiCam.transform));
		LSEditorMenu menu = Add<LSEditorMenu>(go);
		GameObject t = Inactive(Make("TaskSet", go.transform));
		TaskSet ts = Add<TaskSet>(t);
		ts.checkedSprite = Add<UISprite>(Make("Checked", t.transform));
		ts.bg = Add<UISprite>(Make("Bg", t.transform));
		ts.iconsprite = Add<UISprite>(Make("Icon", t.transform));
		ButtonMessage(t, go, "TaskSetClicked");
		menu.template = t;
		return go;
	}
}
