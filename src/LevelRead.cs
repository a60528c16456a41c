/*
 * Builds a level in the scene from an XML document, either for play or, when loadAsEditable is
 * set, as editable objects under the level editor's manager. The LoadLevel coroutine first applies
 * camera and environment settings, the tool list and free scene objects. It then reads the objects
 * section, turning walls into WallBlock instances, tool entries into ToolInfo objects, and nodes
 * and sticks into NodeInfo and StickInfo records. Walls are merged into grouped meshes, nodes are
 * built through the BuildManager, and each stick is jointed to its two nodes while the manager's
 * node and stick lists are refilled. LoadTasks then spawns task objects from the same document.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

#pragma warning disable 0618

/// <summary>
/// With ExecuteInEditMode, Update and its loadLevel and loadTools checks also run while the editor
/// is not in play mode.
/// </summary>
[ExecuteInEditMode]
public class LevelRead : MonoBehaviour 
{
	public GameObject CannonSource;
	public GameObject CannonFloorSource;
	public GameObject CannonClusterSource;
	
	/// <summary>
	/// When set, nodes whose nodeType is "weak" are loaded as "normal"; changeStrongToNormal does
	/// the same for "strong".
	/// </summary>
	public bool changeWeakToNormal;
	public bool changeStrongToNormal;
	public GameManager gameManager;
	public ToolPanel	toolPanel;
	/// <summary>
	/// Nodes with these ids are dropped while reading, and every stick touching one of them is
	/// skipped as well, so no stick looks up a node that was never stored.
	/// </summary>
	public List<int> skipIds;
	public bool reverse = true;
	/// <summary>
	/// When set, all node positions are shifted by the smallest x and smallest y seen, so nodes at
	/// (3,-2) and (5,4) end up at (0,0) and (2,6).
	/// </summary>
	public bool normalizeNode = true;
	public TextAsset xmlFile;
	/// <summary>
	/// Break limits for stick hinge joints whose node is not "strong" while allStrong is off, and
	/// for joints made by CreateJoint.
	/// </summary>
	public float breaktorque;
	public float breakforce;
	/// <summary>
	/// Raw node x and y are divided by this; x 120 with factor 40 becomes 3.
	/// </summary>
	public float factor;
	/// <summary>
	/// Lets LoadXDocument read the name as a file path when no Resources text asset has that name.
	/// </summary>
	public bool loadFromFile = false;
	public string levelId;
	public string levelFilename = string.Empty;
	public bool loadFromWebService = true;
	public float ZAdd = 0.1f;
	/// <summary>
	/// Nodes from the objects section keyed by id; a later node with the same id replaces the
	/// earlier one. Rebuilt on every load.
	/// </summary>
	private Dictionary<int, NodeInfo> nodeInfos;
	private List<StickInfo> stickInfos;
	/// <summary>
	/// Trigger flag: Update clears it and starts LoadLevel.
	/// </summary>
	public bool loadLevel;
	public bool loadTools;
	public bool allStrong;
	public bool noRotate;
	/// <summary>
	/// WallBlocks made during the current load; replaced by a new list each time.
	/// </summary>
	public List<WallBlock> walls = new List<WallBlock>();
	/// <summary>
	/// ToolInfo components made or reused for tool entries in play mode; emptied at the start of
	/// each load.
	/// </summary>
	public List<ToolInfo> toolInfos;
	/// <summary>
	/// Root that play-mode walls, nodes, sticks, tool copies and task objects are parented to, so
	/// destroying it removes the level.
	/// </summary>
	public GameObject  loadedLevelObjects;
	public ToolSelection toolSelection;
	/// <summary>
	/// Not changed elsewhere in this class, so LoadLevel ends with LoadTasks in play mode as well
	/// as in the editor.
	/// </summary>
	private bool loadTasks = true;
	
	public bool loadAsEditable;
	public BuildManager buildManager;
	public GameManagerGrid levelEditorManager;
	public bool hideWalls = false;
	public float currentZ = 0;
	/// <summary>
	/// When set, play-mode tool entries use the ToolInfo returned by toolSelection directly instead
	/// of an instantiated copy under loadedLevelObjects.
	/// </summary>
	public bool useExistingToolinfos = false;
	
	public Camera playCamera ;
	
	/// <summary>
	/// Uses Destroy, which takes effect at the end of the frame; LoadLevel uses DestroyImmediate
	/// instead.
	/// </summary>
	public void Clear()
	{
		if(loadedLevelObjects != null)
		{
			Destroy(loadedLevelObjects);
			loadedLevelObjects = null;
		}
	}
	
	/// <summary>
	/// Waits for the full LoadLevel coroutine to finish.
	/// </summary>
	public IEnumerator LoadLevel()
	{
		yield return StartCoroutine(LoadLevel(false));
	}
	
	public GameObject wallPrefab;
	
	public List<ToolName> tools = new List<ToolName>();
	
	public LevelCreator creator;
	
	public bool loadEnvironment;
	public Material greenWallSide;
	public Material greenWallTop;
	public Material greenWallFill;
	
	public List<WallBlock> w;
	public LevelEnviroment loadedEnviroment;
	public bool nodrag;
	/// <summary>
	/// Loads in stages, yielding a frame after environment setup, after parsing and wall building,
	/// and after sticks. The order matters: nodeInfos must be complete before nodes are built, and
	/// each node's nodeObj must be set before sticks look it up to attach joints.
	/// </summary>
	public IEnumerator LoadLevel(bool temp)
	{
		currentZ = 0;
		
		
		// The old level is removed immediately so its objects are gone before the new root is made
		// in the same frame.
		if(loadedLevelObjects != null)
		{
			DestroyImmediate(loadedLevelObjects);
			loadedLevelObjects = null;
		}
		
		if(toolInfos == null)
		{
			toolInfos = new List<ToolInfo>();
		}
		toolInfos.Clear();
		
		// Always null after the block above, so a fresh root is made on every load.
		if(loadedLevelObjects == null)
		{
			loadedLevelObjects = new GameObject("LoadedLevelObjects");
		}
		
		// In editor mode the previous editor container is destroyed and replaced; walls, nodes,
		// sticks and tasks go under it instead of loadedLevelObjects.
		if(loadAsEditable)
		{
			if(	levelEditorManager.editorObjects != null)
			{
				DestroyImmediate(levelEditorManager.editorObjects);
				levelEditorManager.editorObjects = null;
			}
			
			levelEditorManager.editorObjects = new GameObject("        EditorObjects");
		}
	 	// If neither Resources nor (with loadFromFile) the file system gives a document, doc is
	 	// null and reading Root below throws.
	 	XDocument doc = LoadXDocument(levelFilename);
		
		Debug.Log("LevelRead file to read " + levelFilename);
		
		XElement xroot = doc.Root;
		
		// Defaults to "No Name" without an author element; only passed on in editor mode.
		string authorName = "No Name";
		XElement authorNode = xroot.Element("author");
		if(authorNode != null)
		{
			authorName = authorNode.Value;
		}
		
		

		
		if(loadEnvironment)
		{
			XElement camNode = xroot.Element("mainCamera");
			
			if(camNode != null)
			{
				// position and rotation children are required here; a missing one throws on Value.
				Vector3 pos = XmlHelpers.ConvertStringToVector3(camNode.Element("position").Value);
				Quaternion rot = XmlHelpers.ConvertStringToQuaternion(camNode.Element("rotation").Value);
				
				float fieldOfView = 25;
				XmlHelpers.ReadXFloat(camNode,"fov", out fieldOfView);
				
				playCamera.transform.rotation = rot;
				playCamera.transform.position = pos;
				playCamera.fieldOfView = fieldOfView;
				
				// Limits are applied only when a max element exists; a min element and a
				// CameraLimits component on the camera are then expected too.
				XElement maxNode = camNode.Element("max");
				if(maxNode != null)
				{
					XElement minNode = camNode.Element("min");
					
					CameraLimits cl = playCamera.GetComponent<CameraLimits>();
					cl.min =XmlHelpers.ConvertStringToVector3(minNode.Value);
					cl.max =XmlHelpers.ConvertStringToVector3(maxNode.Value);
				}
				
				
			}	
			
			
			XElement envNode = xroot.Element("environment");
			if(envNode != null)
			{
				// Case-insensitive parse, so an unknown name throws. Desert and Ice pick their own
				// environment; every other value uses the green one.
				LevelEnvironment env = (LevelEnvironment) Enum.Parse(typeof(LevelEnvironment), envNode.Value, true) ;
				gameManager.environment = env;
				
				GameObject envGo= null;
				GameObject src = null;
				
				
				if(env == LevelEnvironment.Desert)
				{
					src = buildManager.EnvironmentDesert;
				}
				else if(env == LevelEnvironment.Ice)
				{
					src = buildManager.EnvironmentIce;
				}
				else
				{
					src = buildManager.EnvironmentGreen;
				}
				
				// The environment is the BuildManager's existing object, not a copy, so the XML
				// position, rotation and scale change it directly before it is activated.
				envGo = src;
				
				
				XElement posNode = xroot.Element("envPos");
				if(posNode != null)
				{
					envGo.transform.position = XmlHelpers.ConvertStringToVector3(posNode.Value);
				}
				XElement rotNode = xroot.Element("envRot");
				if(rotNode != null)
				{
					envGo.transform.rotation = XmlHelpers.ConvertStringToQuaternion(rotNode.Value);
				}
				XElement sclNode = xroot.Element("envScale");
				if(sclNode != null)
				{
					envGo.transform.localScale = XmlHelpers.ConvertStringToVector3(sclNode.Value);
				}
				
				loadedEnviroment = envGo.GetComponent<LevelEnviroment>();
				
				
				// In play mode the ground height goes to the GameManager and the environment's
				// textures are put on the wall materials that the grouped wall meshes use below.
				if(envGo.GetComponent<LevelEnviroment>().ground != null && !loadAsEditable)
				{
					//store this
					gameManager.groundY = loadedEnviroment.ground.position.y;
					
					
					greenWallTop.mainTexture = loadedEnviroment.textureTop;
					greenWallFill.mainTexture = loadedEnviroment.textureFill;
					greenWallSide.mainTexture = loadedEnviroment.textureSide;
				}
				
				envGo.SetActive(true);
			}
		}		
		yield return null;
		
		string levelName = xroot.Element("name").Value;
		
		// Play mode falls back to a limit of 70 when the element is missing; the editor leaves the
		// limit untouched.
		XElement limitNode = xroot.Element("limit");
		if(! loadAsEditable)
		{
			if(limitNode != null)
			{
				gameManager.limit = float.Parse(limitNode.Value, XmlHelpers.culture);
			}
			else
			{
				gameManager.limit = 70f;//set some default
			}
		}
		
		// A level-wide stickMaterial overrides every per-node and per-stick value; None lets each
		// node or stick read its own. The parse is case-sensitive.
		StickMaterial stickMaterial = StickMaterial.None;
		
		XElement stickMaterialNode = xroot.Element("stickMaterial");
		if(stickMaterialNode != null)
		{
			stickMaterial = (StickMaterial)Enum.Parse(typeof(StickMaterial),stickMaterialNode.Value);
		}
		
		yield return StartCoroutine(LoadTools(xroot));
		
		if(loadAsEditable)
		{
			// The editor receives the tools list object itself, not a copy.
			CreatorManager.Instance.taskTools = tools;
			CreatorManager.Instance.stickMaterial = stickMaterial;
			creator.lname = levelName;
			creator.authorName = authorName;

            //load tutorial tool points
            if (TutorialToolPoints.Instance != null)
            {
                XElement tutorialPointsNode = xroot.Element("tutorialToolPoints");
                if (tutorialPointsNode != null)
                {
                    List<Transform> points = TutorialToolPoints.Instance.points;

                    //hide placeholders
                    foreach (Transform t in points)
                    {
                        t.gameObject.SetActive(false);
                    }

                    // Points are filled in document order, so there must be no more point elements
                    // than placeholders.
                    int i = 0;
                    foreach (XElement point in tutorialPointsNode.Elements("point"))
                    {
                        points[i].position = XmlHelpers.ConvertStringToVector3(point.Value);
                        points[i].gameObject.SetActive(true);
                        i++;
                    }
                }
            }
		}
		
		
		// Each sceneobject names a prefab under Resources that is instantiated with the stored
		// transform; these objects are not parented to either level root.
		foreach (XElement node in xroot.Elements("sceneobject"))
		{
			string prefabName = node.Element("name").Value;
			
			UnityEngine.Object o =Resources.Load(prefabName);
			if(o == null) Debug.Break();
			GameObject go = Instantiate( o ) as GameObject;
			XmlHelpers.ReadTransform(node, go.transform);
		}
		
		
		
		nodeInfos =new Dictionary<int, NodeInfo>();
		stickInfos = new List<StickInfo>();

		// Smallest node coordinates, used for normalization after parsing.
		float minX = float.MaxValue;
		float minY = float.MaxValue;
		
		float minXWall = float.MaxValue;
		float minYWall = float.MaxValue;
		
		walls = new List<WallBlock>();
		w = new List<WallBlock>();
		
		XElement xobjs = xroot.Element("objects");
		// Starts at 1, so blocks are named wallBlock_1, wallBlock_2 and so on.
		int blockCount = 1;
		foreach (XElement node in xobjs.Elements("object"))
		{
			XElement type = node.Element("type");
			if(type != null)
			{
				if(type.Value == "wall")
				{
					float x1 = float.Parse( node.Element("x1").Value, XmlHelpers .culture);
					float y1 = float.Parse( node.Element("y1").Value, XmlHelpers .culture);
					float x2 = float.Parse( node.Element("x2").Value, XmlHelpers .culture);
					float y2 = float.Parse( node.Element("y2").Value, XmlHelpers .culture);
					
					// Walls shorter than 2 units are dropped and use no block number; (0,0) to
					// (1,1) is about 1.41 long and is skipped.
					if(Vector2.Distance(new Vector2(x1,y1), new Vector2(x2,y2)) < 2)
					{
						continue;
					}
					GameObject wbo =Instantiate(wallPrefab) as GameObject;
					wbo.name = ("wallBlock_"+blockCount);
					WallBlock wb =wbo.GetComponent<WallBlock>();
					wb.Set(new Vector3(x1,y1, 0), new Vector3( x2,  y2 , 0));
					wbo.SetActive(true);
					
					// Optional scaleZ sets the block's z scale, which later chooses the depth of
					// its group's mesh.
					if(node.Element("scaleZ") != null)
					{
						wb.transform.localScale = new Vector3(wb.transform.localScale.x,wb.transform.localScale.y , float.Parse( node.Element("scaleZ").Value,XmlHelpers .culture));
					}
					
					walls.Add(wb);
					if(hideWalls)
					{
						wb.wallSprite.SetActiveRecursively(false);
					}
					
					
					// In play mode the block's sprite is hidden and its collider is made 0.4
					// narrower in x and 5 deep in z, while the visible surfaces come from the
					// grouped meshes built after parsing.
					if(loadAsEditable)
					{	
						wb.gameObject.transform.parent = levelEditorManager.editorObjects.transform;
					}
					else
					{
						wb.gameObject.transform.parent = loadedLevelObjects.transform;
						wb.wallSprite.SetActive(false);
						wbo.GetComponent<BoxCollider>().size = new Vector3(wbo.GetComponent<BoxCollider>().size.x -0.4f, wbo.GetComponent<BoxCollider>().size.y,5f);
					}
					
					
					
					blockCount ++;
				}
				
				if(type.Value == "tool")
				{
					// Compared in upper case; node and stick tools produce no ToolInfo.
					string toolType = node.Element("toolType").Value.ToUpper();
					
					if(toolType != "NODETOOL" && toolType != "STICKTOOL")
					{
					string feature =string.Empty;
					int count = 0;
						
						XElement n = null;
						n = node.Element("feature");
						if(n != null)
						{
							feature = n.Value;
						}
						
						n = node.Element("count");
						if(n != null)
						{
							count = int.Parse(n.Value);
						}
						
						
						if(toolSelection!= null)
						{
							// In the editor only the lookup is made; no tool object is kept.
							if(loadAsEditable)
							{
						ToolInfo toolInfo = toolSelection.Get(toolType,feature);
						Debug.Log(toolType + " ja " + feature);
							}
							else
								
							{
								//1)get toolInfo 
								ToolInfo toolInfo = toolSelection.Get(toolType,feature);
						
								//2) create a copy toolInfo ( copying toolPanel issue ) or use the actual toolInfo
							
						
								GameObject go = null;
								
								
								
								if(useExistingToolinfos)
								{
									go = toolInfo.gameObject;
								}
								else
								{
									go = Instantiate(toolInfo.gameObject) as GameObject;
									go.transform.parent = loadedLevelObjects.transform;
								}
								
								
								ToolInfo newToolInfo = go.GetComponent<ToolInfo>();
								toolInfos.Add(newToolInfo);
							}
						}
					}
				}

				if(type.Value == "node")
				{
					NodeInfo ni=new NodeInfo();
					ni.id = int.Parse( node.Element("id").Value);
					
					// Skipped ids never reach nodeInfos, so they do not affect minX or minY
					// either.
					if(skipIds.Contains(ni.id))
					{
						continue;
					}
					
					// With x 200, y 80, factor 40 and reverse on, the position is (5, -2).
					float x = float.Parse( node.Element("x").Value, XmlHelpers.culture)/factor;
					float y = float.Parse( node.Element("y").Value ,XmlHelpers.culture)/factor;
					if(reverse)
						y =  -y;

					XElement typeNode = node.Element("nodeType");
					if(typeNode != null)
						ni.type = typeNode.Value;
					
					ni.pos = new Vector2(x,y);
					
					if(changeWeakToNormal && ni.type == "weak")
					{
						ni.type = "normal";
					}
					if(changeStrongToNormal && ni.type == "strong")
					{
						ni.type = "normal";
					}
					
					
					// Only the exact lowercase names wood, iron, stone and ice are recognised;
					// anything else leaves the node's default material.
					if(stickMaterial == StickMaterial.None)
					{
						XElement materialNode = node.Element("stickMaterial");
						if(materialNode != null)
						{
							string txt = materialNode.Value;
							
							if(txt == "wood") ni.stickMaterial = StickMaterial.Wood;
							else if(txt == "iron") ni.stickMaterial = StickMaterial.Iron;
							else if(txt == "stone") ni.stickMaterial = StickMaterial.Stone;
							else if(txt == "ice") ni.stickMaterial = StickMaterial.Ice;
						}
					}
					else
					{
						ni.stickMaterial = stickMaterial;
					}
					
					if(ni.pos.x < minX)
						minX = ni.pos.x;
					if(ni.pos.y < minY)
						minY = ni.pos.y;
					
					// Indexer assignment, so a duplicate id overwrites rather than throws.
					nodeInfos[ni.id]= ni;
				}
				
				
				if(type.Value == "stick")
				{
					StickInfo si=new StickInfo();
					
					si.fromId =int.Parse( node.Element("fromId").Value);
					si.toId = int.Parse( node.Element("toId").Value);
					
					if(stickMaterial == StickMaterial.None)
					{
						XElement materialNode = node.Element("stickMaterial");
						if(materialNode != null)
						{
							string txt = materialNode.Value;
							
							if(txt == "wood") si.stickMaterial = StickMaterial.Wood;
							else if(txt == "iron") si.stickMaterial = StickMaterial.Iron;
							else if(txt == "stone") si.stickMaterial = StickMaterial.Stone;
							else if(txt == "ice") si.stickMaterial = StickMaterial.Ice;
						}
					}
					else
					{
						si.stickMaterial = stickMaterial;
					}
					
		
					stickInfos.Add(si);
				}
			}
		}
		
		// Grouped wall meshes are built in every scene except the one named LevelCreator.
		if(walls.Count > 0 && Application.loadedLevelName != "LevelCreator")
		{
			GroupWalls g = new GroupWalls();
			g.GroupAllWalls();
			
			foreach(WallGroup wg in g.wallgroups)
			{
				List<Vector2> wallPositions = wg.points;
				
				GameObject wallObjectParent = new GameObject();
				wallObjectParent.transform.parent = loadedLevelObjects.transform;
				
				// Depth comes from the first block in the group whose z scale is not 1, else it
				// stays 1; a block with scaleZ 3 gives depth 3 and depth*5 = 15 to
				// DrawMeshFromLines.
				float depth = 1f;//total fallback
				
				float z = 0f;
				
				foreach(WallBlock wb in wg.wallblocks)
				{
					if(wb.transform.localScale.z > 1 || wb.transform.localScale.z < 1)
					{
						depth = wb.transform.localScale.z;
						break;
					}
					
				}
				
				Vector.DrawMeshFromLines("wall", wallPositions.ToArray() , wallObjectParent.transform, greenWallSide, greenWallTop, greenWallFill, 2, 1.2f, depth*5f,  LineType.Open, Joins.Weld);	
				
				// For a closed group the last point is removed after the line mesh has used the
				// full list; this also changes wg.points, since wallPositions is the same list.
				// The fill mesh is extruded with a 0.5 z offset and a z scale of depth*2.5.
				if(wg.IsClosed)
				{
					GameObject go = new GameObject();
					wallPositions.RemoveAt(wallPositions.Count - 1);
					
					Mesh m = ClosedWall.CreateMesh(wallPositions.ToArray());
					m.name = "generoitu";
					
					Mesh extruded = new Mesh();
					extruded.name = "extruded";
					
					Matrix4x4 m3 = Matrix4x4.TRS(new Vector3(0,0,0.5f), Quaternion.identity, new Vector3(1,1,depth*2.5f));
					MeshExtrusion.ExtrudeMesh(m, extruded, new Matrix4x4[]{ m3 }, true);
					
					MeshFilter mf = go.AddComponent<MeshFilter>();
					mf.sharedMesh = extruded;
					
					MeshRenderer mr = go.AddComponent<MeshRenderer>();
					mr.material = greenWallFill;
					
					go.transform.parent = wallObjectParent.transform;
				}
				
				wallObjectParent.AddComponent<WallBlock>();
				
				// GetComponentsInChildren includes the parent itself, so it also goes on layer 8.
				// With depth 3, children named down or top get texture scale (1, 1.5) and children
				// named Vector move to z 2.8.
				Transform[] children = wallObjectParent.GetComponentsInChildren<Transform>();
				foreach(Transform t in children)
				{
					t.gameObject.layer = 8;//wall
					
					if(t.gameObject.name.ToLower().Contains("down") || t.gameObject.name.ToLower().Contains("top"))
					{
						t.gameObject.renderer.material.mainTextureScale = new Vector2(1,depth/2) ;
					}
					
					
					
					if(t.gameObject.name.Contains("Vector"))
					{
						t.transform.localPosition = new Vector3(0,0,depth-0.2f );
					}
				}
				
				
				
				
			}
		}
		


		yield return null;
		
		// Empties the lists of whichever manager receives the new nodes and sticks.
		if(loadAsEditable)
		{
			levelEditorManager.nodes.Clear();
			levelEditorManager.sticks.Clear();
		}
		else
		{
			gameManager.nodes.Clear();
			gameManager.sticks.Clear();
		}
		if(normalizeNode)
		{
			foreach(NodeInfo nodeInfo in nodeInfos.Values)
			{
				nodeInfo.pos -= new Vector2(minX, minY);		
			}
		}
		
		
		
		Node lowestNode = null;
		
		float zAdd= 0.00001f;
		
		
		// Nodes are built in dictionary order, not XML order.
		foreach(NodeInfo nodeInfo in nodeInfos.Values)
		{
			Node nodeCom = buildManager.BuildNode(nodeInfo);
			
			
			// In the editor each node's collider becomes a 4-unit trigger box, so it no longer
			// collides physically; the collider must be a BoxCollider.
			if(loadAsEditable)
			{
				BoxCollider bc = nodeCom.collider as BoxCollider;
				bc.size = new Vector3(4,4,4);
				bc.isTrigger = true;
			}
			
			
			// Sticks read this to find their nodes' objects and rigidbodies.
			nodeInfo.nodeObj = nodeCom.gameObject;
			
			if(nodeCom.transform.position.y == minY)
			{
				lowestNode = nodeCom;
			}
			
			
			bool overrideNoDrag = false;
			// A nodrag child of the root, whatever its content, has the same effect as the nodrag
			// field.
			if(xroot.Element("nodrag") != null)
			{
				overrideNoDrag = true;
			}
			
			//noDrag
			if(nodrag || overrideNoDrag)
			{
				nodeInfo.nodeObj.rigidbody.drag = 0;
				nodeInfo.nodeObj.rigidbody.angularDrag = 0;
			}
			
			
			// The bitwise OR keeps any constraints the node already had.
			if(noRotate)
			{
				nodeInfo.nodeObj.rigidbody.constraints  = nodeInfo.nodeObj.rigidbody.constraints |  (RigidbodyConstraints.FreezeRotation );
			}
			
			if(loadAsEditable)
			{	
				nodeInfo.nodeObj.transform.parent = levelEditorManager.editorObjects.transform;
				levelEditorManager.nodes.Add(nodeCom);
			}
			else
			{
				nodeInfo.nodeObj.transform.parent = loadedLevelObjects.transform;
				gameManager.nodes.Add(nodeCom);
			}
		}


		
		zAdd= 0.01f;
		
		foreach(StickInfo stickInfo in stickInfos)
		{
			// Sticks touching a skipped node are left out so the lookups below find both ids.
			if(skipIds.Contains(stickInfo.fromId)  || skipIds.Contains(stickInfo.toId) )
				continue;
			
			// Both ids must be in nodeInfos, or the indexer throws KeyNotFoundException.
			NodeInfo n1= nodeInfos[stickInfo.fromId];
			NodeInfo n2= nodeInfos[stickInfo.toId];
				
			
			GameObject stick = buildManager.BuildStickSprite(stickInfo, n1.pos, n2.pos);
			
			// Each stick's first child is pushed back by a stepping z offset: 0.01 for the first
			// stick, 0.02 for the next, and after about 50 sticks the step exceeds 0.5 and
			// restarts at 0, giving overlapping sprites distinct depths.
			Vector3 spritePos = stick.transform.GetChild(0).transform.localPosition;            
			spritePos.z += zAdd;
			
			stick.transform.GetChild(0).transform.localPosition = spritePos;
		
			
			zAdd+= 0.01f;
			if(zAdd > 0.5f)
			{
				zAdd = 0f;
			}

			
			
			bool overrideNoDrag = false;
			if(xroot.Element("nodrag") != null)
			{
				overrideNoDrag = true;
			}
			
			//noDrag
			if(nodrag || overrideNoDrag)
			{
				stick.rigidbody.drag = 0;
				stick.rigidbody.angularDrag = 0;
			}
			
			if(loadAsEditable)
			{	
				if(stick.collider != null)
				{
					stick.collider.isTrigger = true;
				}
				
				stick.transform.parent = levelEditorManager.editorObjects.transform;
			}
			else
			{
				stick.transform.parent = loadedLevelObjects.transform;
			}
			
			
			Stick stickComponent = stick.GetComponent(typeof(Stick)) as Stick;
			stickComponent.node1 = n1.nodeObj.GetComponent(typeof(Node)) as Node;
			stickComponent.node2 = n2.nodeObj.GetComponent(typeof(Node)) as Node;
			
			
			
			
			if(loadAsEditable)
			{	
				levelEditorManager.sticks.Add(stickComponent);
			}
			else
			{
			
				gameManager.sticks.Add(stickComponent);		
			}
			
			
			Node nodeobj;
			nodeobj = n1.nodeObj.GetComponent(typeof(Node)) as Node;
			nodeobj.AddConnectedStick(stickComponent);
			
			nodeobj = n2.nodeObj.GetComponent(typeof(Node)) as Node;
			nodeobj.AddConnectedStick(stickComponent);
				
			
			// A stick with a FixedJoint is connected to its first node only. Otherwise it needs at
			// least two HingeJoints: the first goes to n1 and the second to n2, each unbreakable
			// when its node is "strong" or allStrong is set, else using breakforce and
			// breaktorque.
			System.Array jt = stick.GetComponents(typeof(FixedJoint));
			if(jt.Length > 0)
			{
				((FixedJoint)jt.GetValue(0)).connectedBody = n1.nodeObj.rigidbody;
			}
			else
			{
				jt = stick.GetComponents(typeof(HingeJoint));
					
				var jt1 = (HingeJoint)jt.GetValue(0); 
				jt1.connectedBody = n1.nodeObj.rigidbody;
					
				if(n1.type == "strong" || allStrong)
				{
					jt1.breakForce = Mathf.Infinity;
					jt1.breakTorque = Mathf.Infinity;
				}
				else
				{
					jt1.breakForce = this.breakforce;
					jt1.breakTorque = this.breaktorque;
				}
					
				var jt2 = (HingeJoint)jt.GetValue(1); 
				jt2.connectedBody = n2.nodeObj.rigidbody;
					
				if(n2.type == "strong" || allStrong)
				{
					jt2.breakForce = Mathf.Infinity;
					jt2.breakTorque = Mathf.Infinity;
				}
				else
				{
					jt2.breakForce = this.breakforce;
					jt2.breakTorque = this.breaktorque;
				}
			}
				
				
			stick.name += stick.GetComponent<Stick>()._ID;
				
			

		}

		yield return null;
		if(loadAsEditable == false)	
		{
			// Counted only after every stick has been added.
			gameManager.originalStickCount = gameManager.sticks.Count;	
		}
		

		// The parsed document is handed over so LoadTasks does not load the file again.
		if(loadAsEditable || loadTasks)
		yield return StartCoroutine(LoadTasks(doc));
		
		
		yield return null;		
	}
	
	
	/// <summary>
	/// Replaces tools with the ToolName values under tools; names are parsed case-sensitively and
	/// an unknown one throws. An empty result becomes a new list holding only Tnt, which no longer
	/// is the object any earlier holder of the old list refers to.
	/// </summary>
	public IEnumerator LoadTools(XElement xroot)
	{
		tools.Clear();
		XElement toolsNode = xroot.Element("tools");
		if(toolsNode != null)
		{
			foreach(XElement tool in toolsNode.Elements("tool"))
			{
				tools.Add((ToolName) Enum.Parse(typeof(ToolName),tool.Value));
			}
		}
		
		if(tools.Count == 0)
		{
			tools = new List<ToolName>();
			tools.Add(ToolName.Tnt);
		}

		yield return null;
	}
	
	/// <summary>
	/// Spawns task objects from the required tasks element; without a document it loads
	/// levelFilename again.
	/// </summary>
	public IEnumerator LoadTasks(XDocument doc = null)
	{
		if(doc == null)
		{
			doc = LoadXDocument(levelFilename);	
		}
			
		XElement xroot = doc.Root;
		// Creates the play-mode root if missing, so LoadTasks can also run on its own.
		if(loadAsEditable == false)
		if(loadedLevelObjects == null)
		{
			loadedLevelObjects = new GameObject("LoadedLevelObjects");
		}
		
		// Uses the first BuildManager in the scene, not the buildManager field.
		BuildManager buildManager = FindSceneObjectsOfType(typeof(BuildManager))[0] as BuildManager;
		
		// Cleared so only task objects made in this call are recorded on the GameManager.
		gameManager.ragdoll = null;
		gameManager.basketball = null;
		
		
		
		XElement xobjs= xroot.Element("tasks");
		
		foreach (XElement n in xobjs.Elements("task"))
		{
			string taskCode = n.Element("code").Value;
			
			// Codes are matched by prefix. A prefab name containing basketball in any case picks
			// the basketball object; any other name picks the ragdoll.
			if(taskCode.StartsWith("TaskObjectGoal"))
			{
			string objectTaskPrefabName = n.Element("objectTaskPrefabName").Value;
			
			GameObject taskObject = null;
			Material mat = null;
			
			TaskObjectGoal taskObjectGoal = null;
			
			if(objectTaskPrefabName.ToLower().Contains("basketball"))
			{
				taskObject= Instantiate(buildManager.basketball, Vector3.zero, Quaternion.identity) as GameObject;
				
				taskObjectGoal = taskObject.GetComponent<Basketball>().taskObjectGoal;
				gameManager.basketball = taskObject.GetComponent<Basketball>();
				
				gameManager.basketball.ball.transform.localScale =  new Vector3(1.974098f,1.974098f,1.974098f);
				gameManager.basketball.ball.gameObject.SetActive(true);
			}
			else
			{
				taskObject = Instantiate(buildManager.ragdoll, Vector3.zero, Quaternion.identity) as GameObject;
			
				taskObjectGoal = taskObject.GetComponent<Ragdoll>().taskObjectGoal;
				gameManager.ragdoll = taskObject.GetComponent<Ragdoll>();
				
				gameManager.ragdoll.mainBody.transform.localScale = Vector3.one;
				gameManager.ragdoll.doll.gameObject.SetActive(true);
				mat = gameManager.ragdoll.bodyMaterial;
			}
			
			// Only the ragdoll path sets mat, and its alpha is set to fully opaque.
			if(mat != null)
			{
				Color c = mat.color;
				c.a = 1f;
				mat.color = c;	
			}
			
			// A task object without a goal is neither parented nor activated.
			if(taskObjectGoal == null) continue;
			
			taskObjectGoal.Initialize();

			taskObjectGoal.ReadXml(n);
			
			if(loadAsEditable)
			{
				taskObject.transform.parent = levelEditorManager.editorObjects.transform;
			}
			else
			{
				taskObject.transform.parent = loadedLevelObjects.transform;
			}
			
			// Waits one frame after the goal has read its XML before the object is activated.
			yield return null;
			taskObject.SetActive(true);
			}

			
			
			
			// TaskDemol and TaskTime codes both become an empty object named after the code with a
			// TaskDemolPercent component that reads its own settings.
			if(taskCode.StartsWith("TaskDemol") || taskCode.StartsWith("TaskTime"))
			{
				GameObject taskObject = new GameObject(taskCode);
				
				TaskDemolPercent t = taskObject.AddComponent<TaskDemolPercent>();
				
				if(loadAsEditable)
				{
					taskObject.transform.parent = levelEditorManager.editorObjects.transform;
				}
				else
				{
					taskObject.transform.parent = loadedLevelObjects.transform;
				}
				
				t.ReadXml(n);
			}
		}
		
		yield return null;
		
	
		
		
			// Reads the tool list again, so LoadTasks on its own also restores tools.
			yield return StartCoroutine(LoadTools(xroot));
		
		
		
	}
	
	/// <summary>
	/// Tries a Resources text asset first, where the name is a path under a Resources folder
	/// without extension, then a file path when loadFromFile is set; otherwise returns null.
	/// </summary>
	public XDocument LoadXDocument(string filename)
	{		
		Debug.Log("LoadXDocument");
		XDocument doc = null;
		
		TextAsset ta = Resources.Load(filename) as TextAsset;
		if(ta != null)
		{
			doc = XDocument.Parse(ta.text);	
		}
		else if(loadFromFile)
			doc = XDocument.Load(filename);
		
		
		return doc;
	}
	
	void LoadTools()
	{
		
	}
	
	private void Start()
	{
	 
	}
	
	
	/// <summary>
	/// Adds a hinge to node turning about z and connects it to stick's rigidbody with the class
	/// break limits. The zero limits have no effect because useLimits is off.
	/// </summary>
	public HingeJoint CreateJoint(GameObject node, GameObject stick)
	{
		HingeJoint hinge= node.AddComponent(typeof(HingeJoint)) as HingeJoint;

		hinge.axis = new Vector3(0,0,1);
		
		hinge.useLimits = false;
		
		hinge.breakTorque = this.breaktorque;
		hinge.breakForce = this.breakforce;
		
		hinge.limits = new JointLimits(){ max = 0,  min=0,  maxBounce= 0, minBounce =0};
		
		hinge.connectedBody  =  stick.rigidbody;
			
		return hinge;
	}
	
	
	public void CreateStick(float  x,float y)
	{
	}


	/// <summary>
	/// Each flag is cleared before acting, so one setting triggers one run. levelLoaded is set as
	/// soon as the coroutine starts, before loading has finished.
	/// </summary>
	void Update () 
	{
		if(loadLevel)
		{
			loadLevel = false;
			StartCoroutine(LoadLevel());
			
			if(gameManager != null)
			{
				gameManager.levelLoaded = true;
			}
		}
		
		if(loadTools)
		{
			loadTools = false;
			LoadTools();
		}
	}
}
