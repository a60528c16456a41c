// The player's `dump` of a play scene: the level as the game built it (nodes, sticks and their
// joints, walls, environment, camera), its goals, the tool buttons, score and time.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	/// <summary>
	/// Formats with the invariant culture and at most two decimals; adding 0f turns -0 into +0, so
	/// (1.234, -0, 5) prints "(1.23, 0, 5)" and never "-0".
	/// </summary>
	static string V(Vector3 v) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x + 0f, v.y + 0f, v.z + 0f); }

	/// <summary>
	/// Gives "none" for a missing body, the body's object name when it has no Node, and "node" with
	/// the node's id otherwise.
	/// </summary>
	static string NodeName(Rigidbody body)
	{
		Node n = body == null ? null : body.GetComponent<Node>();
		return n == null ? (body == null ? "none" : body.name) : "node " + n._ID;
	}

	/// <summary>
	/// Needs a GameManager with a level reader, camera and tool panel; an early return here also
	/// skips every later part (Goals down to ToolboxState), since this method calls them at its
	/// end.
	/// </summary>
	static void Level(StringBuilder sb)
	{
		GameManager gm = GameManager.Instance;
		LevelRead read = gm == null ? null : gm.levelRead;
		if (read == null || gm.cam == null || gm.toolPanel == null) return;
		// A negative original stick count is flagged as "not loaded".
		sb.AppendLine("level " + gm.levelName + (gm.originalStickCount < 0 ? " (not loaded)" : "") + ", environment " + gm.environment
			+ (read.loadedEnviroment != null ? " (" + read.loadedEnviroment.name + ")" : "") + ", limit " + gm.limit + ", groundY " + gm.groundY);
		Camera cam = gm.cam;
		CameraLimits cl = cam.GetComponent<CameraLimits>();
		sb.AppendLine("camera at " + V(cam.transform.position) + " rotation " + V(cam.transform.eulerAngles) + " fov " + cam.fieldOfView + (cl == null ? "" : ", limits " + V(cl.min) + " to " + V(cl.max)));
		sb.AppendLine("nodes " + gm.nodes.Count + ":");
		foreach (Node n in gm.nodes.Where(n => n != null))
			sb.AppendLine("  node " + n._ID + " " + n.type + " " + n.GetType().Name + " " + n.stickMaterial + " at " + V(n.transform.position) + ", " + n.connectedSticks.Count + " sticks");
		// The header sets the current stick list's size beside the original stick count.
		sb.AppendLine("sticks " + gm.sticks.Count + " (of " + gm.originalStickCount + "):");
		// Each HingeJoint on the stick is listed by the body it connects to, named through
		// NodeName.
		foreach (Stick s in gm.sticks.Where(s => s != null))
			sb.AppendLine("  stick " + s.stickMaterial + " node " + s.node1._ID + " - node " + s.node2._ID + (s.isInvalid ? " invalid" : "") + ", joints to "
				+ string.Join(", ", s.GetComponents<HingeJoint>().Select(h => NodeName(h.connectedBody))));
		sb.AppendLine("walls " + read.walls.Count(w => w != null) + ":");
		foreach (WallBlock w in read.walls.Where(w => w != null))
			sb.AppendLine("  " + w.name + " " + V(w.fromPos) + " to " + V(w.toPos));
		// A group's outline is the middle of its strip mesh ("Vector wall"): each quad runs r[i], r[i+1], l[i+1], l[i].
		foreach (WallBlock g in Object.FindObjectsOfType(typeof(WallBlock)).Cast<WallBlock>().Where(g => g.GetComponent<Collider>() == null))
		{
			// Wall groups are the WallBlocks without a Collider; a group with no mesh named
			// "Vector…" gets an empty vertex array and so prints no points.
			MeshFilter strip = g.GetComponentsInChildren<MeshFilter>().FirstOrDefault(m => m.name.StartsWith("Vector"));
			Vector3[] v = strip == null ? new Vector3[0] : strip.sharedMesh.vertices;
			// Each quad gives the midpoint of its vertices 0 and 3 (r[i], l[i]); integer division
			// drops a trailing partial quad. For example, 8 vertices make 2 quads, with points
			// from v0/v3 and v4/v7.
			var points = Enumerable.Range(0, v.Length / 4).Select(i => (v[4 * i] + v[4 * i + 3]) / 2).ToList();
			// The last quad's far edge (r[i+1], l[i+1] at v[n-3], v[n-2]) closes the outline; for
			// 8 vertices that is v5/v6, giving 3 points in all.
			if (v.Length >= 4) points.Add((v[v.Length - 3] + v[v.Length - 2]) / 2);
			// A group counts as closed when any child mesh is named "extruded".
			bool closed = g.GetComponentsInChildren<MeshFilter>().Any(m => m.sharedMesh != null && m.sharedMesh.name == "extruded");
			// z is zeroed, so only the outline's x and y show.
			sb.AppendLine("  wall group" + (closed ? " (closed)" : "") + ": " + string.Join(" ", points.Select(p => V(new Vector3(p.x, p.y, 0)))));
		}
		TaskManager tm = gm.GetTaskManager();
		// A null task list counts as 0 goals, and no goal lines follow.
		sb.AppendLine("goals " + (tm.tasks == null ? 0 : tm.tasks.Count) + ":");
		if (tm.tasks != null)
			foreach (TaskBase t in tm.tasks)
				sb.AppendLine("  " + t.orderNumber + ". " + t.CodeString + (t.toolcount > 0 ? ", " + t.toolname + " x" + t.toolcount : "") + (t.timeLimit > 0 ? ", time left " + t.GetTimeText() : "")
					+ (t.isActive ? ", active" : "") + (t.failed ? ", failed" : "") + (t.completion >= 1 ? ", completed" : ""));
		sb.AppendLine("tools " + gm.toolButtons.Count + ":");
		foreach (ToolButton b in gm.toolButtons)
			sb.AppendLine("  " + b.name + " " + b.toolInfo.toolname + " x" + b.toolInfo.count + " sprite " + b.sprite.spriteName + (b.toolInfo.toolStatus.isLocked ? " (locked)" : ""));
		sb.AppendLine("score " + gm.score.ToString("0.#") + "%, time " + gm.time.ToString("0.00") + " s, state " + GameStateHelper.State);
		// These run in this fixed order; each one checks its own singletons and returns quietly
		// when they are missing.
		Goals(sb, gm);
		Bombs(sb, gm);
		Cannons(sb, gm);
		Cutters(sb);
		Achievements(sb);
		ToolboxState(sb);
	}
}
