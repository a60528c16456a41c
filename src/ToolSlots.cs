/*
 * Keeps the player's chosen tools, at most three added by toggling, and saves them as XML in the
 * app's persistent data folder. Start loads the saved list through Read and ReadXml.
 * RefreshToolbuttons saves the current list with Write and WriteXml, then rebuilds the on-screen
 * buttons by cloning matching buttons from gameManager into toolbuttonsGrid. IsSelected lets other
 * code check whether a tool is chosen.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

using UnityEngine;

public class ToolSlots : MonoBehaviour {
	/// <summary>
	/// Kept in selection order; the saved file and the rebuilt buttons follow this order.
	/// </summary>
	public List<ToolName> toolsInUse;
	/// <summary>
	/// Holds only the clones made by RefreshToolbuttons; it stays null until the first
	/// ClearToolbuttons call.
	/// </summary>
	private List<ToolButton> toolbuttons;	
	public UIGrid toolbuttonsGrid;
	public GameManager gameManager;
	
	bool repositionGrid;
	
	/// <summary>
	/// Loads the saved loadout; when no file exists or it can't be read, the loadout defaults to a
	/// single TimedTnt.
	/// </summary>
	void Start () {
		bool readFile = false;
		try {
			readFile = Read();
		} catch(Exception ) { }
		
		if (!readFile) {
			Debug.Log("Ei ollu");
			toolsInUse = new List<ToolName>();
			toolsInUse.Add(ToolName.TimedTnt);
		}
	}
	
	int SlotCount() {
		return toolsInUse.Count;
	}
	
	public void ToggleSelection(ToolName t) {
		if (toolsInUse == null) {
			toolsInUse = new List<ToolName>();	
		}
		// A chosen tool is always removed, but a new one is silently ignored once three are
		// chosen.
		if (toolsInUse.Contains(t)) {
			toolsInUse.Remove(t);	
		} else {
			if (SlotCount()<3) {
				toolsInUse.Add(t);		
			} else {
				
			}
		}
	}
	
	void ClearToolbuttons() {
		if (toolbuttons != null) {
			foreach (ToolButton t in toolbuttons) {
				Destroy(t.gameObject);	
			}
			toolbuttons.Clear();
		} else {
			toolbuttons = new List<ToolButton>();	
		}
	}

	
	string GetFilename() {
		return Application.persistentDataPath+"/toolslots.xml";
	}
	
	public bool Read() {
		// Returns false only when the file is missing; a malformed file or unknown tool name
		// throws instead, which Start catches.
		bool retVal = File.Exists(GetFilename());
		
		if (retVal == true) {
			XmlDocument doc = new XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities named in the file.
			doc.XmlResolver = null;
			doc.Load(GetFilename());
			ReadXml(doc.DocumentElement);
			
			doc = null;
		}
		
		return retVal;
	}
	
	public void ReadXml(XmlNode taskNode) {
		
		toolsInUse = new List<ToolName>();
		
        // Reads only direct children named toolname under the root; names match case-insensitively
        // and repeats are dropped.
        XmlNodeList toolNodes = taskNode.SelectNodes("toolname");
		foreach(XmlNode it_toolNode in toolNodes){
			ToolName t = (ToolName) Enum.Parse( typeof( ToolName ), it_toolNode.InnerText, true );
			if (!toolsInUse.Contains(t)) {
				toolsInUse.Add(t);	
			}
		}
	}
	
	public void Write() {
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		settings.NewLineOnAttributes = true;
		
		// Overwrites any earlier file; disposing the writer flushes it.
		using (XmlWriter w=XmlWriter.Create(GetFilename(), settings)) {			
			WriteXml(w);
		}
	}
	
	public void WriteXml(XmlWriter w) {			
			w.WriteStartElement("slots");
				
				if (toolsInUse != null) {
					foreach(ToolName t in toolsInUse){					
						w.WriteElementString("toolname", t.ToString());
					}
				}
			
			w.WriteEndElement();
		
	}
	
	public void RefreshToolbuttons() {
		
		ClearToolbuttons();
		
		// Every refresh saves the current selection first.
		Write();
		
		int position = 0;
		
		foreach(ToolName tn in toolsInUse){
			Debug.Log(tn + " in use");
			// A tool with several matching buttons gets one clone for each, and position counts
			// clones, not tools.
			foreach(ToolButton t in gameManager.toolButtons) {
				ToolStatus toolstatus = ToolStatus.GetToolStatus(t.toolInfo.toolname);
				if (tn == toolstatus.tool) {
						GameObject go = Instantiate(t.gameObject) as GameObject;	
						go.SetActiveRecursively(true);						
						go.transform.parent = this.toolbuttonsGrid.transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;

						
						ToolButton toolbutton = go.GetComponent<ToolButton>();
						
						foreach(Transform tr in toolbutton.transform) {
							if (tr.name == "ButtonDetonate") {
								NGUITools.SetActive(tr.gameObject, false);	
							}
						}
						
						position ++;
						
						toolbuttons.Add(toolbutton);
							
				}
			}
		}
		
		// With cellWidth 100 and 3 clones, fWidth is 300 and the grid moves to x = -150, centering
		// the row.
		var fWidth = toolbuttonsGrid.cellWidth * position;
		
		toolbuttonsGrid.transform.localPosition = new Vector3((-fWidth)/2, 100, 0);
		
		// Destroy removes the old clones only at the end of the frame, so the short delay lets the
		// grid lay out just the new ones.
		Invoke("RepositionGrid",0.0001f);
		
		Debug.Log("===");
		
	}
	
	void RepositionGrid() {
		toolbuttonsGrid.Reposition();
		toolbuttonsGrid.repositionNow = true;
	}
	
	public bool IsSelected(ToolName t) {
		bool retVal = false;
		
		if (toolsInUse != null && toolsInUse.Contains(t)) {
			retVal = true;	
		}
		
		return retVal;
	}
	
	void Update () {
	}
}
