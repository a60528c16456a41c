// The play scene's explosives: a bomb template for each bomb tool (the ToolInfo's itemPrefab the
// states take from the spawn pool), with its fuse, time bar or cut-line thrower, and the templates
// of the states GameManager copies when a bomb is picked or moved.
using UnityEngine;

public static partial class Scenes
{
	static void Bombs(GameManager gm, ToolSelection selection)
	{
		BombTimed(selection, ToolName.Tnt, 0);
		BombTimed(selection, ToolName.TimedTnt, 3).progress = TimeBar(selection.GetToolInfo(ToolName.TimedTnt).itemPrefab);
		BombTimed(selection, ToolName.RemoteTnt, 0);
		BombTimed<Nuke>(selection, ToolName.Nuke, 0, 30, 3000);
		CutterBomb(selection, ToolName.CutterTnt);
		CutterBomb(selection, ToolName.TimedCutterTnt).progress = TimeBar(selection.GetToolInfo(ToolName.TimedCutterTnt).itemPrefab);
		CutterBomb(selection, ToolName.RemoteCutterTnt);
		foreach (ToolName tn in new[] { ToolName.Tnt, ToolName.TimedTnt, ToolName.RemoteTnt, ToolName.Nuke, ToolName.CutterTnt, ToolName.TimedCutterTnt, ToolName.RemoteCutterTnt })
			Engine.MakePrefab(selection.GetToolInfo(tn).itemPrefab);
		gm.stateInsertBomb = State<StateInsertBomb>();
		gm.stateMoveTool = State<StateMoveTool>();
	}

	static T State<T>() where T : StateBase
	{
		GameObject go = Make(typeof(T).Name);
		T s = Add<T>(go);
		Engine.MakePrefab(go);
		return s;
	}

	/// <summary>A bomb template of toolname, set as its ToolInfo's item: a box to press, and the bomb.</summary>
	static T Bomb<T>(ToolSelection selection, ToolName toolname, float time) where T : Bomb
	{
		GameObject go = Make("Bomb" + toolname);
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1);
		T b = Add<T>(go);
		b.toolname = toolname;
		b.time = time;
		selection.GetToolInfo(toolname).itemPrefab = go;
		return b;
	}

	static BombTimed BombTimed(ToolSelection selection, ToolName toolname, float time)
	{
		return BombTimed<BombTimed>(selection, toolname, time, 5, 800);
	}

	static T BombTimed<T>(ToolSelection selection, ToolName toolname, float time, float reach, float force) where T : BombTimed
	{
		T b = Bomb<T>(selection, toolname, time);
		b.reach = reach;
		b.force = force;
		b.fuseParticle = Inactive(Make("Fuse", b.transform));
		return b;
	}

	/// <summary>A cutter bomb: its sprite, and the thrower of what lies on its cut line.</summary>
	static BombRemote CutterBomb(ToolSelection selection, ToolName toolname)
	{
		BombRemote b = Bomb<BombRemote>(selection, toolname, 2);
		b.reach = 6;
		b.force = 800;
		b.sprite = Make("Sprite", b.transform);
		b.predictor = Add<TrajectoryPrediction>(Make("Prediction", b.transform));
		b.predictor.bomb = b.transform;
		return b;
	}

	/// <summary>The time bar over a timed bomb: a green bar 1 wide that shrinks with the time left.</summary>
	static TimedProgress TimeBar(GameObject bomb)
	{
		GameObject go = Make("TimeBar", bomb.transform);
		go.transform.localPosition = new Vector3(0, 1.5f, 0);
		TimedProgress p = Add<TimedProgress>(go);
		p.bomb = bomb.GetComponent<Bomb>();
		p.green = Add<UISprite>(Make("Green", go.transform));
		return p;
	}
}
