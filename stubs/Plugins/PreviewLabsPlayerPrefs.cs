// Stand-in for PreviewLabs.PlayerPrefs: a buffered key-value store, read from its file in Application.persistentDataPath on first use and written back on Flush.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace PreviewLabs
{
	/// <summary>
	/// Keys hold an int or a string. Changes stay in memory until Flush writes them all
	/// to PreviewLabsPlayerPrefs.json in Application.persistentDataPath; the file is read the first
	/// time any key is touched (and again if persistentDataPath has changed since).
	/// </summary>
	public static class PlayerPrefs
	{
		public const string FileName = "PreviewLabsPlayerPrefs.json";

		static Dictionary<string, object> values;
		static string loadedFrom;

		public static string FilePath
		{
			get
			{
				string dir = Application.persistentDataPath;
				return Path.Combine(string.IsNullOrEmpty(dir) ? "." : dir, FileName);
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					values = Load(path);
					loadedFrom = path;
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		/// <summary>
		/// Writes every key to the file: a JSON object of key to {"type": "int"|"string",
		/// "value": ...}.
		/// </summary>
		public static void Flush()
		{
			Dictionary<string, object> current = Values;
			string path = loadedFrom;
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
				{
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in current)
					{
						w.WriteStartObject(pair.Key);
						if (pair.Value is int)
						{
							w.WriteString("type", "int");
							w.WriteNumber("value", (int)pair.Value);
						}
						else
						{
							w.WriteString("type", "string");
							w.WriteString("value", (string)pair.Value);
						}
						w.WriteEndObject();
					}
					w.WriteEndObject();
				}
				string dir = Path.GetDirectoryName(path);
				if (!string.IsNullOrEmpty(dir))
				{
					Directory.CreateDirectory(dir);
				}
				File.WriteAllBytes(path, stream.ToArray());
			}
		}

		static Dictionary<string, object> Load(string path)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (!File.Exists(path))
			{
				return result;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						string type = p.Value.GetProperty("type").GetString();
						JsonElement value = p.Value.GetProperty("value");
						if (type == "int")
						{
							result[p.Name] = value.GetInt32();
						}
						else
						{
							result[p.Name] = value.GetString() ?? "";
						}
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.LogWarning("PreviewLabs.PlayerPrefs: could not read " + path + ": " + e.Message);
			}
			return result;
		}
	}
}
