// The play scene's cutters: the chainsaw's template (its blade and the distance bar that shrinks
// as the cut runs) and the laser cutter's, each its ToolInfo's itemPrefab, and the templates of
// the states GameManager copies when one is picked.
using UnityEngine;

public static partial class Scenes
{
	static void Cutters(GameManager gm, ToolSelection selection)
	{
		Cutter saw = CutterTemplate<Cutter>(selection, ToolName.CutterTool);
		Make("Blade", saw.root.transform);
		GameObject bar = Make("DistanceBar", saw.root.transform);
		bar.transform.localPosition = new Vector3(0, 1.5f, 0);
		CutterProgress progress = Add<CutterProgress>(bar);
		progress.cutter = saw;
		progress.green = Add<UISprite>(Make("Green", bar.transform));
		CutterTemplate<LaserCutter>(selection, ToolName.LaserCutter);
		Engine.MakePrefab(saw.gameObject);
		Engine.MakePrefab(selection.GetToolInfo(ToolName.LaserCutter).itemPrefab);
		gm.stateCutter = State<StateCutter>();
		gm.stateLaserCutter = State<StateLaserCutter>();
	}

	static T CutterTemplate<T>(ToolSelection selection, ToolName toolname) where T : Cutter
	{
		GameObject go = Make(toolname.ToString());
		T c = Add<T>(go);
		c.root = Make("Root", go.transform);
		selection.GetToolInfo(toolname).itemPrefab = go;
		return c;
	}
}
