/*
 * Runs a level editor scene, with one tool mode at a time. Each frame it reads the mouse and
 * ignores presses that land on UI layer 9 as seen by either UI camera. Depending on toolMode, a
 * click either spawns a state object (wall building, cannon or object editing, pan/zoom) or starts
 * aiming from a node. The activeState property owns one state at a time, and assigning to it ends
 * and destroys the previous state. Node aiming starts on a click on a node and goes through Aim on
 * each held frame. On release it builds a stick to an existing or new node as a command stored in
 * CommandHistory for undo.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GameManagerGrid : MonoBehaviour
{
    //Object selected with selection tool
    public Node selectedNode;
    public Camera cam;
    public GameObject nodePrefab;
    public GameObject stickPrefab;
        
    public AimCylinder aimCylinder;    //Node selected for creation of new nodes and connections
    public Collider touchCollider;     //Touch sensitive node plane
    
    public StateEditObject stateEditObject;
    public GameObject playModeObjects;
    public StatePanZoom statePanZoom;
    /// <summary>
    /// Update shows endX minus startX and endY minus startY in coordinateView each frame; this
    /// class never assigns these values.
    /// </summary>
    public double startX, endX, startY, endY;
    
    public BuildManager buildManager;
    
    private StateBase _activeState;
    
    public StateGroupObject stateGroupObject;
    public StateEditCannon stateEditCannon;
    public StateBuildWall stateBuildWall;
    
    public Camera UICamera;
    public Camera UICamera2;

    /// <summary>
    /// The setter calls EndState on the previous state and destroys its GameObject before storing
    /// the new value, so assigning null is how a tool is shut down. Assigning the state that is
    /// already active ends and destroys it as well.
    /// </summary>
    public StateBase activeState
    {
        get { return _activeState; }
        set
        {
            if (_activeState != null)
            {
                _activeState.EndState();
                Destroy(_activeState.gameObject);
                _activeState = null;
            }

            _activeState = value;
        }
    }
    
    public GameObject aimCyl;
    public GameObject settingsUI;

    private GameObject hlNodes;

    public GameObject editorObjects;
    public List<Stick> sticks;
    public List<Node> nodes;
    
    public GameObject trash;
    
    private GameObject draggedObject;

    public UILabel stickCount;
    public UILabel coordinateView;

    public LevelCreatorToolMode toolMode = 0;
   
  /// <summary>
  /// The flag is non-null only after NewLevelClicked set it before reloading the scene, so default
  /// tasks are built once per new level.
  /// </summary>
  void Start()
  {
      if (GameEvents.GetData("CreateDefaultTasks") != null)
		{
			CreateDefaultTasks();
		}
    }
    
    /// <summary>
    /// Casts from the mouse position through both UI cameras against layer 9 only (mask 1 &lt;&lt;
    /// 9 = 512). Any hit means the pointer is over UI, and Update then skips scene clicks and
    /// drags.
    /// </summary>
    public bool UICheck()
    {
        
    Ray ray = UICamera.ScreenPointToRay(Input.mousePosition);
    RaycastHit hit;
    if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 9))
    {
        return true;
    }
    ray = UICamera2.ScreenPointToRay(Input.mousePosition);
    if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 9))
    {
        return true;
    }
    
    return false;
    
   }
    
    /// <summary>
    /// If the key is missing, toolMode stays unchanged. Otherwise any active state is ended first,
    /// then the stored int is cast back to the enum.
    /// </summary>
    public void RestoreStuff()
    {
        if(PreviewLabs.PlayerPrefs.HasKey("lastEditorMode"))
        {
            int mode = PreviewLabs.PlayerPrefs.GetInt("lastEditorMode");
            if(activeState != null)
            {
                activeState = null;
                
            }
            toolMode = (LevelCreatorToolMode)(mode);
        }
    }
    
    /// <summary>
    /// Writes under the same key that RestoreStuff reads, so the next RestoreStuff call returns to
    /// this mode.
    /// </summary>
    public void StoreStuff()
    {
        PreviewLabs.PlayerPrefs.SetInt("lastEditorMode",(int)toolMode);
    }

    public void SettingsClicked()
    {
        settingsUI.SetActive(true);
    }
    
    public void CreateDefaultTasks()
		{
			// Takes the first TaskManager the scene search returns; an empty result makes the
			// index 0 lookup throw before any task is built.
			TaskManager taskManager = FindSceneObjectsOfType(typeof(TaskManager))[0] as TaskManager;
			
			GameObject tasks = new GameObject("     Tasks");
			
			GameObject t1 = new GameObject("Demolition_60");
			TaskDemolPercent dp1 = t1.AddComponent<TaskDemolPercent>();			
			dp1.percentLimit = 60;
			dp1.transform.parent = tasks.transform;
			
			GameObject t2 = new GameObject("Demolition_80");
			TaskDemolPercent dp2 = t2.AddComponent<TaskDemolPercent>();
			dp2.percentLimit = 80;
			dp2.transform.parent = tasks.transform;
			
			GameObject t3 = new GameObject("Demolition_100");
			TaskDemolPercent dp3 = t3.AddComponent<TaskDemolPercent>();
			dp3.percentLimit = 100;
			dp3.transform.parent = tasks.transform;
			
		
			GameObject t4 = new GameObject("TimedDemolition_100");
			TaskTimeLimit timedTask = t4.AddComponent<TaskTimeLimit>();
			timedTask.percentLimit = 100;
			timedTask.transform.parent = tasks.transform;
			
			// Of the four tasks, only the timed one is left inactive.
			t4.SetActive(false);

			// Initialize runs only after all four task objects are parented under the Tasks root.
			taskManager.Initialize();
			
			// Clearing the flag keeps Start from building the tasks again on a later load.
			GameEvents.SetData("CreateDefaultTasks", null);
		}
		
		/// <summary>
		/// Deletes the saved mode and level keys and sets the flag that Start checks. It then
		/// reloads the current scene, so this object and all editor objects are rebuilt.
		/// </summary>
		public void NewLevelClicked()
		{
		    PreviewLabs.PlayerPrefs.DeleteKey("lastEditorMode");
			
			PreviewLabs.PlayerPrefs.DeleteKey("levelToLoadInEditor");
			
			GameEvents.SetData("CreateDefaultTasks", true);
			Application.LoadLevel(Application.loadedLevel);
		}
    
    /// <summary>
    /// Snaps x and y to a 0.25 grid by truncating toward zero. For example, 1.3 / 0.25 = 5.2,
    /// truncated to 5, gives 1.25, and -1.3 gives -1.25. selectedNode must be non-null.
    /// </summary>
    public void Aim(Vector3 pos)
    {
    	pos.z = 0;
    	pos.x = (int)((pos.x) / .25f) * .25f;
    	pos.y = (int)((pos.y)/ .25f) * .25f;
    	
    	Vector2 v1 = new Vector2(selectedNode.transform.position.x, selectedNode.transform.position.y);
    	Vector2 v2 = new Vector2(pos.x, pos.y);
      
     aimCylinder.Set(v1, v2, 0, selectedNode);
     

    }
    
    /// <summary>
    /// Makes n the origin for aiming, then resets and shows the aim cylinder. Update then runs Aim
    /// while the button is held and commits on release because selectedNode is set.
    /// </summary>
    public void SelectNode(Node n)
    {
			if(selectedNode != null)
			{
			}
		
			selectedNode = n;
			
			aimCylinder.transform.rotation = Quaternion.identity;
			aimCylinder.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Strips the prefab's rigidbody so the editor copy has no physics body. It also puts the node
    /// on layer 30 and parents it under editorObjects.
    /// </summary>
    public Node BuildNode(Vector3 pos)
    {
      GameObject obj = Instantiate(nodePrefab, pos, Quaternion.identity) as GameObject;
      
			Destroy(obj.rigidbody);
			obj.layer = 30;
			obj.transform.parent = editorObjects.transform;
      Node n = (Node)obj.GetComponent(typeof(Node));
      
      obj.SetActive(true);
      
      return n;
    }

    /// <summary>
    /// Returns Vector3.zero when the ray misses the touch plane, so a miss looks the same as a hit
    /// at the origin.
    /// </summary>
    public Vector3 GetMousePoint(Vector3 pt)
    {
        Vector3 retPoint = Vector3.zero;

        Ray ray = cam.ScreenPointToRay(pt);
        RaycastHit hit = new RaycastHit();

        float rayDistance = float.MaxValue;

        if (touchCollider.Raycast(ray, out hit, rayDistance))
        {
            retPoint = hit.point;
            retPoint.z = 0;
        }

        return retPoint;
    }
    
    public void StoreCommand(Cmd cmd)
    {
    	GetComponent<CommandHistory>().StoreCommand(cmd);
    }
    
    public void UndoClicked()
	{
    	CommandHistory he = GetComponent<CommandHistory>();
    	// Undo runs only when the history's UndoDescription differs from "N/A".
    	if(he.UndoDescription != "N/A")
    	{
    		he.Undo();
    	}	
   	}
   	
   	/// <summary>
   	/// Stores the button's Target; Update inserts it on a later held-mouse frame that is off the UI
   	/// with no node selected.
   	/// </summary>
   	private void ToolButtonDown(GameObject btn)
    {
      draggedObject = btn.GetComponent<CreatorToolButton>().Target;
    }
    
    /// <summary>
    /// Clones a template state object, so each activation gets a fresh instance that the
    /// activeState setter later destroys.
    /// </summary>
    private StateBase CreateState(GameObject go)
    {
    	GameObject obj = Instantiate(go) as GameObject;
        return obj.GetComponent<StateBase>();
    }

    private void InsertByDrag(GameObject o)
    {
      DraggedObject dragged = o.GetComponent<DraggedObject>();
      
      // Grouped objects get a StateGroupObject and no command is stored for them. Clearing
      // draggedObject makes the insert happen only once.
      if(dragged is GroupedObject)
      {  
	
        StateGroupObject state = CreateState(stateGroupObject.gameObject) as StateGroupObject;

        
        GameObject obj = Instantiate(o) as GameObject;
        obj.SetActive(true);
        
        state.Initialize(this,obj.GetComponent<GroupedObject>());
        
        activeState = state; 
        draggedObject = null;
      }
      // Cannons are added through CmdAddLevelObject and stored in history, so this insert can be
      // undone. Other DraggedObject types match neither branch and keep draggedObject set.
      if(dragged is CannonObject)
      {
      	StateEditCannon state = CreateState(stateEditCannon.gameObject) as StateEditCannon;
      	
      	GameObject obj = Instantiate(o) as GameObject;
      	
      	obj.SetActive(true);
      	
      	CannonObject c = obj.GetComponent<CannonObject>();
      	state.Initialize(this,c);
      	
      	state.StartMoving();
      	
      	CmdAddLevelObject cmd = new CmdAddLevelObject(this,c,"Add Cannon");
      	cmd.Execute();
      	
      	StoreCommand(cmd);
      	
      	activeState = state;
      	
      	draggedObject = null;
      }
    }
    
    public void EndActiveState()
    {
      activeState = null;
    }
        
    public Cmd ConnectNodes(Node n1, Node n2)
    {
       GameObject stick = CreateStick();
       CmdConnectNodes cmd = new CmdConnectNodes(this, n1, n2,stick);
       cmd.Execute();
       
       // The stick is parented under editorObjects only after the command has run.
       stick.transform.parent = editorObjects.transform;
       
       return cmd;
    }
    
    public GameObject CreateStick()
    {
               GameObject obj = Instantiate(stickPrefab) as GameObject;
     
        //Destroy Hinge joint placed in the stick prefab if we are in editor state.
        //This is due to permament debuff that hinge joint causes in the world physics.
        Component[] joints = obj.GetComponents(typeof(HingeJoint));
        for (int i = 0; i < joints.Length; i++ )
        {
            Destroy(joints[i]);
        }

        // The stick also loses its rigidbody, like editor nodes in BuildNode.
        Destroy(obj.rigidbody);
        obj.SetActive(true);
        
        return obj;
    }

    public Cmd CreateAndConnectNodes(Node selectedNode, Vector3 newNodePos)
    {
      Node newNode = BuildNode(newNodePos);
      newNode.transform.parent = editorObjects.transform;
      
      GameObject stick = CreateStick();
      
      // The command receives the node and stick that already exist; the caller stores it in
      // history.
      CmdBuildAndConnectNode cmd = new CmdBuildAndConnectNode(this, selectedNode, newNode, stick);
      cmd.Execute();
      
      stick.transform.parent = editorObjects.transform;
      
      return cmd;
    }
    
    public void CreateAndConnectNodes(Vector3 f, Vector3 t)
    {
    }
    
    /// <summary>
    /// Returns the first node in list order within 1.5 units of pos, measured in 3D, or null if
    /// none is that close.
    /// </summary>
    public Node FindNodeAt(Vector3 pos)
    {
        foreach (Node n in nodes)
        {
        	if(Vector3.Distance(n.gameObject.transform.position, pos) < 1.5f)
            {
                    return n;
            }
        }

        return null;
    }
    
    #region Toolbar
    /// <summary>
    /// Each toolbar button ends the active state and only changes toolMode; the matching state is
    /// created on the next scene click in Update.
    /// </summary>
    public void ToolSelectClicked()
    {
  	  
    	if(activeState != null)
    	{
    		activeState = null;
    	}

    	toolMode = LevelCreatorToolMode.Select;
    }
    
    public void ToolWallClicked()
    {
    	if(activeState != null)
    	{
    		activeState = null;
    	}
    	
    	toolMode = LevelCreatorToolMode.BuildWall;
    }
    
    public void ToolNodeClicked()
    {
    	if(activeState != null)
    	{
    		activeState = null;
    	}
    	
    	toolMode = LevelCreatorToolMode.BuildNode;
    }
    
    public void ToolCameraClicked()
    {
    	if(activeState != null)
    	{
    		activeState = null;
    	}

    	toolMode = LevelCreatorToolMode.Camera;
    }

    #endregion
    
    /// <summary>
    /// Order per frame: dispatch a new click, aim while held, insert a dragged object, commit on
    /// release, drop states that deactivated themselves, then refresh the labels.
    /// </summary>
    void Update()
    {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if(!UICheck() && Input.GetMouseButtonDown(0))
        {

            ray = cam.ScreenPointToRay(Input.mousePosition);
            Debug.Log("VALITAAN");
        
            // Every click off the UI in wall mode creates a new wall state, which replaces the
            // previous one through activeState.
            if(toolMode == LevelCreatorToolMode.BuildWall)
            {
            StateBuildWall state = CreateState(stateBuildWall.gameObject) as StateBuildWall;
            state.wallMode = WallMode.Build;
            state.manager = this;
            activeState = state;
            }
            else if(toolMode == LevelCreatorToolMode.BuildNode)
            {
                
                // In node mode, only a click whose ray first hits a Node collider starts aiming.
                if(Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    Node n = (Node)hit.collider.GetComponent(typeof(Node));
                    if(n != null)
                    {
                        SelectNode(n);
                    }
                }
            }
            else if(toolMode == LevelCreatorToolMode.Select)
            {
                if(Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                            Debug.Log("VALITAAN TILASSA");
                            // A cannon takes precedence; sticks, nodes and wall blocks go to the
                            // generic edit state, and other hits do nothing.
                            CannonObject c = (CannonObject)hit.collider.GetComponent(typeof(CannonObject));
                            
                            if(c != null)
                            {
                                StateEditCannon state = CreateState(stateEditCannon.gameObject) as StateEditCannon;
                                activeState = state;
                                state.Initialize(this,c);
                            }
                            //check for wall blocks, sticks and nodes
                            else if(hit.collider.GetComponent(typeof(Stick)) != null
                                || hit.collider.GetComponent(typeof(Node)) != null
                                || hit.collider.GetComponent(typeof(WallBlock)) != null)
                            {
                                GameObject obj = hit.collider.gameObject;
                                
                                StateEditObject state = CreateState(stateEditObject.gameObject) as StateEditObject;
                                activeState = state;
                                state.Initialize(this,obj);
                            }		
                }
            }
            else if(toolMode == LevelCreatorToolMode.Camera)
            {
               StatePanZoom state = CreateState(statePanZoom.gameObject) as StatePanZoom;
               activeState = state;
            }
        }
  		
  		if(!UICheck() &&Input.GetMouseButton(0) && selectedNode != null)
  		{
  			
  			// Reuses the ray built at the top of the frame and passes the unsnapped hit point,
  			// which Aim snaps.
  			if(touchCollider.Raycast(ray, out hit, Mathf.Infinity))
        	{
  				Aim(hit.point);
  			}
  		}
  		
  		if(!UICheck() && Input.GetMouseButton(0) && selectedNode == null)
  		{
  			if(draggedObject != null)
  			{
  				InsertByDrag(draggedObject);
  			}

  			if(activeState == null && !aimCylinder.gameObject.active)
  			{
  			}
  		}

        if(Input.GetMouseButtonUp(0))
        {
        	if(selectedNode != null)
        	{
							// An existing target node is connected only when validTarget is set.
							// With no target node, a new node is built at targetPosition instead.
							if(aimCylinder.targetNode != null )
							{
								if(aimCylinder.validTarget)
								{
									Cmd cmd = ConnectNodes(selectedNode, aimCylinder.targetNode);
									
									StoreCommand(cmd);
								}
							}
							else
							{
							 Cmd cmd = CreateAndConnectNodes(selectedNode, aimCylinder.targetPosition.position);
							
							 StoreCommand(cmd);
							}
        	}
        	
        		// The cylinder is hidden and the selection cleared on every release, even when
        		// nothing was built.
        		aimCylinder.gameObject.SetActive(false);
						selectedNode = null;
        }
        
        // A state that hides its own GameObject is destroyed here. The setter then calls EndState
        // and Destroy on it again, and the object is still reachable because Destroy takes effect
        // at the end of the frame.
        if(activeState != null && !activeState.gameObject.active)
		{
   			   Destroy(activeState.gameObject);
   			   activeState = null;
		}


        // GetComponentsInChildren skips inactive objects by default, so the label counts only
        // active sticks.
        stickCount.text = "" + editorObjects.GetComponentsInChildren<Stick>().Length;

        double extentX = endX - startX;
        double extentY = endY - startY;
        coordinateView.text = extentX + ", " + extentY;
    }
    /// <summary>
    /// Toggles Time.timeScale between 0 and 1, and any other non-zero scale becomes 0.
    /// </summary>
    private void PausePressed()
    {
      if(Time.timeScale == 0)
      {
        Time.timeScale = 1;
      }else{Time.timeScale = 0;}
    }
}
