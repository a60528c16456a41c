// The play scene, level_scene_final (level_scene is the same): the main camera with its limits,
// the two UI cameras, the touch plane, the GameManager with its LevelRead and BuildManager (a
// construct of node and stick templates per material, the three environments, the wall
// template), the tool panel with its button templates, the tool selection (a ToolInfo per tool),
// the goals' TaskManager and TaskPanel, XmlValues and PlayInfos. --level names the level;
// GameManager.Start builds it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The level played when --level is not given.</summary>
	public const string DefaultLevel = "level_01";

	/// <summary>A component as the editor adds it: its serializer leaves no list, array or string field null.</summary>
	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (f.GetValue(c) != null || f.DeclaringType.Assembly == typeof(Component).Assembly) continue;
			if (t == typeof(string)) f.SetValue(c, "");
			else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
		}
		return c;
	}

	static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

	static Camera UICam(string name, Transform parent)
	{
		GameObject go = Make(name, parent);
		go.tag = "UICamera";
		go.transform.localPosition = new Vector3(0, 0, -10);
		Camera c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 1;
		c.nearClipPlane = -10;
		c.farClipPlane = 10;
		c.cullingMask = 1 << 9;
		return c;
	}

	/// <summary>The main camera over the level, with its limits.</summary>
	static Camera MainCamera()
	{
		GameObject camGo = Make("Main Camera");
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0, 5, -60);
		Camera cam = camGo.AddComponent<Camera>();
		cam.fieldOfView = 25;
		CameraLimits limits = Add<CameraLimits>(camGo);
		limits.min = new Vector3(-50, 0, -60);
		limits.max = new Vector3(50, 80, -60);
		return cam;
	}

	/// <summary>NGUI's root: pixel units scaled to the UI cameras' view, away from the level.</summary>
	static Transform UIRoot()
	{
		GameObject ui = Make("UI Root");
		ui.transform.position = new Vector3(1000, 0, 0);
		ui.transform.localScale = Vector3.one * (2f / 640f);
		return ui.transform;
	}

	/// <summary>The plane a press on the level hits.</summary>
	static BoxCollider TouchPlane()
	{
		GameObject touch = Make("TouchCollider");
		touch.tag = "touchcollider";
		touch.layer = 2;
		BoxCollider touchCollider = touch.AddComponent<BoxCollider>();
		touchCollider.size = new Vector3(2000, 2000, 0.01f);
		return touchCollider;
	}

	/// <summary>The tool selection: a ToolInfo per tool.</summary>
	static ToolSelection Tools()
	{
		ToolSelection selection = Add<ToolSelection>(Make("ToolSelection"));
		foreach (ToolName tn in Enum.GetValues(typeof(ToolName)))
		{
			if (tn == ToolName.None) continue;
			ToolInfo ti = Add<ToolInfo>(Make(tn.ToString(), selection.transform));
			ti.toolname = tn;
			ti.tooltype = tn.ToString();
		}
		return selection;
	}

	static void BuildLevel()
	{
		Camera cam = MainCamera();
		Transform ui = UIRoot();
		Camera uiCam = UICam("Camera", ui), uiCam2 = UICam("Camera2", ui);
		TouchPlane();

		Add<XmlValues>(Make("XmlValues"));
		TaskManager taskManager = Add<TaskManager>(Make("TaskManager"));
		ToolSelection selection = Tools();

		GameObject gmGo = Make("GameManager");
		GameManager gm = Add<GameManager>(gmGo);
		LevelRead read = Add<LevelRead>(gmGo);
		BuildManager build = Add<BuildManager>(gmGo);
		ToolPanel panel = ToolPanel(uiCam, gm, selection);
		gm.cam = cam;
		gm.UICamera = uiCam;
		gm.UICamera2 = uiCam2;
		gm.levelRead = read;
		gm.taskManager = taskManager;
		gm.toolPanel = panel;
		gm.levelName = Level ?? DefaultLevel;
		Goals(gm, uiCam);

		Constructs(build);

		read.gameManager = gm;
		read.toolPanel = panel;
		read.buildManager = build;
		read.toolSelection = selection;
		read.playCamera = cam;
		read.loadEnvironment = true;
		// LevelCreator writes world positions, so the play scene reads them as they are.
		read.factor = 1;
		read.reverse = false;
		read.normalizeNode = false;
		read.breakforce = read.breaktorque = 1500;
		read.greenWallSide = new Material { name = "greenWallSide" };
		read.greenWallTop = new Material { name = "greenWallTop" };
		read.greenWallFill = new Material { name = "greenWallFill" };
		read.wallPrefab = WallTemplate();
		Bombs(gm, selection);
		Cannons(gm, selection);
		Cutters(gm, selection);
		Achievements(uiCam);
		HintRecording();
		ToolboxUI(gm, uiCam, uiCam2);
		LevelHelpers(gm);
		LevelAds(uiCam);
		Tutorials(gm, uiCam);
		Effects(uiCam);
	}

	/// <summary>BuildManager's node and stick templates of each material (wood the one in use) and the three environments.</summary>
	static void Constructs(BuildManager build)
	{
		build.woodConstruct = Construct("Wood", StickMaterial.Wood);
		build.ironConstruct = Construct("Iron", StickMaterial.Iron);
		build.stoneConstruct = Construct("Stone", StickMaterial.Stone);
		build.iceConstruct = Construct("Ice", StickMaterial.Ice);
		build.activeConstruct = build.woodConstruct;
		build._envGreen = Environment("EnvironmentGreen");
		build._envDesert = Environment("EnvironmentDesert");
		build._envIce = Environment("EnvironmentIce");
	}

	/// <summary>The wall template: a block with its sprite.</summary>
	static GameObject WallTemplate()
	{
		GameObject wall = Make("WallBlock");
		WallBlock block = Add<WallBlock>(wall);
		wall.AddComponent<BoxCollider>();
		block.wallSprite = Make("WallSprite", wall.transform);
		Engine.MakePrefab(wall);
		return wall;
	}

	/// <summary>The node and stick templates of one material, as BuildManager looks them up by name.</summary>
	static GameObject Construct(string name, StickMaterial material)
	{
		GameObject c = Make(name + "Construct");
		NodeTemplate<Node>("_Node", material, c.transform);
		NodeTemplate<Node>("_StrongNode", material, c.transform);
		NodeTemplate<WeakNode>("_WeakNode", material, c.transform);
		FireNode fire = NodeTemplate<FireNode>("_FireNode", material, c.transform);
		fire.radius = 6;
		fire.force = 800;

		// A stick is 6 long at scale 1; its first hinge holds the end at node1, the second node2.
		GameObject s = Make("_Stick", c.transform);
		Add<Stick>(s).stickMaterial = material;
		s.AddComponent<Rigidbody>();
		s.AddComponent<BoxCollider>().size = new Vector3(0.5f, 6, 0.5f);
		s.GetComponent<Stick>().sprite = Make("StickSprite", s.transform);
		foreach (float y in new[] { 3f, -3f })
		{
			HingeJoint h = s.AddComponent<HingeJoint>();
			h.anchor = new Vector3(0, y, 0);
			h.axis = new Vector3(0, 0, 1);
		}
		Engine.MakePrefab(c);
		return c;
	}

	static T NodeTemplate<T>(string name, StickMaterial material, Transform parent) where T : Node
	{
		GameObject go = Make(name, parent);
		T n = Add<T>(go);
		n.stickMaterial = material;
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>();
		Make("NodeSprite", go.transform);
		return n;
	}

	/// <summary>An environment's scenery, off until a level picks it.</summary>
	static GameObject Environment(string name)
	{
		GameObject env = Make(name);
		LevelEnviroment le = Add<LevelEnviroment>(env);
		le.ground = Make("Ground", env.transform).transform;
		le.ground.localPosition = new Vector3(0, -1, 0);
		le.textureTop = new Texture2D(4, 4) { name = name + "Top" };
		le.textureFill = new Texture2D(4, 4) { name = name + "Fill" };
		le.textureSide = new Texture2D(4, 4) { name = name + "Side" };
		return Inactive(env);
	}

	/// <summary>The tool bar: a panel whose root holds the three button templates (plain, remote or triggered, triggered cannon).</summary>
	static ToolPanel ToolPanel(Camera uiCam, GameManager gm, ToolSelection selection)
	{
		GameObject go = Make("ToolPanel", uiCam.transform);
		go.transform.localPosition = new Vector3(0, -250, 10);
		ToolPanel panel = Add<ToolPanel>(go);
		panel.root = Make("Root", go.transform);
		panel.cam = uiCam;
		panel.manager = gm;
		panel.toolInfos = selection;
		panel.trashCan = Inactive(Make("TrashCan", go.transform));
		panel.toolTemplate = Button("ToolButton", panel.root.transform, uiCam);
		panel.toolTemplTrigger = Button("ToolButtonTrigger", panel.root.transform, uiCam);
		GameObject detonate = Make("Detonate", panel.toolTemplTrigger.transform);
		ButtonDetonate bd = Add<ButtonDetonate>(detonate);
		bd.btn = panel.toolTemplTrigger.detonateBtn = Make("Button", detonate.transform);
		bd.border = Make("Border", detonate.transform);
		panel.toolTemplTrigCannon = Button("ToolButtonTrigCannon", panel.root.transform, uiCam);
		GameObject trigger = Make("Trigger", panel.toolTemplTrigCannon.transform);
		Add<ButtonTriggerCannon>(trigger).btn = Make("Button", trigger.transform);
		foreach (ToolButton b in new[] { panel.toolTemplate, panel.toolTemplTrigger, panel.toolTemplTrigCannon })
			Inactive(b.gameObject);
		return panel;
	}

	static ToolButton Button(string name, Transform parent, Camera uiCam)
	{
		GameObject go = Make(name, parent);
		go.layer = 9;
		go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		ToolButton b = Add<ToolButton>(go);
		b.UICamera = uiCam;
		Add<UISprite>(Make("Sprite (toolIcon_background)", go.transform));
		b.sprite = Add<UISprite>(Make("Sprite (toolIcon)", go.transform));
		b.selectedSprite = Add<UISprite>(Make("Selected", go.transform));
		b.lockSprite = Add<UISprite>(Make("Lock", go.transform));
		b.countLabel = Add<UILabel>(Make("Count", go.transform));
		b.border = Make("Border", go.transform);
		GameObject view = Make("RestockingView", go.transform);
		ToolButtonRestocking r = Add<ToolButtonRestocking>(view);
		r.fill = Add<UISlicedSprite>(Make("Fill", view.transform));
		r.etaLabel = Add<UILabel>(Make("Eta", view.transform));
		r.priceLabel = Add<UILabel>(Make("Price", view.transform));
		r.hurryPriceLabel = Add<UILabel>(Make("HurryPrice", view.transform));
		r.restock = Make("Restock", view.transform);
		r.restocking = Make("Restocking", view.transform);
		b.restockingView = Inactive(view);
		return b;
	}
}
