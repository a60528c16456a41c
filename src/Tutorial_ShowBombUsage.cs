/*
 * Animates a hand and tool sprite along a spline to show how a tool is used. Setting move makes
 * Update call MakeSpline, which builds the path from the tool's panel button plus level XML points
 * or the positions list, or from a single cannon point, then starts DoMoving to move, fade and
 * repeat. A left click while the hand is visible runs StopTutorial, which posts OnToolTutorialEnd
 * and ends the loop after its current pass.
 */
using UnityEngine;
using System.Collections;
using SimpleVectorLineExample;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public class Tutorial_ShowBombUsage : TutorialBase {
    public GameObject sprite;
    public GameObject PositionsHolder;
    public ToolName toolName = ToolName.None;
    /// <summary>
    /// Path points used when the level has no tutorialToolPoints; Start replaces them with
    /// PositionsHolder's children when set, and positions[0].z sets the depth of every computed
    /// point.
    /// </summary>
    public List<Transform> positions = new List<Transform>();
    public bool debug;
    public Camera mainCam;
    public UISprite handSprite;
    public UISprite toolSprite;
    public GameObject toolObject;
    public Transform cannonTransform;
    public bool useToolboxItem = true;
    public bool move;
    bool stopMoving;
    VectorLine splineLine;
    /// <summary>
    /// Fraction of the line advanced per frame in DoMoving; at 0.015 a pass takes about 67 frames.
    /// </summary>
    public float speed = 0.015f;
    /// <summary>
    /// While set, Update lowers the hand's alpha by 2 per second, so a full fade takes about half a
    /// second.
    /// </summary>
    bool fadeHand;

    public bool specificPosition;

    void Start() {
        if (PositionsHolder != null) {
            positions.Clear();
            foreach (Transform t in PositionsHolder.transform) {
                positions.Add(t);
            }
        }

        foreach (Transform t in positions) {
            MeshRenderer rend = t.gameObject.GetComponent<MeshRenderer>();
            if (rend != null) {
                rend.enabled = false;
            }
        }
    }

    // Update is called once per frame
    void Update() {

        if (move) {
            MakeSpline();
            move = false;
        }

        if (fadeHand) {
            Color c = handSprite.color;
            if (c.a > 0f) {
                c.a -= Time.deltaTime * 2f;
            } else {
                fadeHand = false;
            }
            handSprite.color = c;
        }

        // Any left click or tap ends the tutorial, once: a stopped tutorial has hidden its hand.
        if (Input.GetMouseButtonDown(0) && handSprite.gameObject.activeSelf) {
            StopTutorial();
        }
    }

    void StopTutorial() {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnToolTutorialEnd");
        stopMoving = true;
        if (splineLine != null) Destroy(splineLine.vectorObject);
        toolObject.gameObject.SetActive(false);
        handSprite.gameObject.SetActive(false);
    }

    public void MakeSpline() {
        ResetObjects();
        List<Vector3> points = new List<Vector3>();

        foreach (Transform t in positions) {
            MeshRenderer rend = t.gameObject.GetComponent<MeshRenderer>();
            if (rend != null) rend.enabled = false;
        }

        if (cannonTransform == null) {
            // A tool with no button on the panel has no toolbox point.
            if (toolName != ToolName.None && ToolPanel.Instance.buttons.Exists(b => b.toolInfo.toolname == toolName)) {
                Transform t = null;
                ToolButton btn = null;
                foreach (ToolButton b in ToolPanel.Instance.buttons) {
                    if (b.toolInfo.toolname == toolName) {
                        t = b.transform;
                        btn = b;
                        break;
                    }
                }

                // If the button sits right of the UI camera's right viewport edge, the camera
                // moves right by that overflow plus three times the button sprite's x scale,
                // bringing the button into view.
                Camera uiCam = GameManager.Instance.UICamera;
                Vector3 tworld = t.position;
                Vector3 tviewport = uiCam.WorldToViewportPoint(tworld);
                Vector3 md = uiCam.ViewportToWorldPoint(tviewport);
                Ray rr = uiCam.ViewportPointToRay(new Vector3(1, 0, 1));
                if (md.x > rr.GetPoint(0).x) {
                    uiCam.transform.Translate((md.x - rr.GetPoint(0).x), 0, 0);
                    Vector3 v = uiCam.transform.localPosition;
                    v.x += btn.sprite.transform.localScale.x * 3f;
                    uiCam.transform.localPosition = v;
                }

                toolSprite.spriteName = btn.sprite.spriteName;
                Transform parent = t.parent;
                Camera topCam = null;
                while (parent != null) {

                    if (parent.gameObject.GetComponent<Camera>() != null) {
                        topCam = parent.gameObject.GetComponent<Camera>();
                        break;
                    }
                    parent = parent.parent;
                }

                // Maps the button's UI viewport position into mainCam world space, 0.2 right and
                // 0.2 down, at the depth of positions[0]; this uses the camera after any shift
                // above.
                Vector3 buttonViewport = GameManager.Instance.UICamera.WorldToViewportPoint(t.position);
                Vector3 lp = mainCam.ViewportToWorldPoint(buttonViewport);
                lp.x += 0.2f;
                lp.y -= 0.2f;
                lp.z = positions[0].position.z;
                // With useToolboxItem false, the camera shift and tool sprite name still apply but
                // the button is not a path point.
                if (useToolboxItem) {
                    points.Add(lp);
                }
            }



            LevelRead lr = GameManager.Instance.gameObject.GetComponent<LevelRead>();
            string lname = GameManager.Instance.levelName;
            XDocument xdoc = lr.LoadXDocument(lname);

            XElement cl = xdoc.Root.Element("tutorialToolPoints");
            if (cl != null) {
                // Each XML point is a game-camera world point carried through the viewport into
                // mainCam space, so it keeps its screen position in the overlay.
                List<Vector3> tp = TutorialToolPoints.ReadXml(cl);
                foreach (Vector3 tp1 in tp) {
                    Vector3 scp = GameManager.Instance.cam.WorldToViewportPoint(tp1);
                    Vector3 ip = mainCam.ViewportToWorldPoint(scp);
                    ip.z = positions[0].position.z;
                    points.Add(ip);
                }
            } else {

            foreach (Transform t in positions) {
                    points.Add(t.position);
            }
            }
        } else {
            Vector3 sp = GameManager.Instance.cam.WorldToViewportPoint(cannonTransform.position);
            Vector3 scp = mainCam.ViewportToWorldPoint(sp);
            scp.z = positions[0].position.z;
            points.Add(scp);
        }
        // A single point gets a partner 0.2 left and 0.23 below so the spline has a segment; for
        // example (1, 1, z) adds (0.8, 0.77, z).
        if (points.Count < 2)
        {
            points.Add(new Vector3(points[0].x - 0.2f, points[0].y - 0.23f, points[0].z));
        }

        if (cannonTransform != null) {
            Debug.Log(cannonTransform.position);
        }

        sprite.transform.position = points[0];
        int lineSegments = 10;
        splineLine = new VectorLine(gameObject.name + "_Spline", new Vector3[lineSegments + 1], null, 0.01f, LineType.Continuous, Joins.Weld);

        splineLine.vectorObject.layer = 9;
        Vector.MakeSplineInLine(splineLine, points.ToArray(), lineSegments, false);
        StartCoroutine(DoMoving(true));


    }

    public IEnumerator DoMoving(bool firstInit = false) {

        // Only the first pass hides the tool sprite for one second before the motion starts.
        if (firstInit) {
            toolSprite.gameObject.SetActive(false);
            yield return new WaitForSeconds(1f);
            toolSprite.gameObject.SetActive(true);
        } 
        float dist = 0;
        while (dist < 1) {
            sprite.transform.position = Vector.GetLinePoint3D01(splineLine, dist);
            // A zero-second wait resumes on a later frame, so speed is a per-frame step.
            yield return new WaitForSeconds(.0f);
            dist += speed;
        }

        // Unless StopTutorial ran, the pass repeats from the line's start; in debug mode
        // MakeSpline rebuilds the line and begins with the one-second first-pass delay again.
        yield return StartCoroutine(FadeOut());
        if (!stopMoving) {
            if (debug) {
                MakeSpline();
            } else {
                ResetObjects();
                StartCoroutine(DoMoving());
            }
        } else {
            stopMoving = false;
        }
    }

    /// <summary>
    /// Undoes FadeOut's changes: tool and hand shown, hand alpha back to 1, tool scale back to 1.
    /// </summary>
    void ResetObjects() {
        toolObject.SetActive(true);
        handSprite.gameObject.SetActive(true);
        Color c = handSprite.color;
        c.a = 1;
        handSprite.color = c;
        toolObject.transform.localScale = new Vector3(1, 1, 1);

    }

    /// <summary>
    /// Starts the hand fade and a half-second local shrink of the tool to 0.8, then waits one
    /// second so both finish before DoMoving continues.
    /// </summary>
    IEnumerator FadeOut() {
        fadeHand = true;
        iTween.ScaleTo(toolObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.5f, "isLocal", true));
        yield return new WaitForSeconds(1f);
    }
}
