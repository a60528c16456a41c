/*
 * An editor trigger. Setting writeLocations makes the next Update write each stick's id, position,
 * rotation and scale to paikat.xml in UTF-32.
 */
using System.Xml;

using UnityEngine;



using System.Text;


public class WriteLocations : MonoBehaviour {
	public bool writeLocations;
    public GameManager gameManager;
	
	void Start () {
	}
	void Update () {
		if(writeLocations) {
			// Cleared before writing, so one request produces one write, even if the write throws.
			writeLocations = false;
			using(XmlTextWriter w = new XmlTextWriter("paikat.xml", System.Text.Encoding.UTF32)) {
				w.WriteStartDocument();
				w.WriteStartElement("locations");
                foreach(Stick s in gameManager.sticks)
                {
                    WriteLocation(w, s._ID, s.transform);
                }
				
				// Also closes the locations element that is still open.
				w.WriteEndDocument();
			}
		}
	}
	/// <summary>
	/// One stick: its id and its transform, in the elements XmlHelpers.ReadTransform reads.
	/// </summary>
	void WriteLocation(XmlWriter w, string id, Transform t) {
		w.WriteStartElement("stick");
		w.WriteElementString("id", id);
		w.WriteElementString("position", XmlHelpers.ConvertVector3ToString(t.position));
		w.WriteElementString("rotation", XmlHelpers.ConvertQuaternionToString(t.rotation));
		w.WriteElementString("scale", XmlHelpers.ConvertVector3ToString(t.localScale));
		w.WriteEndElement();
	}
}
