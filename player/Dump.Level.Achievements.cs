// The player's `dump` of the achievements: each one's progress, and the open panel's rows in
// grid order with the done/total label.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Achievements(StringBuilder sb)
	{
		if (AchievementManager.Instance == null) return;
		sb.AppendLine("achievements: " + string.Join(", ", AchievementManager.Instance.achievements.Select(a => a.name + " " + a.currentStep + "/" + a.steps + (a.completed ? " completed" : ""))));
		AchievementPanel panel = AchievementPanel.Instance;
		if (panel == null || !panel.root.activeInHierarchy) return;
		sb.AppendLine("achievements panel \"" + panel.openLabel.text + "\":");
		foreach (Transform t in panel.template.transform.parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => -t.localPosition.y))
		{
			AchievementPanelObject o = t.GetComponent<AchievementPanelObject>();
			sb.AppendLine("  " + t.name + " at y " + t.localPosition.y + ": " + o.nameLabel.text + " - " + o.desc.text + ", icon " + o.icon.spriteName + " fill " + o.icon.fillAmount.ToString("0.##"));
		}
	}
}
