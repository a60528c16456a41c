// The scene builders, by the names the game loads them: each creates in code the objects that
// scene holds in the engine's editor, with the inspector values the scripts need.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The level a play scene loads (--level).</summary>
	public static string Level;

	public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

	/// <summary>The scenes in build order, for LoadLevel by index.</summary>
	public static List<string> BuildOrder = new List<string>();

	static Scenes()
	{
		Register(BuildLevel, "level_scene_final", "level_scene");
		Register(BuildCreator, "LevelCreator");
		Register(BuildMap, "mainmenu");
		RegisterCustomLevels();
	}

	/// <summary>A builder under each of its scene names, in build order.</summary>
	static void Register(Action build, params string[] names)
	{
		foreach (string name in names)
		{
			Builders[name] = build;
			BuildOrder.Add(name);
		}
	}

	public static bool Build(string name)
	{
		Action build;
		if (!Builders.TryGetValue(name, out build)) return false;
		build();
		return true;
	}

	/// <summary>A new scene object, under parent when one is given: at the parent's origin, as the editor adds a child.</summary>
	public static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent == null) return go;
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
