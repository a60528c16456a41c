// The player's `dump` of the tutorials: the one-time bubble (its state, text, finger, arrow, tool
// copy), the phase each phased tutorial shows, the helper peeking in, and the level script's
// bubbles and arrows that show.
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	/// <summary>
	/// With no Tutorial in the scene nothing is written, not even the level script's bubbles.
	/// </summary>
	static void Tutorials(StringBuilder sb)
	{
		Tutorial t = Object.FindObjectOfType(typeof(Tutorial)) as Tutorial;
		if (t == null) return;
		sb.AppendLine("tutorial " + t.state + (t.bubble.gameObject.activeSelf ? ", bubble \"" + t.bubble.label.text + "\"" : "") + (t.finger.activeSelf ? ", finger" : "")
			+ (t.arrow.activeSelf ? ", arrow" : "") + (t.toolPrefab.activeSelf ? ", tool copy" : ""));
		// Only top-level tutorials are listed, those whose parent is not a TutorialBase; nested
		// ones appear through Phases' inner step instead of on lines of their own.
		foreach (TutorialBase tb in Object.FindObjectsOfType(typeof(TutorialBase)).Cast<TutorialBase>().Where(b => b.transform.parent == null || b.transform.parent.GetComponent<TutorialBase>() == null))
			sb.AppendLine("  " + tb.name + Phases(tb));
		HelperGuy duke = Object.FindObjectOfType(typeof(HelperGuy)) as HelperGuy;
		if (duke != null) sb.AppendLine("  helper " + (duke.peaking ? "peeking in" : "away"));
		// The level script is the first MonoBehaviour whose type name starts with "lev_"; if there
		// are several, only that first one is reported.
		MonoBehaviour script = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name.StartsWith("lev_"));
		if (script == null) return;
		// Public instance fields are read by reflection, and each Component or GameObject's
		// transform is kept if it is a direct child of the script, switched on, and has an x scale
		// above 0.5. A child scaled to 0 is not listed.
		var shown = script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.GetValue(script) as Component ?? (f.GetValue(script) as GameObject)?.transform)
			.Where(c => c != null && c.transform.parent == script.transform && c.gameObject.activeSelf && c.transform.localScale.x > 0.5f).Select(c => c.name);
		sb.AppendLine("  " + script.GetType().Name + " shows [" + string.Join(", ", shown) + "]");
	}

	/// <summary>The phase shown, and the one its own phased tutorial shows.</summary>
	static string Phases(TutorialBase tb)
	{
		// The phase is the first active child; a tutorial with none says so.
		Transform on = tb.transform.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf);
		if (on == null) return " shows no phase";
		Tutorial_ShowBombUsage hand = on.GetComponent<Tutorial_ShowBombUsage>();
		// A bomb-usage phase reports its hand's local position, or "hidden" when the hand sprite
		// is off.
		if (hand != null) return " phase " + on.name + ", hand " + (hand.handSprite.gameObject.activeSelf ? "at " + V(hand.sprite.transform.localPosition) : "hidden");
		Tutorial_Tasks tasks = tb as Tutorial_Tasks;
		// The task text is shown only for a Tutorial_Tasks whose active child is named exactly
		// "Tasks".
		if (tasks != null && on.name == "Tasks") return " phase Tasks, icon " + tasks.taskSprite.spriteName + " \"" + tasks.taskLabel.text + "\": " + tasks.explText.text;
		TutorialBase inner = on.GetComponent<TutorialBase>();
		// A phase that is itself a TutorialBase adds its own first active child, printed as "phase
		// A/B"; with none active, only "phase A" is printed.
		Transform innerOn = inner == null ? null : inner.transform.Cast<Transform>().FirstOrDefault(c => c.gameObject.activeSelf);
		return " phase " + on.name + (innerOn != null ? "/" + innerOn.name : "");
	}
}
