using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The level map; currentLevel is the number of the level being played. Each level of levels.xml
/// takes a level spot of the map, in order, with its saved play; the white line joins them and the
/// duke runs along it. A tap on a playable level sends the duke there, a tap on the level he stands
/// on opens its blueprint, and the blueprint's play button loads the play scene with that level.
/// Dragging slides the map sideways, as far as the levels reach.
/// </summary>
public class MapManager : MonoBehaviour {
	
	public static MapManager Instance;
	public int currentLevel;
	/// <summary>
	/// The level spots, in order; those left over when levels.xml runs out are hidden and dropped.
	/// </summary>
	public List<MapLevel> mapLevels = new List<MapLevel>();
	public MapDuke duke;
	public GameObject levels;
	public VectorLine whiteLine;
	public Material lineMaterial;
	/// <summary>
	/// Points of the white line from one level to the next.
	/// </summary>
	public int lineSteps = 8;
	public Camera cam;
	public Collider touchCollider;
	public bool panDisabled;
	public bool blueprintOn;
	/// <summary>
	/// Set by AzureManager when the players' profiles have arrived; nothing on the map reads it yet.
	/// </summary>
	public bool fetchFacebook;
	
	/// <summary>
	/// True while the map stands idle (the duke still, no blueprint), when a tutorial may show.
	/// </summary>
	public bool waitForTutorial {
		get { return !duke.IsRunning && !blueprintOn; }
	}
	
	Vector3 pressPos;
	Vector3 grabPoint;
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// The duke starts on the furthest level that can be played.
	/// </summary>
	void Start () {
		InitLevels(null);
		Vector3[] points = new Vector3[mapLevels.Count];
		for(int i = 0; i < mapLevels.Count; i++) {
			points[i] = mapLevels[i].transform.position;
		}
		
		// A spline through the levels: level i is its point i * lineSteps, at the length of the
		// line up to there.
		whiteLine = new VectorLine("WhiteLine", new Vector3[(points.Length - 1) * lineSteps + 1], lineMaterial, 2f, LineType.Continuous);
		Vector.MakeSplineInLine(whiteLine, points, (points.Length - 1) * lineSteps, false);
		float distance = 0;
		for(int i = 0; i < whiteLine.points3.Length; i++) {
			if(i > 0) distance += Vector3.Distance(whiteLine.points3[i - 1], whiteLine.points3[i]);
			if(i % lineSteps == 0) {
				mapLevels[i / lineSteps].stepsIndex = i;
				mapLevels[i / lineSteps].distance = distance;
			}
		}
		Vector.DrawLine3D(whiteLine);
		
		duke.SetLevel(GetCurrentLevel());
		ResetMap(false);
		// The music starts with the game; back from a level, its ambience fades back to the music.
		if(EffectManager.Instance != null) {
			if(AudioController.GetPlayingAudioObjects().Length == 0) EffectManager.Instance.StartMusicFirstTime();
			else if(!AudioController.IsPlaying("gameMusic")) {
				EffectManager.Instance.StartCoroutine(EffectManager.Instance.GameStopRoutine());
				// Back from a level the promo ad counts the visit; invoked, it runs after the ads' Start hides them.
				MelterioAds.Instance.Invoke("Show", 0);
			}
		}
		Tutorial tutorial = FindObjectOfType(typeof(Tutorial)) as Tutorial;
		if(tutorial != null) tutorial.ShowMapFirstTutorial();
	}
	
