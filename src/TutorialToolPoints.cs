using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Placeholders marking where a tutorial points at the level; the editor saves the shown ones
/// with the level and LevelRead places them back.
/// </summary>
public class TutorialToolPoints : MonoBehaviour {
	
	public static TutorialToolPoints Instance;
	public List<Transform> points;
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// Hidden placeholders are left out, in the element layout LevelRead reads.
	/// </summary>
	public void WriteXml (XmlWriter w) {
		w.WriteStartElement("tutorialToolPoints");
		foreach(Transform t in points) {
			if(t.gameObject.activeSelf) {
				w.WriteElementString("point", XmlHelpers.ConvertVector3ToString(t.position));
			}
		}
		w.WriteEndElement();
	}
	
	/// <summary>
	/// The points of a tutorialToolPoints element, as WriteXml writes them.
	/// </summary>
	public static List<Vector3> ReadXml (XElement e) {
		List<Vector3> result = new List<Vector3>();
		foreach(XElement point in e.Elements("point")) {
			result.Add(XmlHelpers.ConvertStringToVector3(point.Value));
		}
		return result;
	}
}
