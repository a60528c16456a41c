/*
 * Runs a level editor scene: it adds objects to the editor hierarchy, writes the scene to a level
 * XML file, and switches between editing and playing. PlayLevel freezes node and stick bodies,
 * swaps the two toggle lists, stores the level name in the preferences store, writes the XML
 * through DumpLevel and then loads the play scene. StopPlay undoes the toggles and clears
 * play-mode objects. WriteLevel gives node ids while writing nodes, so the sticks written after
 * them can refer to those ids. Start loads the level stored under that name, or gives the level a
 * new name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml;

public class LevelCreator : MonoBehaviour {
	
	
	public Collider touchCollider;
	public Camera cam;
	public UICheckbox allowDistribution;
		
	public GameObject background;
	public GameObject[] backgroundPrefabs;
	
	private CreatorState activeState;
	
	public GameManagerGrid manager;
	public GameObject toolselection;
	/// <summary>
	/// Objects here are turned on when play starts and turned off by StopPlay. disableInPlayMode is
	/// toggled the opposite way. Null entries are skipped in both lists.
	/// </summary>
	public GameObject[] disableInEditorMode;
	public GameObject[] disableInPlayMode;
	/// <summary>
	/// levelReader is only cleared, in StopPlay, while levelReaderToEditor loads files as editable
	/// objects in ReadLevel.
	/// </summary>
	public LevelRead levelReader;
	public LevelRead levelReaderToEditor;
	
	public GameObject btnPlay;
	public GameObject btnStop;
	public UILabel nameLabel;
	public UILabel authorLabel;
	public TaskManager taskManager;
	public GameObject selector;
	
	public string authorName = string.Empty;

	/// <summary>
	/// Base name for both level paths: GetResourceFilename returns it as is, and GetAssetFilename
	/// adds the folder and ".xml". CreateNew sets it to a new GUID string.
	/// </summary>
	public string lname = string.Empty;
    
	public void StoreCommand(Cmd cmd) {
		// Looks up the CommandHistory on this same GameObject on every call.
		GetComponent<CommandHistory>().StoreCommand(cmd);
	}
	
	public void CloseSettingsClicked() {
		manager.settingsUI.SetActive(false);
	}

	public void AddBasketball() {
		// The prefab comes from the first BuildManager found in the scene. The copy is placed at
		// the origin with no rotation under editorObjects.
		GameObject a = Instantiate((FindSceneObjectsOfType(typeof(BuildManager))[0] as BuildManager).basketball) as GameObject;
        a.transform.position = Vector3.zero;
        a.transform.rotation = Quaternion.identity;
        a.transform.parent = manager.editorObjects.transform;
        a.SetActive(true);
		// Flags the task manager to refresh its tasks now that the scene has a new object.
		taskManager.updateTasks =true;
	  
	}

    /// <summary>
    /// Same steps as AddBasketball, but with the ragdoll prefab.
    /// </summary>
    public void AddRagDoll()
    {
        GameObject a = Instantiate((FindSceneObjectsOfType(typeof(BuildManager))[0] as BuildManager).ragdoll) as GameObject;
        a.transform.position = Vector3.zero;
        a.transform.rotation = Quaternion.identity;
        a.transform.parent = manager.editorObjects.transform;
        a.SetActive(true);
        taskManager.updateTasks = true;
    }
	
	private void SaveLevel() {
	}
	
	public void PlayLevel() {
		manager.StoreStuff();
		manager.settingsUI.SetActive(false);
		
		// Start and StopPlay keep the editor at time scale 0, so time is restored before the
		// coroutine switches scenes.
		Time.timeScale = 1.0f;
		StartCoroutine(PrepareDump());
		
		
	}
	
	 /// <summary>
	 /// Time is already running again here, so node and stick bodies are made kinematic first. That
	 /// way physics cannot move them before DumpLevel records their positions.
	 /// </summary>
	 private IEnumerator PrepareDump()
    {
		
		
		Node[] nodes = FindSceneObjectsOfType(typeof(Node)) as Node[];
		Stick[] sticks = FindSceneObjectsOfType(typeof(Stick)) as Stick[];
		foreach (Node node in nodes) {
			if (node.rigidbody) {
				node.rigidbody.isKinematic = true;
			}
		}
		foreach (Stick stick in sticks) {
			if (stick.rigidbody) {
				stick.rigidbody.isKinematic = true;
			}
		}
		foreach (GameObject toDisable in disableInPlayMode) {
			if (toDisable != null) {
				toDisable.SetActive(false);
			}
		}
		foreach (GameObject toEnable in disableInEditorMode) {
			if (toEnable != null) {
				
				toEnable.SetActive(true);
			}
		}
		
		manager.EndActiveState();
		
        // The bare level name is stored so that the editor's Start can find the level again on
        // return. Flush writes it out before the scene is replaced.
        PreviewLabs.PlayerPrefs.SetString("levelToLoadInEditor", GetResourceFilename());
        PreviewLabs.PlayerPrefs.Flush();
		taskManager.Initialize();
		
		//dump the level before anything so that the next level has it ready
		DumpLevel();
		
		
		// Waits one frame after the level file is written, then replaces the scene.
		yield return null;
		
		Application.LoadLevel("level_scene_final");
	
	}
	
	public void StopPlay(){
		// Freezes time for editing, then undoes the play-mode toggles that PrepareDump applied.
		Time.timeScale = 0.0f;
		
		
		foreach (GameObject toEnable in disableInPlayMode) {
			if (toEnable != null) {
				toEnable.SetActive(true);
			}
		}
		foreach (GameObject toDisable in disableInEditorMode) {
		
			if (toDisable != null) {
				
				toDisable.SetActive(false);
			}
		}
		levelReader.Clear();
		// Objects that hold a GameManager or UIAnchor stay, and every other child of
		// playModeObjects is destroyed. Unity destroys objects at the end of the frame, so
		// removing children while looping over the transform skips none.
		foreach (Transform t in manager.playModeObjects.transform) {
			if (t.gameObject.GetComponent(typeof(GameManager)) != null) continue;
			if (t.gameObject.GetComponent(typeof(UIAnchor)) != null) continue;
			Destroy(t.gameObject);
		}		
		
		manager.editorObjects.SetActive(true);
		manager.playModeObjects.SetActive(false);
				
		NGUITools.SetActive(btnStop, false);
		NGUITools.SetActive(btnPlay, true);
		manager.enabled =true;
		// Tasks are rebuilt against the editor objects that are shown again.
		taskManager.Initialize();
	}
	
	public void NewLevel() {
	}
	public void ExitClicked(){
		Application.LoadLevel("mainmenu");   
	}	
	public void SettingsClicked() {
		manager.settingsUI.SetActive(true);
	}
	
	public void UploadClicked() {
		manager.settingsUI.SetActive(false);
		UploadLevel();
	}
	
	/// <summary>
	/// Writes the level and has the LevelClient beside this object post it to the level server.
	/// </summary>
	public void UploadLevel() {
		LevelClient client = GetComponent<LevelClient>();
		// The level is written to its asset path and then read back from disk as text for the
		// client.
		string f = GetAssetFilename();
		WriteLevel(f);
		client.levelData = File.ReadAllText(f);
		StartCoroutine(client.SubmitLevel());
	}
	
	private void WriteHints(string f) {
		// The path and the cleared active task are stored whether or not a recorded hint exists.
		// Without a hint, the method returns before it opens the file.
		GameEvents.SetData("levelEditorLoadLevel", f);
		GameEvents.SetData("activeTask", null);
		if (GameEvents.GetData("recordedhint") == null) return;
		
		XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;
        // Creating the writer replaces f, so the file then holds only the task manager's XML.
        using (XmlWriter w = XmlWriter.Create(f, settings)) {
		   taskManager.Initialize();
			if (GameEvents.GetData("recordedhint") != null) {
				TaskBase rewrittenHint = GameEvents.GetData("recordedhint") as TaskBase;
				// The recorded hint's hints go to the first task with the same CodeString. Other
				// tasks keep their own hints.
				foreach (TaskBase t in taskManager.tasks) {
					if (rewrittenHint.CodeString == t.CodeString) {
						Debug.Log("YHDISTETAAN TASK HINT ===");		
						t.hints = rewrittenHint.hints;
						break;
					}
				}
			}
			
			taskManager.WriteXml(w);
		}
	}
    public void  WriteLevel(string f) {
		Debug.Log("Writing " + f);
		XmlWriterSettings settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.NewLineOnAttributes = true;
		
        using (XmlWriter w = XmlWriter.Create(f, settings)) {
	    	
			w.WriteStartDocument();
			w.WriteStartElement("level");
			
				  
			w.WriteElementString("name", lname);
			w.WriteElementString("author", authorName);
			// The limit is always written as 70.
			w.WriteElementString("limit", "70");
			w.WriteElementString("stickMaterial", CreatorManager.Instance.stickMaterial.ToString());
		
			//write environment objects
			var levelEnv = FindSceneObjectsOfType(typeof(LevelEnviroment));
			// At least one LevelEnviroment must be in the scene. Without one, the method throws
			// while the writer is still open.
			if (levelEnv.Length == 0) throw new Exception("No environment");
			GameObject env = (levelEnv[0] as LevelEnviroment).gameObject;
			Debug.Log(string.Format("KIRJOITETAAN ENV {0} paikkaan pos:{1}, rot:{2}, scl:{3},",env.name,env.transform.position, env.transform.rotation, env.transform.localScale));
			LevelEnvironment levelEnvironment = LevelEnvironment.Green;			
			
			// The three name checks run in order, and the last match wins. For example,
			// "Desert_Ice" matches both desert and ice and ends as Ice. A name with no match keeps
			// Green.
			if (env.name.ToLower().Contains("green")) levelEnvironment = LevelEnvironment.Green;
			if (env.name.ToLower().Contains("desert")) levelEnvironment = LevelEnvironment.Desert;
			if (env.name.ToLower().Contains("ice")) levelEnvironment = LevelEnvironment.Ice;
			
			Vector3 envPosition = env.transform.position;
			Quaternion envRotation = env.transform.rotation;
			Vector3 envScale = env.transform.localScale;
			w.WriteElementString("environment", levelEnvironment.ToString());
			w.WriteElementString("envPos", XmlHelpers.ConvertVector3ToString(envPosition));
			w.WriteElementString("envRot", XmlHelpers.ConvertQuaternionToString(envRotation));
			w.WriteElementString("envScale", XmlHelpers.ConvertVector3ToString(envScale));

			//write main camera position, rotation, fov
			WriteCamera(w, cam);
			WriteTools(w);
			// Tutorial tool points are written only when the instance exists and its object is
			// active.
			if (TutorialToolPoints.Instance != null && TutorialToolPoints.Instance.gameObject.activeSelf)
				TutorialToolPoints.Instance.WriteXml(w);
			//write tasks
			taskManager.Initialize();
			if (GameEvents.GetData("recordedhint") != null) {
				TaskBase rewrittenHint = GameEvents.GetData("recordedhint") as TaskBase;
				foreach (TaskBase t in taskManager.tasks) {
					if (rewrittenHint.CodeString == t.CodeString) {
						Debug.Log("YHDISTETAAN TASK HINT ===");		
						t.hints = rewrittenHint.hints;
						break;
					}
				}
			}
			
			taskManager.WriteXml(w);

			w.WriteStartElement("objects");

			//write cannons
			CannonObject[] cannons = manager.editorObjects.GetComponentsInChildren<CannonObject>();
			foreach(CannonObject cannon in cannons) 
				WriteCannonObject(w, cannon);
			
			
			//Level tools
			var availableTools = toolselection.GetComponentsInChildren(typeof(ToolInfo));
			for (int i=0; i < availableTools.Length; i++) {
				var tool = availableTools[i] as ToolInfo;
				Debug.Log("TOOLINFO : " + tool.tooltype + ", count " + tool.count);
				// Tools with a count of zero or less are left out.
				if (tool.count > 0)
				WriteToolInfo(w, tool);
			}
			
			//write walls
			var objs = FindObjectsOfType(typeof(WallBlock));
			Debug.Log(objs.Length + " walls");
			for (int i = 0; i < objs.Length; i++) {
				WallBlock wb = objs[i] as WallBlock;
				WriteWallBlock(w, wb);
			}
			
			var gw = new GroupWalls();
			gw.GroupAllWalls();
			
			// Only nodes reached through a stick are written, and each id is its list index in
			// order of first appearance. For example, sticks A–B and B–C give A=0, B=1 and C=2.
			List<Node> reachableNodes = new List<Node>();
			
			//write nodes
			var objs2 = FindObjectsOfType(typeof(Stick));
			foreach (var stick in objs2) {
				Stick stick2 = stick as Stick;

				// A missing end or a stick that joins a node to itself throws, which stops the
				// document partway through.
				if (stick2.node1 == null || stick2.node2 == null || stick2.node1 == stick2.node2) {
					throw new Exception("Stick not connected correctly StickID: "+ stick2._ID);
				}
				if (!reachableNodes.Contains(stick2.node1)) reachableNodes.Add(stick2.node1);
				if (!reachableNodes.Contains(stick2.node2)) reachableNodes.Add(stick2.node2);
			}
			
			for (int i = 0; i < reachableNodes.Count; i++) {
				Node n = reachableNodes[i];
				WriteNode(w, n, i);
				
			}

			// WriteNode must run first, because WriteStick reads the ids it assigns.
			foreach (Stick s in manager.sticks) {
				WriteStick(w, s);
			}

			// These calls close "objects" and then "level".
			w.WriteEndElement();
			w.WriteEndElement();
			w.WriteEndDocument();
        }
	}
	
	public static void UpdateLevelsXml(string filename){
		// The path is relative to the process working directory.
		string xmlLevelFilePath = "./Assets/LevelDataXml/Resources/levels.xml";
		XmlDocument xDoc = new XmlDocument();
		// With no resolver, loading does not fetch external resources that the index file refers
		// to.
		xDoc.XmlResolver = null;
		if (File.Exists(xmlLevelFilePath)) {
			xDoc.Load(xmlLevelFilePath);
		} else {
			xDoc.AppendChild(xDoc.CreateElement("levels"));
		}
		
		bool levelFound = false;
		// A filename already listed under any child leaves the file untouched. A new entry is
		// added, and the file saved, only when no match is found.
		foreach (XmlNode node in xDoc.DocumentElement.ChildNodes) {
            XmlNode xFile =  node.SelectSingleNode("file");
            if (xFile != null && xFile.InnerText == filename){
					levelFound = true;
					break;
			}
			
		}
		if (!levelFound) {
			XmlNode levelNode = xDoc.CreateElement("level");		   
			xDoc.DocumentElement.AppendChild(levelNode);
			
			//use custom level asset
            XmlNode sceneNameNode = xDoc.CreateElement("file");
			sceneNameNode.InnerText = filename;
			

            XmlNode levelNumberNode = xDoc.CreateElement("number");
			
			// The number is the index of the scene loaded at the time, not a count of levels.
			levelNumberNode.InnerText = "" + Application.loadedLevel;
			
			levelNode.AppendChild(sceneNameNode);
			levelNode.AppendChild(levelNumberNode);
			xDoc.Save(xmlLevelFilePath);	
		}
	}
	
	public void DumpLevel() {
		// Records the asset path for the editor to load and clears the active task, then writes
		// the level to that path.
		var targetXmlPath = GetAssetFilename();
		GameEvents.SetData("levelEditorLoadLevel", targetXmlPath);
		GameEvents.SetData("activeTask",null);
		WriteLevel(targetXmlPath);
	}
	
	
	public void WriteTools(XmlWriter w)
	{
		// With no task tools, no "tools" element is written at all.
		if (CreatorManager.Instance.taskTools.Count == 0) return;
		
		w.WriteStartElement("tools");
			
		foreach(ToolName t in CreatorManager.Instance.taskTools)
			w.WriteElementString("tool",t.ToString());
		
		w.WriteEndElement(); 
	}
	
	public static void WriteWallBlock(XmlWriter w, WallBlock wb) {
		// Only the x and y of each end are written, plus the z scale.
		w.WriteStartElement("object");
		w.WriteElementString("type", "wall");
		// Numbers are written in the invariant culture, which the reader parses with.
		w.WriteElementString("x1", wb.fromPos.x.ToString(XmlHelpers.culture));
		w.WriteElementString("y1", wb.fromPos.y.ToString(XmlHelpers.culture));
		w.WriteElementString("x2", wb.toPos.x.ToString(XmlHelpers.culture));
		w.WriteElementString("y2", wb.toPos.y.ToString(XmlHelpers.culture));
		w.WriteElementString("scaleZ", wb.transform.localScale.z.ToString(XmlHelpers.culture));
		w.WriteEndElement();
			
	}
	public static void WriteToolInfo(XmlWriter w, ToolInfo ti) {
		w.WriteStartElement("object");
		w.WriteElementString("type", "tool");
		w.WriteElementString("toolType", ti.tooltype);
		w.WriteElementString("feature", ti.feature);
		w.WriteElementString("count", ti.count.ToString());
		w.WriteEndElement();
	}
	
	
	public static void WriteCamera(XmlWriter w, Camera cam) {
		w.WriteStartElement("mainCamera");
		w.WriteElementString("position", XmlHelpers.ConvertVector3ToString(cam.transform.position));
		w.WriteElementString("rotation", XmlHelpers.ConvertQuaternionToString(cam.transform.rotation));
		w.WriteElementString("fov", cam.fieldOfView.ToString(XmlHelpers.culture));
		// Camera limits are written only when the camera has a CameraLimits component.
		CameraLimits p = cam.gameObject.GetComponent<CameraLimits>();
		if (p != null) {
			w.WriteElementString("min", XmlHelpers.ConvertVector3ToString(p.min));
			w.WriteElementString("max", XmlHelpers.ConvertVector3ToString(p.max));
		}
		w.WriteEndElement();
	}
	
	
	/// <summary>
	/// Writes the same element layout as WriteCannon, but takes the position from the editor
	/// object's inner cannon and the count from GetCount.
	/// </summary>
	public static void WriteCannonObject(XmlWriter w, CannonObject cannon) {
		w.WriteStartElement("object");
		w.WriteElementString("type", "cannon");
		w.WriteElementString("feature", cannon.type);
		w.WriteElementString("count", cannon.GetCount().ToString());
		w.WriteElementString("x", cannon.cannon.transform.position.x.ToString(XmlHelpers.culture));
		w.WriteElementString("y", cannon.cannon.transform.position.y.ToString(XmlHelpers.culture));
		w.WriteEndElement();
	}
	
	public static void WriteCannon(XmlWriter w, Cannon cannon) {
		w.WriteStartElement("object");
		w.WriteElementString("type", "cannon");
		w.WriteElementString("feature", cannon.CannonType);
		w.WriteElementString("count", cannon.availBullets.ToString());
		w.WriteElementString("x", cannon.transform.position.x.ToString(XmlHelpers.culture));
		w.WriteElementString("y", cannon.transform.position.y.ToString(XmlHelpers.culture));
		w.WriteEndElement();
	}

	/// <summary>
	/// The node type is set from its subclass, and the material is copied from the first connected
	/// stick. A node with no sticks keeps its material.
	/// </summary>
	public static void UpdateNodeType(Node n){
		if (n is FireNode) {
			n.type = NodeType.Fire;
		}  
		if (n is WeakNode){
			n.type = NodeType.Weak;
		} 
        //update stick material

        if (n.connectedSticks.Count > 0){
           n.stickMaterial = n.connectedSticks[0].stickMaterial;
        }

	}

	public static void WriteNode(XmlWriter w, Node n, int id) {
		// Assigns the id as a side effect, and sticks written later use it.
		n.id = id;
		w.WriteStartElement("object");
		w.WriteElementString("type", "node");
		
		string type = n.type.ToString().ToLower();
		w.WriteElementString("nodeType", type);
		w.WriteElementString("id", n.id.ToString());
		
		
		w.WriteElementString("x", n.transform.position.x.ToString(XmlHelpers.culture));
		w.WriteElementString("y", n.transform.position.y.ToString(XmlHelpers.culture));
        
		// Any material other than iron, stone or ice is written as "wood".
		string s = "wood";
		if (n.stickMaterial == StickMaterial.Iron) s = "iron"; 
		if (n.stickMaterial == StickMaterial.Stone) s = "stone";
        if (n.stickMaterial == StickMaterial.Ice) s = "ice";
		w.WriteElementString("stickMaterial", s);
		w.WriteEndElement();
	}
	
	public static void WriteStick(XmlWriter w, Stick stick) {
		// Inactive sticks are skipped.
		if (!stick.gameObject.active) return;
		w.WriteStartElement("object");
		w.WriteElementString("type", "stick");
		w.WriteElementString("fromId", stick.node1.id.ToString());
		w.WriteElementString("toId", stick.node2.id.ToString());
        //added materials
		string s = "wood";
		if (stick.stickMaterial == StickMaterial.Iron) s = "iron"; 
		if (stick.stickMaterial == StickMaterial.Stone) s = "stone";
        if (stick.stickMaterial == StickMaterial.Ice) s = "ice";
		
		w.WriteElementString("stickMaterial", s);
		w.WriteEndElement();
	}
	
	public void LevelSelector() {
		Debug.Log("Toggle selector active: " + selector.activeSelf);
		if (selector.activeSelf) {
			selector.SetActive(false);
		}
		else {
			selector.SetActive(true);
		}
	}
	
	/// <summary>
	/// Sets up the editor reader to load the file as editable, at a scale factor of 1, with its
	/// environment and without reversal.
	/// </summary>
	public void ReadLevel(string f) {
		levelReaderToEditor.Clear();
		levelReaderToEditor.factor = 1.0f;
		levelReaderToEditor.loadFromFile = true;
		levelReaderToEditor.loadAsEditable = true;
		levelReaderToEditor.levelFilename = f; 
		levelReaderToEditor.loadEnvironment=true;
		levelReaderToEditor.reverse=false;
		levelReaderToEditor.normalizeNode = false;
		StartCoroutine(levelReaderToEditor.LoadLevel()); 
		// StartCoroutine returns at the coroutine's first yield. RestoreStuff therefore runs
		// before a load that yields has finished.
		levelReaderToEditor.loadLevel = false;
		
		manager.RestoreStuff();
		
	}
	
	public void CreateNew() {
		// A GUID gives each new level a file name that is unlikely to clash with existing ones.
		lname = Guid.NewGuid().ToString();
	}
	//resource filename for level&previewLabs.playerpref loading
	private string GetResourceFilename() {
		return lname;
	}
	private string GetAssetFilename() {
		// For example, lname "abc" gives "./Assets/LevelDataXml/Resources/abc.xml".
		string fn = lname + ".xml";
		string targetXmlPath = "./Assets/LevelDataXml/Resources/"+ fn;
		return targetXmlPath;
	}
	 
	
	// Use this for initialization
	void Start () {
		
		selector.SetActive(false);
		
		bool levelFound = false;
		string levelfile = string.Empty;
		if (PreviewLabs.PlayerPrefs.HasKey("levelToLoadInEditor")) {
            levelfile = PreviewLabs.PlayerPrefs.GetString("levelToLoadInEditor");
		}
		//check if a known level was loaded
		
		manager = GetComponent<GameManagerGrid>();
		
		if (!String.IsNullOrEmpty(levelfile)) {
			string fn = levelfile;
			Debug.Log("FILENAME " + fn);
			// The stored name has no extension, as PrepareDump saved it, so Resources can look it
			// up. Only a name found there is loaded.
			if (Resources.Load(fn) != null) {
				
				ReadLevel(fn);
				levelFound = true;
				}
		   
		}
		if (!levelFound) {
			CreateNew();
		}
		
		NGUITools.SetActive(btnStop, false);
		NGUITools.SetActive(btnPlay, true);
		Time.timeScale = 0.0f;
		// StopPlay sets up the editor layout and zero time scale, whether a level was loaded or
		// not.
		StopPlay();	
		
		if (PreviewLabs.PlayerPrefs.HasKey("showselector")) {
		}
		
	}
	
	private void Update() {
		// On Android, the Escape key (the back button) leaves for the main menu.
		if (Application.platform == 
				RuntimePlatform.Android && 
				Input.GetKey (KeyCode.Escape)
				) 
			{
				ExitClicked();
				return;
			}
	}
	
	public Vector3 GetMousePosition(Vector3 screenPt) {
		
		Ray ray = cam.ScreenPointToRay(screenPt);
		RaycastHit hit;
		// Only touchCollider is tested. A miss returns Vector3.zero, which looks the same as a hit
		// at the origin.
		if (touchCollider.Raycast(ray, out hit, Mathf.Infinity)) {
			Vector3 vec = new Vector3(); 
			vec.x = hit.point.x;
			vec.y = hit.point.y;
			vec.z = hit.point.z;
			
			return vec;
		    
		}
		
		return Vector3.zero;
	}
	
}
