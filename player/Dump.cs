// The player's `dump`: the scene's objects, as a tree, with their components.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	public static string Text()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName + ", time " + Time.time.ToString("F2"));
		foreach (GameObject root in Engine.SceneObjects.Where(g => g.transform.parent == null))
			Tree(sb, root, 1);
		Level(sb);
		Creator(sb);
		Map(sb);
		InputFields(sb);
		Ads(sb);
		Online(sb);
		Tutorials(sb);
		Effects(sb);
		return sb.ToString();
	}

	/// <summary>The components of that type on the scene's objects: those in the hierarchy's active part, or all.</summary>
	static IEnumerable<T> All<T>(bool inactiveToo = false) where T : Component
	{
		return Engine.SceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null && (inactiveToo || c.gameObject.activeInHierarchy));
	}

	static void Tree(StringBuilder sb, GameObject go, int depth)
	{
		sb.Append(' ', depth * 2).Append(go.name).Append(go.activeSelf ? "" : " (inactive)").Append(" at ").Append(go.transform.position)
			.Append(" [").Append(string.Join(", ", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name))).AppendLine("]");
		foreach (Transform c in go.transform)
			Tree(sb, c.gameObject, depth + 1);
	}
}
