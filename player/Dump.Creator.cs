// The player's `dump` of the level editor: the level's name, tool, active state and what undo
// would undo, the camera, the environment, the nodes, sticks, walls, cannons and goals being
// edited; in a play scene, the hints recorded so far.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	/// <summary>
	/// Hints are written before the grid lookup, so a play scene that has a hint recorder but no
	/// editor grid still lists its hints; everything after needs a GameManagerGrid.
	/// </summary>
	static void Creator(StringBuilder sb)
	{
		// Each hint prints its tool, position and time with at most two decimals, so a time of 1.5
		// prints "1.5" and 2.0 prints "2".
		if (HintRecord.Instance != null && HintRecord.Instance.recordedHint != null)
			sb.AppendLine("hints recorded: " + string.Join(", ", HintRecord.Instance.recordedHint.Select(h => h.toolname + " at " + V(h.pos) + " t " + h.time.ToString("0.##"))));
		GameManagerGrid grid = Object.FindObjectOfType(typeof(GameManagerGrid)) as GameManagerGrid;
		// With no grid in the scene there is no editor, so the rest is skipped.
		if (grid == null) return;
		LevelCreator creator = grid.GetComponent<LevelCreator>();
		// The state reads "none" when there is no active state or its object is switched off
		// itself; otherwise it is the state's type name.
		sb.AppendLine("editor: level " + creator.lname + ", tool " + grid.toolMode + ", state " + (grid.activeState == null || !grid.activeState.gameObject.activeSelf ? "none" : grid.activeState.GetType().Name)
			+ ", undo " + grid.GetComponent<CommandHistory>().UndoDescription);
		sb.AppendLine("camera at " + V(grid.cam.transform.position) + ", environment " + string.Join(", ", Object.FindObjectsOfType(typeof(LevelEnviroment)).Select(e => e.name)));
		Transform objs = grid.editorObjects.transform;
		// The header and the list use the same filter (not null and active in the hierarchy), so
		// the count always matches the lines under it.
		sb.AppendLine("nodes " + grid.nodes.Count(n => n != null && n.gameObject.activeInHierarchy) + ":");
		foreach (Node n in grid.nodes.Where(n => n != null && n.gameObject.activeInHierarchy))
			sb.AppendLine("  node at " + V(n.transform.position) + ", " + n.connectedSticks.Count + " sticks");
		// Sticks, walls and cannons are searched only under the editor-objects holder, and without
		// the include-inactive flag, so switched-off ones are left out.
		Stick[] sticks = objs.GetComponentsInChildren<Stick>();
		sb.AppendLine("sticks " + sticks.Length + ":");
		foreach (Stick s in sticks)
			sb.AppendLine("  stick " + V(s.node1.transform.position) + " - " + V(s.node2.transform.position));
		WallBlock[] walls = objs.GetComponentsInChildren<WallBlock>();
		sb.AppendLine("walls " + walls.Length + ":");
		foreach (WallBlock w in walls)
			sb.AppendLine("  wall " + V(w.fromPos) + " to " + V(w.toPos));
		CannonObject[] cannons = objs.GetComponentsInChildren<CannonObject>();
		sb.AppendLine("cannons " + cannons.Length + ":");
		foreach (CannonObject c in cannons)
			sb.AppendLine("  cannon " + c.type + " at " + V(c.cannon.transform.position) + ", bullets " + c.bullets);
		// Goals are searched over the whole scene, not only under the editor-objects holder.
		TaskBase[] goals = Object.FindObjectsOfType(typeof(TaskBase)).Cast<TaskBase>().ToArray();
		sb.AppendLine("goals " + goals.Length + ":");
		// The hint count is left out when the goal's hint list is null, which keeps it apart from
		// an empty list ("hints 0").
		foreach (TaskBase t in goals)
			sb.AppendLine("  " + t.orderNumber + ". " + t.CodeString + (t.isActive ? ", active" : "") + (t.hints == null ? "" : ", hints " + t.hints.Count));
	}
}
