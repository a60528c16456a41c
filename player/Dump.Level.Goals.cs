// The player's `dump` of the goals and the level's end: balances and stars, the level's stored
// play, the goals panel's rows, the pipe's icons and the task bar, the HUD and the dialog.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	/// <summary>
	/// Only these five exact colours get names; pale red and pale green are built with the default
	/// alpha of 1, and any other colour falls back to the Color's own text.
	/// </summary>
	static string C(Color c) { return c == Color.white ? "white" : c == Color.green ? "green" : c == Color.red ? "red" : c == new Color(1f, 0.5f, 0.5f) ? "pale red" : c == new Color(0.5f, 1f, 0.5f) ? "pale green" : c.ToString(); }

	/// <summary>
	/// Level calls this right after its goal lines, with the same GameManager.
	/// </summary>
	static void Goals(StringBuilder sb, GameManager gm)
	{
		PlayInfos pi = PlayInfos.Instance;
		if (pi != null)
		{
			// A level with no stored play gives null, and the line then ends in empty brackets,
			// e.g. "completed []".
			PlayInfoStored ps = pi.GetPlayInfo(gm.levelName);
			sb.AppendLine("coins " + pi.GetCoins() + ", bills " + pi.GetBills() + ", stars " + pi.GetStars() + ", player level " + PlayInfos.playerLevel
				+ ", " + gm.levelName + " completed [" + (ps == null ? "" : string.Join(", ", ps.completedTasks)) + "]");
		}
		// Null rows are skipped; each row shows its label text and the label and background
		// colours by name.
		if (TaskPanel.Instance != null)
			foreach (TaskPanelTask r in TaskPanel.Instance.rows.Where(r => r != null))
				sb.AppendLine("  panel row " + r.task.CodeString + " \"" + r.taskLabel.text + "\" " + C(r.taskLabel.color) + ", bg " + C(r.bg.color) + (r.completeInd.gameObject.activeSelf ? ", done mark" : ""));
		if (gm.taskPipe != null)
		{
			// Null icons are skipped; positions are local to the icon's parent, whose name is
			// printed with it.
			foreach (GameObject icon in gm.taskPipe.generatedIcons.Where(i => i != null))
				sb.AppendLine("  icon " + icon.GetComponent<TaskButton>().task.CodeString + " in " + icon.transform.parent.name + (icon.activeSelf ? "" : " (hidden)") + " at " + V(icon.transform.localPosition));
			// These print the raw booleans, True or False.
			sb.AppendLine("  smiley " + gm.taskPipe.smiley.activeSelf + ", frowney " + gm.taskPipe.frowney.activeSelf);
		}
		foreach (TaskCompletedEffect e in All<TaskCompletedEffect>())
			sb.AppendLine("  completed effect of " + e.task.CodeString + (e.root.activeSelf ? " shown" : " hidden"));
		HUDManager hud = Object.FindObjectOfType(typeof(HUDManager)) as HUDManager;
		if (hud != null) sb.AppendLine("HUD next " + (hud.btnNext.activeSelf ? "shown" : "hidden"));
		LevelCompletedDialog d = gm.levelCompletedDialog;
		// The dialog is shown only while its object is switched on itself; the buttons part names
		// just the visible ones of next, replay and menu, separated by spaces.
		if (d != null && d.gameObject.activeSelf)
			sb.AppendLine("level completed dialog: " + d.titleLabel.text + ", goals " + d.starsLabel.text + ", coins " + d.coinsLabel.text + ", last goal " + (d.isActiveTaskCompleted ? "completed" : "failed")
				+ ", buttons " + string.Join(" ", new[] { d.btnNext, d.btnReplay, d.btnMenu }.Where(b => b.activeSelf).Select(b => b.name)));
	}
}
