// The play scene's goals and level end: PlayInfos with its star limits, the goals panel with its
// row template, the task pipe with its icon template and faces, the task bar, the HUD and the
// level-completed dialog with their next/replay/menu buttons (pressed with `click GameManager
// NextLevel|ResetLevel|BackToMenu`), and the ragdoll and basketball goals' templates.
using UnityEngine;

public static partial class Scenes
{
	static void Goals(GameManager gm, Camera uiCam)
	{
		StarLimits();

		TaskPanel panel = Add<TaskPanel>(Make("TaskPanel", uiCam.transform));
		panel.transform.localPosition = new Vector3(-250, 200, 10);
		panel.root = Make("Root", panel.transform);
		panel.taskTemplate = TaskRow(true);

		TaskPipe pipe = Add<TaskPipe>(Make("TaskPipe", uiCam.transform));
		pipe.transform.localPosition = new Vector3(250, 200, 10);
		pipe.smiley = Make("Smiley", pipe.transform);
		pipe.frowney = Make("Frowney", pipe.transform);
		GameObject icon = Make("TaskIcon");
		icon.AddComponent<BoxCollider>();
		pipe.taskUITemplate = TaskButtonTemplate(icon).gameObject;
		gm.taskPipe = pipe;

		TaskBar bar = Add<TaskBar>(Make("TaskBar", pipe.transform));
		bar.gameManager = gm;
		bar.startPos = Make("StartPos", bar.transform).transform;
		bar.grid = Add<UIGrid>(Make("Grid", bar.transform));
		bar.grid.transform.localPosition = new Vector3(130, 70, 10);
		bar.grid.cellWidth = 60;

		HUDManager hud = Add<HUDManager>(Make("HUD", uiCam.transform));
		hud.gameManager = gm;
		hud.btnNext = Make("Next", hud.transform);
		hud.btnReplay = Make("Replay", hud.transform);
		hud.btnMenu = Make("Menu", hud.transform);

		LevelCompletedDialog dialog = Add<LevelCompletedDialog>(Make("LevelCompletedDialog", uiCam.transform));
		dialog.uiDuke = Make("Duke", dialog.transform);
		dialog.titleLabel = Add<UILabel>(Make("Title", dialog.transform));
		dialog.starsLabel = Add<UILabel>(Make("Stars", dialog.transform));
		dialog.coinsLabel = Add<UILabel>(Make("Coins", dialog.transform));
		dialog.btnNext = Make("Next", dialog.transform);
		dialog.btnReplay = Make("Replay", dialog.transform);
		dialog.btnMenu = Make("Menu", dialog.transform);
		gm.levelCompletedDialog = Inactive(dialog.gameObject).GetComponent<LevelCompletedDialog>();

		// The ragdoll and basketball goals' objects (Scenes.Level.Cannons.cs).
		gm.GetComponent<BuildManager>().ragdoll = RagdollTemplate();
		gm.GetComponent<BuildManager>().basketball = BasketballTemplate();
	}

	/// <summary>PlayInfos with the stars each rank needs.</summary>
	static void StarLimits()
	{
		Add<PlayInfos>(Make("PlayInfos")).levelStarLimits.AddRange(new[] { 0, 5, 10, 20, 40, 70, 110, 160, 220, 300 });
	}

	/// <summary>The goals panel's row template: its sprites, the goal and its localized description; dimmed, also the dim mark it hides once the goal is done.</summary>
	static TaskPanelTask TaskRow(bool dimmed)
	{
		GameObject row = Make("TaskPanelTask");
		TaskPanelTask task = Add<TaskPanelTask>(row);
		task.root = row;
		task.bg = Add<UISprite>(Make("Bg", row.transform));
		task.icon = Add<UISprite>(Make("Icon", row.transform));
		task.completeInd = Add<UISprite>(Make("CompleteInd", row.transform));
		if (dimmed) task.completeIndDim = Add<UISprite>(Make("CompleteIndDim", row.transform));
		task.taskLabel = Add<UILabel>(Make("TaskLabel", row.transform));
		task.descLabel = Add<UILabel>(Make("DescLabel", row.transform));
		Add<UILocalize>(task.descLabel.gameObject);
		Engine.MakePrefab(row);
		return task;
	}

	/// <summary>A goal button's template on go: the part that animates, with the icon, label, background and star.</summary>
	static TaskButton TaskButtonTemplate(GameObject go)
	{
		TaskButton b = Add<TaskButton>(go);
		b.objectToAnimate = Make("Anim", go.transform);
		b.icon = Add<UISprite>(Make("Icon", b.objectToAnimate.transform));
		b.label = Add<UILabel>(Make("Label", b.objectToAnimate.transform));
		b.bg = Add<UISprite>(Make("Bg", b.objectToAnimate.transform));
		b.star = Make("Star", b.objectToAnimate.transform);
		Engine.MakePrefab(go);
		return b;
	}
}
