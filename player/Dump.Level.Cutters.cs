// The player's `dump` of the cutters: each chainsaw or laser in play with the distance it has run
// and its bar, and where the halves of cut sticks lie (middle, length, angle).
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Cutters(StringBuilder sb)
	{
		foreach (Cutter c in All<Cutter>())
		{
			CutterProgress bar = c.GetComponentsInChildren<CutterProgress>().FirstOrDefault();
			sb.AppendLine("  " + c.GetType().Name + " at " + V(c.transform.position) + " from " + V(c.firstPos) + ", ran " + c.dist.ToString("0.##") + " of " + c.maxDistance
				+ (bar != null ? ", bar " + bar.green.transform.localScale.x.ToString("0.00") : ""));
		}
		foreach (GameObject h in Engine.SceneObjects.Where(g => g.name == "HALF"))
			sb.AppendLine("  half at " + V(h.transform.position) + ", length " + (h.transform.localScale.y * 6).ToString("0.##") + ", angle " + h.transform.eulerAngles.z.ToString("0.#"));
	}
}
