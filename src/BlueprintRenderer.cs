/*
 * Builds a blueprint preview of a level and drives the screen that shows it over the map. Show
 * fades the map out, then Render reads the level's XML into node, stick and wall data and its
 * bounding box, and Draw turns that data into vector lines that a dedicated camera renders into
 * renderTexture. DestroyDrawing then removes the line objects, and the blueprint folds out.
 * InitTasks and EnableButtons finish loading, while Hide and BackToMap restore the map. Update
 * runs the gradient fade that Show waits on, and the static Instance is set in Awake and cleared
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

public class BlueprintRenderer : MonoBehaviour
{
  public Material chalkLine;
  public Material wallLine;
  public Transform holder;
  public Camera cam;
  public RenderTexture renderTexture;
  public Blueprint blueprint;
  public Transform bg;
  public Material bgMat;
  public BuildManager buildManager;
  public BlueprintTasks tasks;
  public GameObject toolsButton;
  public Camera vecCam;

  private Texture2D sc;
  /// <summary>
  /// Nodes are keyed by their XML id so that sticks can look up both endpoints in Draw; this
  /// dictionary is overwritten entry by entry rather than cleared between renders.
  /// </summary>
  private Dictionary<int, NodeInfo> nodeInfos = new Dictionary<int, NodeInfo>();
  private List<StickInfo> stickInfos = new List<StickInfo>();
  private List<Vector2> wallsFrom = new List<Vector2>();
  private List<Vector2> wallsTo = new List<Vector2>();
  /// <summary>
  /// Any node id listed here is left out of parsing, and any stick touching such an id is not
  /// drawn.
  /// </summary>
  private List<int> skipIds = new List<int>();
  /// <summary>
  /// Bounding box of every parsed node and wall endpoint, in XML units times 4; Draw subtracts its
  /// minimum so the drawing starts at the holder's origin.
  /// </summary>
  private float minX = float.MaxValue;
  private float minY = float.MaxValue;
  private float maxX = float.MinValue;
  private float maxY = float.MinValue;
  private XmlDocument doc = new XmlDocument();
  public static BlueprintRenderer Instance;
	public GameObject[] objectsToActivate;
	public MapManager mapManager;
	public GameObject container;
	public GameObject playButton;
	public GameObject closeButton;
	public UISprite gradient;
	public GameObject duke;
  public GameObject loading;
	public Transform[] objectsToAnimate;

  /// <summary>
  /// Set by Show and cleared by Update once the gradient alpha reaches 1; Show waits on it before
  /// hiding the map.
  /// </summary>
  bool fade;
	float fadeTime;
  bool bubbleOn;
  public float foldOutTime = 1.0f;
  public iTween.EaseType easeType = iTween.EaseType.easeInCubic;

  void Start()
  {
    blueprint.FoldIn();
    // When the level editor has left level data to load, the game camera is switched on and this
    // renderer's parent is deactivated, so the blueprint screen stays hidden.
    if (GameEvents.GetData("levelEditorLoadLevel") != null)
    {
      GameManager.Instance.cam.gameObject.SetActive(true);
      transform.parent.gameObject.SetActive(false);
    }
  }

  public IEnumerator Render(string levelName)
  {
    string filename = levelName + ".xml";

    TextAsset data = Resources.Load(levelName) as TextAsset;

    if (data == null)
      UnityEngine.Debug.Log("Error loading resource: " + filename);

    // Sticks only store node ids and are resolved later in Draw, so nodes and sticks may come in
    // any order in the file.
    doc.LoadXml(data.text);

    // XML coordinates are multiplied by 4 here and by 0.5 in Draw, so an XML x of 20 with a
    // minimum x of 10 ends up at (80 - 40) * 0.5 = 20 units from the holder.
    int factor = 4;
    bool reverse = false;
    minX = float.MaxValue;
    minX = float.MaxValue;
    minY = float.MaxValue;
    maxX = float.MinValue;
    maxY = float.MinValue;

    XmlElement xml = doc.DocumentElement;
    XmlNodeList nodes = xml.SelectNodes("objects/object");
    stickInfos = new List<StickInfo>();
    wallsFrom = new List<Vector2>();
    wallsTo = new List<Vector2>();

    foreach (XmlNode node in nodes)
    {
      XmlNode type = node.SelectSingleNode("type");
      if (type != null)
      {
        if (type.InnerText == "node")
        {
          NodeInfo ni = new NodeInfo();
          ni.id = int.Parse(node.SelectSingleNode("id").InnerText);
          if (skipIds.Contains(ni.id))
            continue;
          // Coordinates are parsed with XmlHelpers.culture rather than the current culture.
          float x = float.Parse(node.SelectSingleNode("x").InnerText, XmlHelpers.culture) * factor;
          float y = float.Parse(node.SelectSingleNode("y").InnerText, XmlHelpers.culture) * factor;
          if (reverse)
            y *= -1;
          XmlNode typeNode = node.SelectSingleNode("nodeType");
          if (typeNode != null)
          {
            ni.type = typeNode.InnerText;
          }
          ni.pos = new Vector2(x, y);
          minX = Mathf.Min(x, minX);
          minY = Mathf.Min(y, minY);
          maxX = Mathf.Max(x, maxX);
          maxY = Mathf.Max(y, maxY);
          nodeInfos[ni.id] = ni;
        }
        if (type.InnerText == "stick")
        {
          StickInfo si = new StickInfo();
          si.fromId = int.Parse(node.SelectSingleNode("fromId").InnerText);
          si.toId = int.Parse(node.SelectSingleNode("toId").InnerText);
          stickInfos.Add(si);
        }
        if (type.InnerText == "wall")
        {
          // Both wall endpoints are scaled and then folded into the same bounding box as the
          // nodes.
          wallsFrom.Add(new Vector2(float.Parse(node.SelectSingleNode("x1").InnerText, XmlHelpers.culture) * factor, float.Parse(node.SelectSingleNode("y1").InnerText, XmlHelpers.culture) * factor));
          wallsTo.Add(new Vector2(float.Parse(node.SelectSingleNode("x2").InnerText, XmlHelpers.culture) * factor, float.Parse(node.SelectSingleNode("y2").InnerText, XmlHelpers.culture) * factor));
          minX = Mathf.Min(wallsFrom[wallsFrom.Count - 1].x, minX);
          minY = Mathf.Min(wallsFrom[wallsFrom.Count - 1].y, minY);
          maxX = Mathf.Max(wallsFrom[wallsFrom.Count - 1].x, maxX);
          maxY = Mathf.Max(wallsFrom[wallsFrom.Count - 1].y, maxY);
          minX = Mathf.Min(wallsTo[wallsTo.Count - 1].x, minX);
          minY = Mathf.Min(wallsTo[wallsTo.Count - 1].y, minY);
          maxX = Mathf.Max(wallsTo[wallsTo.Count - 1].x, maxX);
          maxY = Mathf.Max(wallsTo[wallsTo.Count - 1].y, maxY);
        }
      }
    }
    yield return StartCoroutine(Draw());
  }

  /// <summary>
  /// Every shape is placed relative to the bounding-box minimum and parented to holder on layer 19,
  /// so moving holder moves the whole drawing at once.
  /// </summary>
  private IEnumerator Draw()
  {
    vecCam.gameObject.SetActive(true);
    Vector.SetCamera(vecCam);

    float factor = 0.5f;

    foreach (StickInfo stickInfo in stickInfos)
    {
      if (skipIds.Contains(stickInfo.fromId) || skipIds.Contains(stickInfo.toId))
      {
        continue;
      }
      // Both ids must belong to parsed, non-skipped nodes, or the dictionary lookup throws.
      NodeInfo n1 = nodeInfos[stickInfo.fromId];
      NodeInfo n2 = nodeInfos[stickInfo.toId];
      Vector2[] linePoints = new Vector2[2];
      linePoints[0] = (n1.pos - new Vector2(minX, minY)) * factor;
      linePoints[1] = (n2.pos - new Vector2(minX, minY)) * factor;

      VectorLine line = new VectorLine("StickLine", linePoints, chalkLine, 2.0f, LineType.Continuous);
      line.vectorObject.transform.parent = holder;
      line.vectorObject.gameObject.layer = 19;
      Vector.DrawLine(line, holder);

      Vector2[] nodePoints = new Vector2[10];
      // Each end of the stick gets a circle of radius 1, drawn from a 10-point discrete line,
      // centred half a unit below and left of the endpoint.
      linePoints[0] = new Vector2(linePoints[0].x - 0.5f, linePoints[0].y - 0.5f);
      VectorLine node1 = new VectorLine("Node", nodePoints, chalkLine, 1.9f, LineType.Discrete, Joins.Weld);
      Vector.MakeCircleInLine(node1, linePoints[0], 1.0f);
      node1.vectorObject.transform.parent = holder;
      node1.vectorObject.gameObject.layer = 19;
      Vector.DrawLine(node1, holder);

      linePoints[1] = new Vector2(linePoints[1].x - 0.5f, linePoints[1].y - 0.5f);
      VectorLine node2 = new VectorLine("Node", nodePoints, chalkLine, 1.9f, LineType.Discrete, Joins.Weld);
      Vector.MakeCircleInLine(node2, linePoints[1], 1.0f);
      node2.vectorObject.transform.parent = holder;
      node2.vectorObject.gameObject.layer = 19;
      Vector.DrawLine(node2, holder);
    }
    for (int i = 0; i < wallsFrom.Count; i++)
    {
      Vector2[] linePoints = new Vector2[2];
      linePoints[0] = (wallsFrom[i] - new Vector2(minX, minY)) * factor;
      linePoints[1] = (wallsTo[i] - new Vector2(minX, minY)) * factor;
      VectorLine wall = new VectorLine("WallLine", linePoints, wallLine, 2.5f, LineType.Continuous);
      Vector.SetTextureScale(wall, 1.0f);
      wall.vectorObject.transform.parent = holder;
      wall.vectorObject.gameObject.layer = 19;
      Vector.DrawLine(wall, holder);
    }

    // The bounds are scaled by the same 0.5 as the line points, so xDiff and yDiff measure the
    // drawing in holder units.
    minX *= factor;
    maxX *= factor;
    minY *= factor;
    maxY *= factor;

    float xDiff = maxX - minX;
    float yDiff = maxY - minY;

    vecCam.gameObject.SetActive(true);
    // The holder is moved to the point at the centre of the camera's view and then shifted back by
    // half the extents, which centres the drawing on screen.
    Ray centreRay = vecCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1.0f));
    Vector3 centre = centreRay.GetPoint(0);
    centre.z = holder.transform.position.z;
    holder.transform.position = centre; ;
    holder.transform.Translate(-xDiff / 2, -yDiff / 2, 0);
    // The camera is sized from the larger extent, so an extent of 140 gives 70 + (140 - 100) / 2 =
    // 90, and an extent of 100 gives 70.
    if (xDiff > yDiff)
    {
      vecCam.orthographicSize = 70 + (xDiff - 100) / 2;
    }
    else
    {
      vecCam.orthographicSize = 70 + (yDiff - 100) / 2;
    }

    RenderTexture.active = vecCam.targetTexture;
    vecCam.targetTexture = renderTexture;
    vecCam.Render();
    // Draw yields one frame after setting grab, so the line objects still exist for that frame
    // before Show runs DestroyDrawing.
    vecCam.gameObject.GetComponent<RenderCamera>().grab = true;
    yield return 0;
  }

  IEnumerator DestroyDrawing()
  {
    // Removes every line object that Draw parented to holder, then turns the vector camera off and
    // clears the active render texture.
    foreach (Transform child in holder)
    {
      if (child.gameObject != holder.gameObject)
      {
        Destroy(child.gameObject);
      }
    }

    vecCam.gameObject.SetActive(false);
    RenderTexture.active = null;
    yield return 0;
  }

  void Awake()
  {
		Instance = this;
  }

  void OnDestroy()
  {
		Instance = null;
  }

  /// <summary>
  /// Map input and the UI camera are turned off first, and the gradient fade must finish before the
  /// map's levels and white line are hidden.
  /// </summary>
  public IEnumerator Show(string levelName)
  {
		mapManager.enabled = false;

		playButton.transform.localScale = Vector3.one;
		GameManager.Instance.UICamera.enabled = false;
		toolsButton.SetActive(false);
		fade = true;
		gradient.gameObject.SetActive(true);
		mapManager.panDisabled = true;
		iTween.ScaleTo(mapManager.duke.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "isLocal", true));
		//fade map
		GameStateHelper.State = GameStateHelper.BluePrintLoading;
		mapManager.enabled = false; ;
		while (fade)
		{
			yield return 0;
		}
		mapManager.levels.SetActive(false);
		mapManager.whiteLine.vectorObject.SetActive(false);
		yield return null;
    loading.SetActive(true);
		container.SetActive(true);
        // The drawing is rendered, its line objects destroyed and the task list cleared before the
        // blueprint is made visible and folded out.
        yield return StartCoroutine(Render(levelName));
		yield return StartCoroutine(DestroyDrawing());
		yield return StartCoroutine(tasks.ClearTasks());
      yield return new WaitForSeconds(0.3f);

      blueprint.gameObject.SetActive(true);
      blueprint.sprite.SetActive(true);
      closeButton.SetActive(false);
      playButton.SetActive(false);

      cam.enabled = true;
      yield return StartCoroutine(blueprint.FoldOutAnimate());
  }

 
  /// <summary>
  /// Hides the loading indicator, shows the duke and task objects, and waits for the task list of
  /// the given level to initialise.
  /// </summary>
  public IEnumerator InitTasks(string levelname)
  {
    loading.SetActive(false);
    duke.SetActive(true);
    tasks.gameObject.SetActive(true);
    yield return StartCoroutine(tasks.InitTasks(levelname));
  }

  /// <summary>
  /// Play and close become available only here, and the game state is marked as BluePrintLoaded.
  /// </summary>
  public void EnableButtons()
  {
    closeButton.SetActive(true);
    playButton.transform.localScale = new Vector3(1, 1, 1);
    playButton.SetActive(true);
    tasks.anim = true;
    GameStateHelper.State = GameStateHelper.BluePrintLoaded;
  }

  /// <summary>
  /// Undoes Show: the blueprint folds in and the map reappears, the blueprint UI is hidden and the
  /// captured image on RenderCamera is destroyed. Map input is switched back on only after a frame
  /// has passed.
  /// </summary>
  public IEnumerator Hide()
  {
    blueprint.FoldIn();
    yield return StartCoroutine(EnableMap());

    blueprint.gameObject.SetActive(false);
      gradient.gameObject.SetActive(false);
    container.SetActive(false);
    duke.gameObject.SetActive(false);
    closeButton.SetActive(false);
    playButton.SetActive(false);
    tasks.gameObject.SetActive(false);

    vecCam.gameObject.SetActive(true);
    Destroy(vecCam.GetComponent<RenderCamera>().image);
    vecCam.gameObject.SetActive(false);
    mapManager.panDisabled = false;
    toolsButton.SetActive(true);
    yield return null;
    mapManager.blueprintOn = false;
    mapManager.touchCollider.enabled = true;
    mapManager.enabled = true;
    yield return null;
  }

  IEnumerator EnableMap()
  {

    mapManager.levels.SetActive(true);
    mapManager.whiteLine.vectorObject.SetActive(true);
    yield return null;
  }

  IEnumerator ToggleObjects(bool active)
  {
    yield return 1;
  }

  /// <summary>
  /// Raises each animated object by one screen height; AnimateIn lowers it by the same amount, so
  /// calling this first returns the objects to their starting positions.
  /// </summary>
  void SetObjectsUp()
  {
    foreach (Transform t in objectsToAnimate)
    {
      t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + Screen.height, t.localPosition.z);
    }
  }

  void AnimDone()
  {
    foreach (Transform child in holder)
    {
      if (child.gameObject != holder.gameObject)
      {
        Destroy(child.gameObject);
      }
    }

    gameObject.SetActiveRecursively(active);
  }

  public void AnimateIn()
  {
    cam.enabled = true;
    foreach (Transform t in objectsToAnimate)
    {
      // The target y is read when the call is made, so each object ends up one screen height below
      // where it was at that moment, over 0.5 s.
      iTween.MoveTo(t.gameObject, iTween.Hash("y", t.localPosition.y - Screen.height, "easetype", easeType, "islocal", true, "time", 0.5f));
    }
  }

  void Update()
  {
    if (fade)
    {
      // The alpha rises at 2 per second, so the gradient reaches full opacity in about 0.5 s;
      // fadeTime is reset to 0 so the next fade starts from transparent.
      fadeTime += Time.deltaTime * 2;
      Color c = gradient.color;
      c.a = fadeTime;
      gradient.color = c;
      if (c.a >= 1)
      {
        fade = false;
        fadeTime = 0;
      }
    }
  }

  /// <summary>
  /// Resets the map, turns the UI camera back on and scales the duke up from zero to 3.5 over 0.5
  /// s, then starts Hide without waiting for it.
  /// </summary>
  void BackToMap()
  {
		mapManager.ResetMap(true);
    GameManager.Instance.UICamera.enabled = true;
		mapManager.duke.gameObject.SetActive(true);
		mapManager.duke.transform.localScale = Vector3.zero;
		iTween.ScaleTo(mapManager.duke.gameObject, iTween.Hash("scale", new Vector3(3.5f, 3.5f, 3.5f), "time", 0.5f, "isLocal", true));
		mapManager.duke.anim = true;
		StartCoroutine(Hide());
  }
}
