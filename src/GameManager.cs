using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Runs a level: finds the level to play, has LevelRead build it, sets up its goals and its tool
/// buttons and starts it. Holds the level's nodes and sticks, how much of the structure is down and
/// how long the level has been played.
/// </summary>
public class GameManager : MonoBehaviour {
	public static GameManager Instance;
	/// <summary>
	/// True while a level of the level editor is played; locked tools can be used then.
	/// </summary>
	public static bool inEditMode;
	
	public Camera cam;
	public Camera UICamera;
	public Camera UICamera2;
	public GameObject confirmBox;
	public LevelCompletedDialog levelCompletedDialog;
	public LevelRead levelRead;
	public TaskManager taskManager;
	public ToolPanel toolPanel;
	public TaskPipe taskPipe;
	/// <summary>
	/// The map (in the play scene, left off, for the level's tutorials), its blueprint and the helper
	/// who talks the tutorials through.
	/// </summary>
	public MapManager mapManager;
	public Blueprint blueprint;
	public GameObject uiDuke;
	
	public string levelName;
	public float limit;
	public float groundY;
	public LevelEnvironment environment;
	public List<Node> nodes = new List<Node>();
	public List<Stick> sticks = new List<Stick>();
	public int originalStickCount;
	public bool levelLoaded;
	public Ragdoll ragdoll;
	public Basketball basketball;
	
	public bool debug;
	public bool HintMode;
	public bool panDisabled;
	public ToolInfo activeTool;
	public GameObject selectedCannon;
	/// <summary>
	/// The tool last planted or placed in the level.
	/// </summary>
	public GameObject activeToolGO;
	/// <summary>
	/// Templates of the tool states, copied for each use of a tool.
	/// </summary>
	public StateInsertBomb stateInsertBomb;
	public StateMoveTool stateMoveTool;
	public StateInsertCannon stateInsertCannon;
	public StateMoveCannon stateMoveCannon;
	public StateShootCannon stateShootCannon;
	public StateInsertAnvil stateInsertAnvil;
	public StateInsertBallbreaker stateInsertBallbreaker;
	public StateCutter stateCutter;
	public StateLaserCutter stateLaserCutter;
	StateBase activeState;
	/// <summary>
	/// The laser cutter picked on the tool bar: its state begins on the next press in the level.
	/// </summary>
	ToolInfo pickedLaser;
	Collider touchCollider;
	
	float startTime = -1f;
	/// <summary>
	/// Tools taken since the level started.
	/// </summary>
	public int toolsUsed;
	
	void Awake() {
		Instance = this;
	}
	
	void OnDestroy() {
		if(Instance == this) Instance = null;
	}
	
	/// <summary>
	/// Seconds played since the level started, in game time, so a pause stops it; 0 before.
	/// </summary>
	public float time {
		get { return startTime < 0 ? 0 : Time.time - startTime; }
	}
	
	/// <summary>
	/// Per cent of the structure demolished: of originalStickCount, the sticks no longer standing,
	/// that is taken off their hinges (invalid), destroyed or inactive. 12 sticks with 3 down give 25.
	/// </summary>
	public float score {
		get {
			if(originalStickCount <= 0) return 0;
			int standing = 0;
			foreach(Stick s in sticks) {
				if(s != null && !s.isInvalid && s.gameObject.activeInHierarchy) standing++;
			}
			return 100f * (originalStickCount - standing) / originalStickCount;
		}
	}
	
	public List<ToolButton> toolButtons {
		get { return toolPanel.buttons; }
	}
	
	public TaskManager GetTaskManager() {
		return taskManager;
	}
	
	/// <summary>
	/// Sandbox levels are named so; they offer the tool of the map level instead of their own.
	/// </summary>
	public bool IsSandboxLevel() {
		return levelName != null && levelName.ToLower().Contains("sandbox");
	}
	
	/// <summary>
	/// True when the pointer is over a UI widget (layer 9) of either UI camera.
	/// </summary>
	public bool UICheck() {
		RaycastHit hit;
		foreach(Camera c in new Camera[] { UICamera, UICamera2 }) {
			if(c != null && Physics.Raycast(c.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, 1 << 9)) return true;
		}
		return false;
	}
	
