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
	
	float startTime = -1f;
	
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
		object editorLevel = GameEvents.GetData("levelEditorLoadLevel");
		object toLoad = GameEvents.GetData("levelNameToLoad") ?? editorLevel;
		inEditMode = editorLevel != null;
		if(toLoad != null) {
			levelName = Path.GetFileNameWithoutExtension(toLoad.ToString());
		}
		levelRead.levelFilename = levelName;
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
		toolPanel.InitTools(levelRead.tools);
		
		startTime = Time.time;
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnLevelStarted);
		GameStateHelper.State = GameStateHelper.GameViewActive;
	}
}
