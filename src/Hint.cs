/*
 * Holds one placed tool hint (tool, position, power, force, trigger point and timings) and turns
 * it into XML elements and back. WriteXml writes sibling elements into whatever element the caller
 * has open. ReadXml needs toolname and pos; the other elements are optional.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Hint{
	
	public ToolName toolname;
	public Vector3 pos;
	public int power;
	public Vector3 force;
	public Vector3 triggeredAt;
	public float time;
	public float triggerTime;
	
	public GameObject objectPrefab;
	
	public List<Hint> allHints;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
		 public virtual void WriteXml(XmlWriter w)
        {
			// The enum is written by name, which is the form that Enum.Parse in ReadXml expects.
			w.WriteElementString("toolname", toolname.ToString());
			w.WriteElementString("pos", XmlHelpers.ConvertVector3ToString(pos));
			w.WriteElementString("power", power.ToString());
			w.WriteElementString("force", XmlHelpers.ConvertVector3ToString(force));
			w.WriteElementString("triggeredAt", XmlHelpers.ConvertVector3ToString(triggeredAt));
			w.WriteElementString("time", time.ToString(XmlHelpers.culture));
			w.WriteElementString("triggerTime", triggerTime.ToString(XmlHelpers.culture));
		}
	
		public virtual void ReadXml(System.Xml.Linq.XElement n){
		
			// A missing toolname or pos element makes Element return null, so reading Value
			// throws; an unknown tool name makes Enum.Parse throw.
			string tmp = n.Element("toolname").Value;
			toolname = (ToolName)System.Enum.Parse(typeof(ToolName), tmp);

			tmp = n.Element("pos").Value;
			pos = XmlHelpers.ConvertStringToVector3(tmp);

			System.Xml.Linq.XElement elem = null;
			// Optional elements that are absent leave the field at its current value.
			elem =  n.Element("power");
			if(elem != null){
				tmp = elem.Value;
				power = int.Parse(tmp, XmlHelpers.culture);
			}
		
			elem =  n.Element("time");
			if(elem != null){
				tmp = elem.Value;
				time = float.Parse(tmp, XmlHelpers.culture);
			}
			elem =  n.Element("force");
			if(elem != null){
				tmp = elem.Value;
				force = XmlHelpers.ConvertStringToVector3(tmp);
			}
			elem =  n.Element("triggeredAt");
			if(elem != null){
				tmp = elem.Value;
				triggeredAt = XmlHelpers.ConvertStringToVector3(tmp);
			}
			elem =  n.Element("triggerTime");
			if(elem != null){
				tmp = elem.Value;
				triggerTime = float.Parse(tmp, XmlHelpers.culture);
			}else{
				// With no triggerTime element the field is set to -1 rather than kept, so older
				// data without it reads as -1.
				triggerTime = -1f;
			}
		
		}
	
}
