// The map's online part: AzureManager (its end point through the player's --map), FacebookManager,
// the login panel with its blocker (and the rate-us panel it gives way to), and the high-score
// panel with its row template, opened by the HighScoreButton. Buttons: `click FacebookLoginPanel
// LoginPressed`, `click HighScoreButton OnClick`, `click HighScorePanel ClosePressed`.
using UnityEngine;

public static partial class Scenes
{
	static void MapOnline(Transform ui)
	{
		AzureManager azure = Add<AzureManager>(Make("AzureManager"));
		azure.AzureEndPoint = Settings.Mapped(azure.AzureEndPoint);
		Add<FacebookManager>(Make("FacebookManager"));

		FacebookLoginPanel login = Add<FacebookLoginPanel>(Make("FacebookLoginPanel", ui));
		login.root = Make("Root", login.transform);
		login.blocker = Make("Blocker", ui);
		login.ratePanel = Add<RateUsPanel>(Make("RateUsPanel", ui));
		login.ratePanel.root = Inactive(Make("Root", login.ratePanel.transform));

		HighScorePanel scores = Add<HighScorePanel>(Make("HighScorePanel", ui));
		scores.root = Make("Root", scores.transform);
		scores.bg = Inactive(Make("Bg", ui));
		scores.levelLabel = Add<UILabel>(Make("Level", scores.root.transform));
		scores.topTrans = Make("Top", scores.root.transform).transform;
		scores.topTrans.localPosition = new Vector3(0, 300, 0);
		Transform bottom = Make("Bottom", scores.root.transform).transform;
		bottom.localPosition = new Vector3(0, -300, 0);
		GameObject grid = Make("Grid", scores.root.transform);
		grid.transform.localPosition = new Vector3(0, 260, 0);
		UIGrid layout = Add<UIGrid>(grid);
		layout.arrangement = UIGrid.Arrangement.Vertical;
		layout.cellHeight = 60;
		HighScoreObject row = Add<HighScoreObject>(Inactive(Make("HighScoreObject", grid.transform)));
		row.root = row.gameObject;
		row.pic = Make("Picture", row.transform);
		row.pic.AddComponent<MeshRenderer>();
		row.nameLabel = Add<UILabel>(Make("Name", row.transform));
		row.starsLevel = Add<UILabel>(Make("LevelStars", row.transform));
		row.starsLevelAll = Add<UILabel>(Make("Stars", row.transform));
		row.topLimit = scores.topTrans;
		row.downLimit = bottom;
		scores.scoreTemplate = row;
		UIButton("HighScoreButton", ui, scores.gameObject, "Show");
	}
}
