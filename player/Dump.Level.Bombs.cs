// The player's `dump` of the explosives: where each tool button is on screen (for `mouse`), the
// picked tool, the bombs in the level, the detonate buttons, the trash can, the sticks a cutter
// bomb highlights and the halves of cut sticks.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Bombs(StringBuilder sb, GameManager gm)
	{
		Vector3 S(Vector3 world) { Vector3 p = gm.UICamera.WorldToScreenPoint(world); return new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), 0); }
		sb.AppendLine("tool buttons on screen: " + string.Join(", ", gm.toolButtons.Select(b => b.toolInfo.toolname + " " + V(S(b.transform.position)))));
		sb.AppendLine("active tool " + (gm.activeTool == null ? "none" : gm.activeTool.toolname.ToString()) + ", last placed " + (gm.activeToolGO == null ? "none" : gm.activeToolGO.name)
			+ ", trash can " + (ToolPanel.Instance != null && ToolPanel.Instance.trashCan.activeSelf ? "shown" : "hidden"));
		foreach (Bomb b in All<Bomb>(true))
		{
			TimedProgress bar = b.GetComponentsInChildren<TimedProgress>(true).FirstOrDefault();
			sb.AppendLine("  bomb " + b.toolname + " at " + V(b.transform.position) + (b.gameObject.activeSelf ? "" : " (inactive)") + (b.dummy ? " dummy" : "")
				+ (b.time > 0 ? ", time " + b.time.ToString("0.00") : "") + (bar != null && bar.gameObject.activeInHierarchy ? ", bar " + bar.green.transform.localScale.x.ToString("0.00") : ""));
		}
		foreach (ButtonDetonate d in All<ButtonDetonate>())
			sb.AppendLine("  detonate " + d.toolname + ": button " + (d.btn.activeSelf ? "shown" : "hidden") + ", " + d.bombsToDetonate.Count + " queued");
		sb.AppendLine("highlighted sticks: " + string.Join(", ", gm.sticks.Where(s => s != null && s.highlight).Select(s => "node " + s.node1._ID + " - node " + s.node2._ID))
			+ "; inactive sticks: " + gm.sticks.Count(s => s != null && !s.gameObject.activeSelf)
			+ "; halves: " + Engine.SceneObjects.Count(g => g.name == "HALF"));
	}
}