	/// <summary>
	/// The level named through GameEvents by the scene that loaded this one (levelNameToLoad, or
	/// the file the level editor wrote) is played, else the one set on this object.
	/// </summary>
	IEnumerator Start() {
		// Loading, whatever state the scene before left, until the level is built and started.
		GameStateHelper.State = GameStateHelper.GameViewLoading;
		// Playing the level again (ResetLevel) keeps its ambience; only entering it fades to it.
		bool entering = !levelLoaded;
		object editorLevel = GameEvents.GetData("levelEditorLoadLevel");
		object toLoad = GameEvents.GetData("levelNameToLoad") ?? editorLevel;
		inEditMode = editorLevel != null;
		if(toLoad != null) {
			levelName = Path.GetFileNameWithoutExtension(toLoad.ToString());
		}
		// A custom level is read from the file its download was saved to (CustomLevel starts this
		// object then); the load asked of LevelRead is the one run here.
		if(!levelRead.loadFromFile) levelRead.levelFilename = levelName;
		levelRead.loadLevel = false;
		if(mapManager != null) mapManager.InitLevels(levelName);
		originalStickCount = -1;
		levelLoaded = true;
		yield return StartCoroutine(levelRead.LoadLevel());
		// LevelRead counts the sticks once everything is built, so no count means no level.
		if(originalStickCount < 0) {
			Debug.LogError("Level " + levelName + " could not be loaded");
			yield break;
		}
		
		taskManager.Initialize();
		yield return StartCoroutine(taskManager.SetTasks(PlayInfos.Instance.GetOrCreatePlayInfo(levelName)));
		taskManager.SetActiveTask();
		taskPipe.Initialize(taskManager);
		toolPanel.InitTools(levelRead.tools);
		toolsUsed = 0;
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolCountChanged");
		
		startTime = Time.time;
		if(entering && EffectManager.Instance != null) {
			// Coming from another level, not the map's music, that level's ambience stops first.
			if(!AudioController.IsPlaying("gameMusic")) AudioController.StopAll();
			EffectManager.Instance.StartCoroutine(EffectManager.Instance.GameStartRoutine(environment));
		}
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnLevelStarted);
		GameStateHelper.State = GameStateHelper.GameViewActive;
	}
	
	void OnToolCountChanged(NotificationCenter.Notification n) {
		int change = (int)n.data["change"];
		if(change < 0) toolsUsed -= change;
	}
	
	/// <summary>
	/// Every goal has ended: the done state stops the goals and tools, OnLevelCompleted is posted
	/// and the progress is saved a moment later.
	/// </summary>
	public void LevelCompleted() {
		GameStateHelper.State = GameStateHelper.GameViewComplete;
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnLevelCompleted);
		taskManager.StartCoroutine("WriteData");
	}
	
	/// <summary>
	/// Plays the level again from its start: OnResetLevel clears what the play left, then the level
	/// is built again with its tools and goals and its clock restarts.
	/// </summary>
	public void ResetLevel() {
		GameStateHelper.State = GameStateHelper.GameViewLoading;
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnResetLevel);
		levelCompletedDialog.gameObject.SetActive(false);
		startTime = -1f;
		StartCoroutine(Start());
	}
	
	/// <summary>
	/// Saves, then plays the level after this one in levels.xml; after the last one, the map.
	/// </summary>
	public void NextLevel() {
		bool found = false;
		foreach(System.Xml.Linq.XElement l in System.Xml.Linq.XDocument.Parse((Resources.Load("levels") as TextAsset).text).Root.Elements("level")) {
			if(found) {
				PlayInfos.Instance.WritePlayinfos();
				GameEvents.SetData("levelNameToLoad", l.Element("file").Value);
				Application.LoadLevel(Application.loadedLevelName);
				return;
			}
			found = l.Element("file").Value == levelName;
		}
		BackToMenu();
	}
	
	public void BackToMenu() {
		PlayInfos.Instance.WritePlayinfos();
		Application.LoadLevel("mainmenu");
	}
	
	/// <summary>
	/// A press on a tool button picks that tool; a press on a bomb in the level starts moving it. A
	/// press on a placed cannon's aim (its middle) aims it, on the rest of it drags it. After the
	/// laser cutter's button, the next press in the level begins its state there.
	/// </summary>
	void Update() {
		if(!Input.GetMouseButtonDown(0)) return;
		RaycastHit hit;
		if(Physics.Raycast(UICamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity)) {
			ToolButton button = hit.collider.GetComponent<ToolButton>();
			if(button != null) SelectTool(button);
			return;
		}
		if(pickedLaser != null) {
			StartState(stateLaserCutter, pickedLaser);
			pickedLaser = null;
			return;
		}
		Cannon aimed = CheckCannon(Input.mousePosition);
		if(aimed != null) {
			StartState(stateShootCannon, toolPanel.toolInfos.GetToolInfo(aimed.toolname));
			return;
		}
		foreach(RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition))) {
			Bomb bomb = h.collider.GetComponent<Bomb>();
			if(bomb != null) {
				StartState(stateMoveTool, toolPanel.toolInfos.GetToolInfo(bomb.toolname));
				((StateMoveTool)activeState).dummyBomb = bomb;
				return;
			}
			Cannon cannon = h.collider.GetComponent<Cannon>();
			if(cannon != null) {
				StartState(stateMoveCannon, toolPanel.toolInfos.GetToolInfo(cannon.toolname));
				((StateMoveCannon)activeState).dummyBomb = cannon;
				return;
			}
		}
	}
	
	/// <summary>
	/// A tool with none left, or locked (outside the level editor, or by a goal), is not picked.
	/// Otherwise it becomes the active tool, OnToolSelect is posted with it and its state starts.
	/// </summary>
	public void SelectTool(ToolButton button) {
		ToolInfo toolInfo = button.toolInfo;
		if(toolInfo.count <= 0 || toolInfo.toolStatus.isLocked && !inEditMode || button.taskLock) return;
		StateBase state = null;
		if(toolInfo.itemPrefab != null && toolInfo.itemPrefab.GetComponent<Bomb>() != null) {
			state = stateInsertBomb;
		}
		// Cannons, anvils, ball breakers and cutters get their states here.
		if(toolInfo.toolname.ToString().StartsWith("Cannon")) state = stateInsertCannon;
		if(toolInfo.toolname == ToolName.Anvil) state = stateInsertAnvil;
		if(toolInfo.toolname == ToolName.Ballbreaker) state = stateInsertBallbreaker;
		if(toolInfo.toolname == ToolName.CutterTool) state = stateCutter;
		if(toolInfo.toolname == ToolName.LaserCutter) state = stateLaserCutter;
		if(state == null) return;
		activeTool = toolInfo;
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnToolSelect, iTween.Hash("ToolInfo", toolInfo));
		if(Tutorial.instance != null && state == stateCutter) Tutorial.instance.ShowChainsawTutorial();
		if(Tutorial.instance != null && state == stateLaserCutter) Tutorial.instance.ShowLaserCutterTutorial();
		pickedLaser = state == stateLaserCutter ? toolInfo : null;
		if(pickedLaser == null) StartState(state, toolInfo);
	}
	
	/// <summary>
	/// The cannon whose aim is under the screen point, or null.
	/// </summary>
	public Cannon CheckCannon(Vector3 screenPos) {
		foreach(RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(screenPos))) {
			CannonAim aim = h.collider.GetComponent<CannonAim>();
			if(aim != null) return aim.cannon;
		}
		return null;
	}
	
	/// <summary>
	/// A copy of the template takes over from the state before it, which has ended by then.
	/// </summary>
	void StartState(StateBase template, ToolInfo toolInfo) {
		if(activeState != null) Destroy(activeState.gameObject);
		activeState = (Instantiate(template.gameObject) as GameObject).GetComponent<StateBase>();
		activeState.Initialize(this, toolInfo);
	}
	
	/// <summary>
	/// The point of the touch plane under the screen point, at z 0; Vector3.zero off the plane.
	/// </summary>
	public Vector3 GetMousePoint(Vector3 pt) {
		if(touchCollider == null) {
			touchCollider = GameObject.FindGameObjectWithTag("touchcollider").collider;
		}
		RaycastHit hit;
		if(!touchCollider.Raycast(cam.ScreenPointToRay(pt), out hit, float.MaxValue)) return Vector3.zero;
		Vector3 p = hit.point;
		p.z = 0;
		return p;
	}
	
	public void GetTouchPosition(ref Vector3 pos) {
		pos = GetMousePoint(Input.mousePosition);
	}
	
	public void GetTouchPosition(ref Vector3 pos, Vector3 screenPos) {
		pos = GetMousePoint(screenPos);
	}
}
