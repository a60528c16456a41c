// The play scene's achievements: the AchievementManager with one child per achievement, and the
// achievements panel (a grid of rows cloned from its row template) opened by the achievements
// button (`click AchievementsButton OnClick`: it activates the panel and sends ShowAchievements)
// and closed by its close button (`click AchievementsClose OnClick`).
using UnityEngine;

public static partial class Scenes
{
	static void Achievements(Camera uiCam)
	{
		AchievementManager manager = Add<AchievementManager>(Make("AchievementManager"));
		// Each call adds a child under the manager and appends its component to
		// manager.achievements, so the list follows this call order. The first four get 0 steps;
		// the two AchievementToolCount entries get 10 steps, and their tool field is set on the
		// returned component: Tnt for Bomber, CannonTnt for Gunner.
		Achievement<AchievementTaskStrike>(manager, "TaskStrike", "Task Strike", "Complete two goals in a row", "taskIcon_star", 0);
		Achievement<AchievementSpeedyGonzales>(manager, "Speedy", "Speedy", "Finish a timed goal with half its time left", "taskIcon_watch", 0);
		Achievement<AchievementHoleInOne>(manager, "HoleInOne", "Hole in One", "Finish a ball goal with one tool", "taskIcon_basketball", 0);
		Achievement<AchievementJobWellDone>(manager, "JobWellDone", "Job Well Done", "Finish every goal of a level", "toolIcon_star", 0);
		Achievement<AchievementToolCount>(manager, "Bomber", "Bomber", "Plant 10 bombs", "toolIcon_instantBomb", 10).tool = ToolName.Tnt;
		Achievement<AchievementToolCount>(manager, "Gunner", "Gunner", "Shoot 10 cannons", "toolIcon_triggeredCannon", 10).tool = ToolName.CannonTnt;

		// The button sits at (380, 250, 10) under the UI camera, on layer 9, with an 80 x 80
		// collider to receive taps.
		GameObject button = Make("AchievementsButton", uiCam.transform);
		button.transform.localPosition = new Vector3(380, 250, 10);
		button.layer = 9;
		button.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		// This label is a child of the button but is handed to the panel as openLabel.
		UILabel openLabel = Add<UILabel>(Make("Label", button.transform));

		AchievementPanel panel = Add<AchievementPanel>(Make("AchievementPanel", uiCam.transform));
		panel.openLabel = openLabel;
		panel.root = Make("Root", panel.transform);
		UIGrid grid = Add<UIGrid>(Make("Grid", panel.root.transform));
		// A vertical grid with cellHeight 80 lays out the rows 80 apart. The single row under the
		// grid becomes the panel's template.
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 80;
		AchievementPanelObject row = Add<AchievementPanelObject>(Make("AchievementRow", grid.transform));
		row.icon = Add<UISprite>(Make("Icon", row.transform));
		row.iconGhost = Add<UISprite>(Make("IconGhost", row.transform));
		row.nameLabel = Add<UILabel>(Make("Name", row.transform));
		row.desc = Add<UILabel>(Make("Desc", row.transform));
		panel.template = row;
		GameObject close = Make("AchievementsClose", panel.root.transform);
		close.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
		// The close button sends ClosePressed to the panel object, not to the root it sits under.
		ButtonMessage(close, panel.gameObject, "ClosePressed");

		Add<UIButtonActivate>(button).target = panel.gameObject;
		ButtonMessage(button, panel.gameObject, "ShowAchievements");
	}

	/// <summary>
	/// Returns the typed component so a caller can set fields only that subtype has, as the tool
	/// counters do with tool.
	/// </summary>
	static T Achievement<T>(AchievementManager manager, string name, string achname, string description, string icon, int steps) where T : AchievementBase
	{
		T a = Add<T>(Make(name, manager.transform));
		a.achname = achname;
		a.description = description;
		a.iconName = icon;
		a.steps = steps;
		manager.achievements.Add(a);
		return a;
	}
}
