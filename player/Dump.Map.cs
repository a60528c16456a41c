// The player's `dump` of the map: each level with its button, stars and lock, the duke, the stars
// view, and while the blueprint is open the plan (its lines while they are drawn, the camera's
// framing, the grabbed image), the goal icons in grid order and the buttons shown.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Map(StringBuilder sb)
	{
		MapManager map = MapManager.Instance;
		if (map == null || map.whiteLine == null) return;
		sb.AppendLine("map: current level " + (map.currentLevel + 1) + ", stars " + map.GetAllStarCount() + ", state " + GameStateHelper.State + (map.blueprintOn ? ", blueprint on" : ""));
		foreach (MapLevel l in map.mapLevels)
			sb.AppendLine("  level " + (l.levelNum + 1) + " " + l.levelName + " " + l.levelButton.spriteName + (map.IsLevelPlayable(l) ? "" : " (locked)") + ", stars " + l.starCount
				+ " [" + string.Join(" ", l.threeStars.Select(s => s.GetComponent<UISprite>().spriteName)) + "] at " + V(l.transform.position));
		sb.AppendLine("  duke on level " + (map.duke.currentLevel.levelNum + 1) + (map.duke.IsRunning ? ", running to level " + (map.currentLevel + 1) : "") + " at " + V(map.duke.transform.position) + " scale " + V(map.duke.transform.localScale));
		StarsView view = StarsView.Instance;
		if (view != null)
			sb.AppendLine("stars view " + (view.root.activeSelf ? "shown" : "hidden") + ": stars " + view.billsLabel.text + ", player level " + view.levelLabel.text + ", bar " + view.slider.sliderValue.ToString("0.##"));
		BlueprintRenderer br = BlueprintRenderer.Instance;
		if (br == null || !br.container.activeSelf) return;
		var drawn = br.holder.Cast<Transform>().GroupBy(t => t.name).Select(g => g.Count() + " " + g.Key);
		Texture2D image = br.vecCam.GetComponent<RenderCamera>().image;
		sb.AppendLine("blueprint: sheet " + (br.blueprint.gameObject.activeSelf ? "scale " + V(br.blueprint.sprite.transform.localScale) : "hidden") + ", drawn [" + string.Join(", ", drawn) + "], plan at "
			+ V(br.holder.position) + ", vector camera size " + br.vecCam.orthographicSize + (image != null ? ", image " + image.width + "x" + image.height : ""));
		foreach (TaskButton b in br.tasks.taskButtons.Where(b => b != null))
			sb.AppendLine("  goal " + b.name + " " + b.task.CodeString + " icon " + b.icon.spriteName + " \"" + b.label.text + "\"" + (b.star.activeSelf ? " ticked" : "") + " at " + V(b.transform.localPosition));
		sb.AppendLine("  buttons " + string.Join(" ", new[] { br.playButton, br.closeButton }.Where(b => b.activeSelf).Select(b => b.name)));
	}
}
