using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Reading and writing the level and save files: numbers always in the invariant culture, vectors
/// as "x,y,z" and quaternions as "x,y,z,w".
/// </summary>
public class XmlHelpers {
	public static CultureInfo culture = CultureInfo.InvariantCulture;
	
	/// <summary>
	/// Parentheses and spaces are ignored, so the engine's own "(1.0, 2.0, 3.0)" reads as well.
	/// </summary>
	static float[] ReadFloats(string s) {
		string[] parts = s.Trim().Trim('(', ')').Split(',');
		float[] f = new float[parts.Length];
		for(int i = 0; i < parts.Length; i++) {
			f[i] = float.Parse(parts[i].Trim(), culture);
		}
		return f;
	}
	
	public static Vector3 ConvertStringToVector3(string s) {
		float[] f = ReadFloats(s);
		return new Vector3(f[0], f[1], f[2]);
	}
	
	public static Quaternion ConvertStringToQuaternion(string s) {
		float[] f = ReadFloats(s);
		return new Quaternion(f[0], f[1], f[2], f[3]);
	}
	
	public static string ConvertVector3ToString(Vector3 v) {
		return string.Format(culture, "{0},{1},{2}", v.x, v.y, v.z);
	}
	
	public static string ConvertQuaternionToString(Quaternion q) {
		return string.Format(culture, "{0},{1},{2},{3}", q.x, q.y, q.z, q.w);
	}
	
	/// <summary>
	/// False, and value 0, when the element is missing.
	/// </summary>
	public static bool ReadXFloat(XElement parent, string name, out float value) {
		value = 0;
		XElement e = parent.Element(name);
		if(e == null) return false;
		value = float.Parse(e.Value, culture);
		return true;
	}
	
	/// <summary>
	/// Applies the position, rotation and scale elements that are present.
	/// </summary>
	public static void ReadTransform(XElement node, Transform t) {
		XElement e = node.Element("position");
		if(e != null) t.position = ConvertStringToVector3(e.Value);
		e = node.Element("rotation");
		if(e != null) t.rotation = ConvertStringToQuaternion(e.Value);
		e = node.Element("scale");
		if(e != null) t.localScale = ConvertStringToVector3(e.Value);
	}
	
	/// <summary>
	/// A file on disk, or a PlayerPrefs key named after the file that holds the document as text.
	/// </summary>
	public static bool FileExists(string filename, DataWriteTarget target) {
		if(target == DataWriteTarget.ToFile) return File.Exists(filename);
		return PreviewLabs.PlayerPrefs.HasKey(filename);
	}
	
	public static XDocument ReadDocument(string filename, DataWriteTarget target) {
		if(target == DataWriteTarget.ToFile) return XDocument.Load(filename);
		return XDocument.Parse(PreviewLabs.PlayerPrefs.GetString(filename));
	}
	
	/// <summary>
	/// Runs write on a new document and stores it to the file or the PlayerPrefs key.
	/// </summary>
	public static void CreateWriter(string filename, Action<XmlWriter> write, DataWriteTarget target) {
		StringBuilder sb = new StringBuilder();
		using(XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true })) {
			write(w);
		}
		if(target == DataWriteTarget.ToFile) {
			File.WriteAllText(filename, sb.ToString());
		} else {
			PreviewLabs.PlayerPrefs.SetString(filename, sb.ToString());
		}
	}
}
