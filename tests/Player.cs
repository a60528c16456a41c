global using System;
global using System.Collections;
global using System.Collections.Generic;
global using System.IO;
global using System.Linq;
global using UnityEngine;
global using Xunit;
using System.Globalization;

[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>What the tests share: scenes started through the console player, its script lines and the pointer lines.</summary>
static class Player
{
	static readonly Runner runner = new Runner();

	/// <summary>The shipped Assets folder.</summary>
	public static readonly string Assets = FindAssets();

	static string FindAssets()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "Assets"))) dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "Assets");
	}

	/// <summary>A new path under the temp folder's name folder, for one test's files.</summary>
	public static string NewFolder(string name) { return Path.Combine(Path.GetTempPath(), name, Guid.NewGuid().ToString()); }

	/// <summary>An empty engine and none of the game's data kept across scenes, as at a new run.</summary>
	public static void Reset()
	{
		Engine.Reset();
		GameEvents.staticData = null;
		ToolStatus.ToolDatas = null;
	}

	/// <summary>The scene started through the player on a reset engine.</summary>
	public static void Start(string scene)
	{
		Reset();
		Assert.True(runner.Start(scene));
	}

	/// <summary>The play scene on the level, from the shipped Assets with its saved data in data, 30 frames on;
	/// setup gets the level reader before the first frame, unlock opens all its tools after.</summary>
	public static GameManager Level(string level, string data, bool unlock = false, Action<LevelRead> setup = null)
	{
		Application.dataPath = Assets;
		Application.persistentDataPath = data;
		Scenes.Level = level;
		Start("level_scene_final");
		if (setup != null) setup(GameManager.Instance.levelRead);
		Frames(30);
		if (unlock) foreach (ToolButton b in GameManager.Instance.toolButtons) b.toolInfo.toolStatus.isLocked = false;
		return GameManager.Instance;
	}

	/// <summary>Script lines, as the player runs them.</summary>
	public static void Run(params string[] lines) { foreach (string l in lines) runner.Execute(l); }

	public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	/// <summary>The action run where the current culture is the named one; the old one is put back after.</summary>
	public static void InCulture(string name, Action action)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(name);
		try { action(); }
		finally { CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>Frames until the condition holds: replies from the loopback server come in real time, within 20 s.</summary>
	public static void Until(Func<bool> condition)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 20) { Engine.Frame(); System.Threading.Thread.Sleep(1); }
		Assert.True(condition(), "timed out");
	}

	/// <summary>The line putting the pointer over the world point.</summary>
	public static string World(float x, float y) { return Line("world", x, y); }

	/// <summary>The line putting the pointer at the screen point.</summary>
	public static string Mouse(float x, float y) { return Line("mouse", x, y); }

	static string Line(string command, float x, float y) { return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, x, y); }

	/// <summary>The line putting the pointer over the tool's button.</summary>
	public static string OverButton(GameManager gm, ToolName tn)
	{
		Vector3 p = gm.UICamera.WorldToScreenPoint(gm.toolButtons.First(b => b.toolInfo.toolname == tn).transform.position);
		return Mouse(p.x, p.y);
	}

	/// <summary>Press the tool's button, drag to (x, y) and let go.</summary>
	public static void Plant(GameManager gm, ToolName tn, float x, float y) { Run(OverButton(gm, tn), "down", World(x, y), "frames 3", "up"); }

	public static ToolInfo Tool(GameManager gm, ToolName tn) { return gm.toolPanel.toolInfos.GetToolInfo(tn); }

	/// <summary>A loose stick between two new nodes at (x1, y1) and (x2, y2).</summary>
	public static Stick Beam(float x1, float y1, float x2, float y2)
	{
		Node a = new GameObject("n").AddComponent<Node>(), b = new GameObject("n").AddComponent<Node>();
		a.transform.position = new Vector3(x1, y1);
		b.transform.position = new Vector3(x2, y2);
		Stick s = new GameObject("s").AddComponent<Stick>();
		s.node1 = a;
		s.node2 = b;
		return s;
	}

	/// <summary>The components of that type on the scene's objects.</summary>
	public static T[] All<T>() where T : Component { return Engine.SceneObjects.Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray(); }
}

/// <summary>A new temporary folder the test works in, the saved data in its "persistent";
/// Dispose puts back the working, data and saved-data folders and deletes it.</summary>
sealed class WorkFolder : IDisposable
{
	public readonly string Dir;
	readonly string cwd = Directory.GetCurrentDirectory(), dataPath = Application.dataPath, persistent = Application.persistentDataPath;

	public WorkFolder(string name)
	{
		Dir = Player.NewFolder(name);
		Directory.CreateDirectory(Dir);
		Directory.SetCurrentDirectory(Dir);
		Application.persistentDataPath = Path.Combine(Dir, "persistent");
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(cwd);
		Application.dataPath = dataPath;
		Application.persistentDataPath = persistent;
		Directory.Delete(Dir, true);
	}
}
