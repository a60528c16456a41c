// The console player: does the engine host's part. It builds the named scene's objects in code,
// runs frames and feeds the input of a script (a file, or standard input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = null, script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--level" && i + 1 < args.Length) Scenes.Level = args[++i];
			else if (args[i] == "--script" && i + 1 < args.Length) script = args[++i];
			else if (args[i] == "--map" && i + 1 < args.Length) Settings.AddMap(args[++i]);
			else if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[++i]);
			else if (scene == null) scene = args[i];
		}
		if (scene == null)
		{
			Console.Error.WriteLine("usage: dotnet run --project player -- SCENE [--level NAME] [--script FILE] [--map PREFIX=BASE]... [--data DIR]");
			return 2;
		}
		Settings.Load();
		TextReader input = script == null ? Console.In : new StreamReader(script);
		Runner runner = new Runner();
		if (!runner.Start(scene))
		{
			Console.WriteLine("Unknown scene: " + scene);
		}
		return runner.Run(input);
	}
}

/// <summary>The URL map (--map and player/settings.txt): a fixed host the game names is sent to this machine.</summary>
public static class Settings
{
	public static void AddMap(string pair)
	{
		int eq = pair.IndexOf('=');
		if (eq <= 0) return;
		WWW.UrlMap.Add(new KeyValuePair<string, string>(pair.Substring(0, eq), pair.Substring(eq + 1)));
	}

	/// <summary>Reads settings.txt beside the player (PREFIX=BASE lines) after the command line's maps.</summary>
	public static void Load()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "settings.txt");
		if (!File.Exists(file)) return;
		foreach (string line in File.ReadAllLines(file))
			if (line.Trim().Length > 0 && !line.StartsWith("#")) AddMap(line.Trim());
	}

	/// <summary>The local base a URL prefix is mapped to, for the scenes' public URL fields.</summary>
	public static string Mapped(string url)
	{
		return WWW.Map(url) ?? url;
	}
}

/// <summary>Runs frames and the script commands.</summary>
public class Runner
{
	public bool Start(string scene)
	{
		Engine.SceneBuilder = Scenes.Build;
		Engine.SceneNames = Scenes.BuildOrder;
		return Engine.LoadScene(scene);
	}

	public int Run(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Execute(line)) break;
		}
		Engine.Quit();
		return 0;
	}

	static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>One script line; false ends the run.</summary>
	public bool Execute(string line)
	{
		string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "frames": for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame(); break;
				case "seconds": for (int i = Mathf.CeilToInt(F(w[1]) / Engine.FrameTime); i > 0; i--) Engine.Frame(); break;
				case "mouse": Input.mousePosition = new Vector3(F(w[1]), F(w[2]), 0f); break;
				case "world":
					Camera cam = Camera.main;
					if (cam == null) { Console.WriteLine("no main camera"); break; }
					Vector3 p = new Vector3(F(w[1]), F(w[2]), w.Length > 3 ? F(w[3]) : 0f);
					Input.mousePosition = cam.WorldToScreenPoint(p);
					break;
				case "down": Input.SetButton(0, true); Engine.Frame(); break;
				case "up": Input.SetButton(0, false); Engine.Frame(); break;
				case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Engine.Frame(); break;
				case "click":
					GameObject target = Find(w[1]);
					if (target == null) { Console.WriteLine("no object " + w[1]); break; }
					target.SendMessage(w[2], w.Length > 3 ? (object)string.Join(" ", w.Skip(3)) : null, SendMessageOptions.RequireReceiver);
					Engine.Frame();
					break;
				case "move":
					GameObject moved = Find(w[1]);
					if (moved == null) { Console.WriteLine("no object " + w[1]); break; }
					moved.transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4]));
					break;
				case "collide":
					GameObject a = Find(w[1]), b = Find(w[2]);
					if (a == null || b == null) { Console.WriteLine("no object " + (a == null ? w[1] : w[2])); break; }
					Engine.Collide(a, b, new Vector3(0f, w.Length > 3 ? -F(w[3]) : -20f, 0f));
					Engine.Frame();
					break;
				case "gui": Engine.GuiPress = string.Join(" ", w.Skip(1)); Engine.Frame(); break;
				case "load": Engine.LoadScene(w[1]); break;
				case "set": Set(w[1], w[2], string.Join(" ", w.Skip(3))); break;
				case "dump": Console.Write(Dump.Text()); break;
				case "quit": return false;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}
		return true;
	}

	/// <summary>An inspector edit: the public field of a component of the object gets the value.</summary>
	static void Set(string name, string field, string value)
	{
		GameObject go = Find(name);
		System.Reflection.FieldInfo f = null;
		Component c = go == null ? null : go.GetComponents<Component>().FirstOrDefault(x => (f = x.GetType().GetField(field)) != null);
		if (c == null) { Console.WriteLine("no field " + name + " " + field); return; }
		f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value, true) : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>An object by name, or by path from a root (a/b/c), inactive ones too; NAME#N is the Nth of that name.</summary>
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#'), nth;
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			return Engine.SceneObjects.Where(g => g.name == name.Substring(0, hash)).Skip(nth - 1).FirstOrDefault();
		GameObject go = GameObject.Find(name);
		if (go != null) return go;
		return Engine.SceneObjects.FirstOrDefault(g => g.name == name || Path(g) == name);
	}

	static string Path(GameObject g) { return g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name; }
}