	/// <summary>
	/// Each level of levels.xml takes a level spot, in order, with its saved play, and the duke
	/// stands on the current level: the one named played, or with none named the furthest that can
	/// be played. The play scene holds a map too, left off, that its GameManager fills so with the
	/// level being played.
	/// </summary>
	public void InitLevels (string played) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml((Resources.Load("levels") as TextAsset).text);
		XmlNodeList files = doc.SelectNodes("levels/level/file");
		while(mapLevels.Count > files.Count) {
			mapLevels[files.Count].gameObject.SetActive(false);
			mapLevels.RemoveAt(files.Count);
		}
		for(int i = 0; i < mapLevels.Count; i++) {
			MapLevel level = mapLevels[i];
			level.levelNum = i;
			level.levelName = files[i].InnerText;
			level.levelNumTxt.text = (i + 1).ToString();
			level.playInfos = PlayInfos.Instance.GetOrCreatePlayInfo(level.levelName);
			level.starCount = level.playInfos.completedTasks.Count;
			if(i > 0) level.beforeLevel = mapLevels[i - 1];
			level.InitStars(level.threeStars.Count, level.starCount, level.beforeLevel);
			if(played == null ? IsLevelPlayable(level) : level.levelName == played) currentLevel = i;
		}
		duke.SetLevel(GetCurrentLevel());
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			pressPos = Input.mousePosition;
			grabPoint = TouchPoint();
		}
		// The point grabbed stays under the finger.
		if(Input.GetMouseButton(0) && !panDisabled) {
			Vector3 p = cam.transform.position;
			p.x = Mathf.Clamp(p.x + grabPoint.x - TouchPoint().x, mapLevels[0].transform.position.x, mapLevels[mapLevels.Count - 1].transform.position.x);
			cam.transform.position = p;
		}
		// A press let go where it began is a tap.
		if(Input.GetMouseButtonUp(0) && Vector3.Distance(pressPos, Input.mousePosition) < 10) {
			foreach(RaycastHit hit in Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition))) {
				MapLevel level = hit.collider.GetComponent<MapLevel>();
				if(level != null) Tap(level);
			}
		}
	}
	
	Vector3 TouchPoint () {
		RaycastHit hit;
		touchCollider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
		return hit.point;
	}
	
	/// <summary>
	/// A locked level does nothing. On the level the duke stands on, its blueprint opens; on another
	/// he runs there, and it becomes the current level.
	/// </summary>
	void Tap (MapLevel level) {
		if(!IsLevelPlayable(level)) return;
		if(level == duke.currentLevel && !duke.IsRunning) {
			StartCoroutine(OpenBlueprint(level));
			return;
		}
		currentLevel = level.levelNum;
		duke.RunTo(level);
	}
	
	/// <summary>
	/// The plan is drawn while the map fades out; then the level's goals are loaded for the goal
	/// icons, and the play and close buttons come on.
	/// </summary>
	IEnumerator OpenBlueprint (MapLevel level) {
		blueprintOn = true;
		touchCollider.enabled = false;
		BlueprintRenderer blueprint = BlueprintRenderer.Instance;
		yield return StartCoroutine(blueprint.Show(level.levelName));
		LevelRead levelRead = GameManager.Instance.levelRead;
		levelRead.levelFilename = level.levelName;
		yield return StartCoroutine(levelRead.LoadTasks());
		GameManager.Instance.GetTaskManager().Initialize();
		yield return StartCoroutine(blueprint.InitTasks(level.levelName));
		blueprint.EnableButtons();
		if(!PreviewLabs.PlayerPrefs.HasKey("firstBlueprint") && Tutorial.instance != null) Tutorial.instance.ShowFirstBlueprint();
	}
	
	/// <summary>
	/// The blueprint's play button: the play scene loads with the current level.
	/// </summary>
	void PlayLevel () {
		GameEvents.SetData("levelNameToLoad", GetCurrentLevel().levelName);
		Application.LoadLevel("level_scene_final");
	}
	
	/// <summary>
	/// Back to the map's state; with clearLevel the goals loaded for a blueprint go too.
	/// </summary>
	public void ResetMap (bool clearLevel) {
		GameStateHelper.State = GameStateHelper.MapViewActive;
		if(clearLevel) GameManager.Instance.levelRead.Clear();
	}
	
	public MapLevel GetCurrentLevel () {
		return mapLevels[currentLevel];
	}
	
	public int GetAllStarCount () {
		int stars = 0;
		foreach(MapLevel level in mapLevels) {
			stars += level.starCount;
		}
		return stars;
	}
	
	/// <summary>
	/// Visited levels (with a star) can be played, and so can the first level and the level after
	/// a visited one.
	/// </summary>
	public bool IsLevelPlayable (MapLevel level) {
		return level.starCount > 0 || level.levelNum == 0 || level.beforeLevel != null && level.beforeLevel.starCount > 0;
	}
	
	/// <summary>
	/// A key an older version kept in the engine's PlayerPrefs moves to PreviewLabs' store, where it
	/// is read now: type "i" holds an int, any other a string.
	/// </summary>
	public static void CheckOldPrefs (string key, string type) {
		if(!PlayerPrefs.HasKey(key)) return;
		if(type == "i") {
			PreviewLabs.PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key));
		} else {
			PreviewLabs.PlayerPrefs.SetString(key, PlayerPrefs.GetString(key));
		}
		PlayerPrefs.DeleteKey(key);
	}
}
