/*
 * Cuts every stick that crosses a horizontal segment of length 2×reach centred on the bomb. Before
 * planting, Update calls GetSticksToCut with null each frame, so crossing sticks are only
 * highlighted. Detonate or DetonateHint instead fills sticksToCutLeft with cut points. While
 * detonated, cutDist grows at speed units per second, and each stick whose cut point falls within
 * it is split by SplitAndBlow into two pushed halves. Tool movement notifications pause the
 * TimedCutterTnt countdown, and once every recorded stick is cut the bomb deactivates itself and
 * strips hinge joints from the cut sticks.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Simple remote bomb logic. 
/// </summary>
public partial class BombRemote : Bomb
{

    /// <summary>
    /// Set by Detonate or DetonateHint and cleared by OnEnable; while true, Update advances the
    /// cut.
    /// </summary>
    bool isDetonated;
    /// <summary>
    /// Once detonated, keeps track of cutting progress.
    /// </summary>
    float cutDist; 

    /// <summary>
    /// Half-width of the cut segment and radius of the sphere search in Explode; a bomb at x=10
    /// with reach 3 cuts along x 7 to 13 at its own y.
    /// </summary>
    public float reach;
    public float force;
    public GameObject sprite;
    public TimedProgress progress;
    /// <summary>
    /// True between an OnToolMoving notification naming this bomb and the next OnToolMoved; while
    /// true the timed countdown is paused.
    /// </summary>
    bool moving;

    private GameObject half1;
    private GameObject half2;

    /// <summary>
    /// Created fresh on each detonation; entries are marked isCut rather than removed, and the list
    /// is cleared once all are cut.
    /// </summary>
    private List<CutStickInfo> sticksToCutLeft;

    /// <summary>
    /// Trigger polled by Update; setting it, as Initialize does for CutterTnt, detonates on the
    /// next frame of a non-dummy bomb.
    /// </summary>
    public bool detonateNow;

    public TrajectoryPrediction predictor;
    public float speed = 50;

    /// <summary>
    /// Largest vertical gap between the bomb and a collider for Explode to aim a prediction at that
    /// collider.
    /// </summary>
    private float predictionMargin = 1f;

    /// <summary>
    /// Subscribe to messages
    /// </summary>
    override public void Start()
    {
        base.Start();
        // These subscriptions drive the moving flag that pauses the timed countdown.
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolMoved");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolMoving");
    }

    /// <summary>
    /// Resets bomb for game restart
    /// </summary>
    void OnEnable()
    {
        isDetonated = false;
        moving = false;
        cutDist = 0f;
        // Restores the two-second fuse counted down in Update for TimedCutterTnt.
        time = 2.0f;

        // Shows the sprite again, since Update hides it once a cutter detonates.
        if (sprite != null && !sprite.activeSelf)
            sprite.SetActive(true);

        if (progress != null)
            progress.gameObject.SetActive(true);
    }


    void OnToolMoved()
    {
        // Resumes the countdown when any tool finishes moving, without checking which tool it was.
        moving = false;
    }

    void OnToolMoving(NotificationCenter.Notification n)
    {
        // Only the tool named in the notification data counts; a tool that is not a Bomb gives
        // null and is ignored.
        Bomb t = n.data["tool"] as Bomb;

        if (t == this)
            moving = true;
    }

    void Update()
    {
        if (!isPlanted)
        {
            // Passing null makes GetSticksToCut only toggle highlights, previewing the cut while
            // the bomb is placed.
            GetSticksToCut(null);
        }

        if (isPlanted && toolname == ToolName.TimedCutterTnt && !isDetonated && !moving)
        {
            // Counts down only after planting, before detonation and while not dragged; with time
            // 2 at 60 fps the fuse fires after about 120 frames.
            time -= Time.deltaTime;
            if (time <= 0)
            {
                detonateNow = true;
            }
        }

        if (isDetonated && !dummy)
        {
            DoPrediction(true);

            // The cut front spreads outward from the bomb; with speed 50, a stick whose cut point
            // is 5 units away is split after about 0.1 s.
            cutDist += speed*Time.deltaTime;

            bool allSticksCut = true;
            foreach (CutStickInfo stickInfo in sticksToCutLeft)
            {
                if (stickInfo.isCut)
                    continue;                    

                allSticksCut = false;

                // Distance from the detonation point to this stick's cut point, compared against
                // how far the cut has travelled.
                float dist = Vector3.Distance(stickInfo.cutPosition, stickInfo.explosionPosition);
                if (cutDist > dist)
                {
                    SplitAndBlow(stickInfo);
                }
            }

            // Any tool whose name contains "cutter" hides its sprite once the cut is running.
            if (toolname.ToString().ToLower().Contains("cutter"))
                if (sprite != null && sprite.activeSelf)
                    sprite.SetActive(false);

            // Only entries already cut when the loop began count, so deactivation comes the frame
            // after the last split; an empty list deactivates on the first detonated frame.
            if (allSticksCut)
            {
                gameObject.SetActive(false);
                foreach (CutStickInfo stickInfo in sticksToCutLeft)
                {
                    Stick stick = stickInfo.stick;
                    // Originals are marked invalid and lose their joints, so later scans skip
                    // them.
                    stick.isInvalid = true;
                    foreach (HingeJoint j in stick.gameObject.GetComponents(typeof(HingeJoint)))
                    {
                        Destroy(j);
                    }
                }
                sticksToCutLeft.Clear();
            }
        }

        if (detonateNow && !dummy)
        {
            // Cleared before Detonate so the trigger fires only once.
            detonateNow = false;
            Detonate();
        }

    }

    /// <summary>
    /// Helper function in splitting
    /// </summary>
    static public GameObject CreateStick(Stick s, Vector3 p1, Vector3 p2)
    {
        // Builds a copy of s spanning p1 to p2 at their midpoint, scaled in y by length/6, so a
        // 6-unit segment keeps scale 1.
        float length = Vector2.Distance(p1, p2);
        Vector2 dir = (p2) - (p1);
        // The 90-degree offset turns the atan2 angle from x onto the stick's y axis; a horizontal
        // segment with dir (1,0) gives 90.
        float angle = 90 + (float)(System.Math.Atan2(dir.y, dir.x) * 180 / System.Math.PI);
        Vector2 middle = p1 + (p2 - p1) / 2;

        GameObject s1 = Instantiate(s.gameObject, new Vector3(middle.x, middle.y, 0), Quaternion.identity) as GameObject;

        // The copy drops its hinge joints so the half falls free of the nodes.
        foreach (HingeJoint j in s1.gameObject.GetComponents(typeof(HingeJoint)))
        {
            Destroy(j);
        }


        s1.transform.localScale = new Vector3(1, length / 6, 1);
        s1.transform.eulerAngles = new Vector3(0, 0, angle);
        // Halves go to layer 20 and are marked invalid, so GetSticksToCut skips them.
        s1.layer = 20;
        s1.gameObject.name = "HALF";
        s1.gameObject.transform.parent = s.transform.parent;
        s1.GetComponent<Stick>().isInvalid = true;
        return s1;
    }

    static IEnumerator DestroyHalfs(GameObject s1, GameObject s2)
    {
        // Waits one second, shrinks both halves to zero over half a second with iTween, then
        // destroys them.
        yield return new WaitForSeconds(1.0f);
        iTween.ScaleTo(s1, iTween.Hash("scale", Vector3.zero, "time", 0.5f));	
        iTween.ScaleTo(s2, iTween.Hash("scale", Vector3.zero, "time", 0.5f));	
        yield return new WaitForSeconds(0.5f);
        Destroy(s1);
        Destroy(s2);
    }


    /// <summary>
    /// Of the colliders within reach, those more than predictionMargin above or below the bomb
    /// clear the predictor's spheres; the rest fire a prediction if they are a basketball or a
    /// ragdoll's Armature.
    /// </summary>
    void Explode()
    {
        //Next find all objects to predict and do so
        Collider[] objectsToPredict = Physics.OverlapSphere(transform.position, reach);
        float halfheight_bomb = transform.position.y;

        Rigidbody target_rigidbody = null;
        Transform target_transform = null;

        for (int i = 0; i < objectsToPredict.Length; i++)
        {
            Collider col = objectsToPredict[i];
            float halfheight_rigidbody = col.transform.position.y;

            //First check if they are on the same level (some margin of error)
            if (Mathf.Abs(halfheight_bomb - halfheight_rigidbody) > predictionMargin)
            {
                predictor.ClearSpheres();
            }
            else
            {
                if (col.rigidbody != null)
                {

                    BasketballBall basketball = col.GetComponent<BasketballBall>();
                    RagdollBody ragdollBody = col.GetComponent<RagdollBody>();

                    if (basketball != null)
                    {
                        target_rigidbody = col.rigidbody;
                        target_transform = basketball.target;
                        predictor.FireProjectile(target_rigidbody, target_transform);
                    }
                    //Disable limbs
                    else if (ragdollBody != null && col.gameObject.name == "Armature")
                    {
                        target_rigidbody = col.rigidbody;
                        target_transform = ragdollBody.target;
                        // The Ragdoll component sits two transforms above the Armature; its drag
                        // and mass are set to 0 and 0.0001 before the prediction is fired.
                        target_rigidbody.transform.parent.parent.gameObject.GetComponent<Ragdoll>().SetDragAndMass(0, 0.0001f);
                        predictor.FireProjectile(target_rigidbody, target_transform);
                    }
                }
            }
        }
    }


    void SplitAndBlow(CutStickInfo s)
    {
        // Sticks with a missing node are returned from unmarked.
        if (s.stick.node1 == null || s.stick.node2 == null)
            return;

        //Mark as done
        s.isCut = true;
        Stick s0 = s.stick;

        int direction = 1;

        // Halves are pushed away from the bomb, toward negative x when the cut lies left of it.
        if (s.cutPosition.x < s.explosionPosition.x)
        {
            direction = -1;
        }

        Vector3 cutPosition = s.cutPosition;
        float diff = -50/(this.transform.position.x - cutPosition.x);
        Vector3 force = new Vector3(diff, 0, 0);

        Vector3 p1 = (s0.node1.transform.position);
        Vector3 p2 = (s0.node2.transform.position);

        GameObject s1 = CreateStick(s0, p1, cutPosition);
        GameObject s2 = CreateStick(s0, cutPosition, p2);

        //apply force
        force = new Vector3(4 * direction, 0, 0) * XmlValues.Instance.forceFactor;

        // The original is hidden before its two halves are pushed.
        s0.gameObject.SetActive(false);

        s1.rigidbody.AddForceAtPosition(force, cutPosition, ForceMode.Impulse);
        s2.rigidbody.AddForceAtPosition(force, cutPosition, ForceMode.Impulse);
        
        // Listeners receive the original stick, the cut point and both halves.
        NotificationCenter.DefaultCenter.PostNotification(this, "OnBombCutStick", iTween.Hash("stick", s0, "cutposition", cutPosition, "s1", s1, "s2", s2));

    }

    override public void Initialize(GameManager gameManager)
    {
        // CutterTnt detonates on its next Update after initialization; TimedCutterTnt waits for
        // its fuse instead.
        if (toolname == ToolName.CutterTnt)
            detonateNow = true;

        base.Initialize(gameManager);
    }

    /// <summary>
    /// Check which sticks this instance will cut, and keeps track of those cut segments.
    /// </summary>
    public void GetSticksToCut(List<CutStickInfo> sticksToCutLeft)
    {
   

        DoPrediction(false);

        // The cut line is horizontal at the bomb's y, from x - reach to x + reach.
        float x = transform.position.x, y = transform.position.y;
        Vector3 s = new Vector3(x - reach, y, 0);
        Vector3 t = new Vector3(x + reach, y, 0);

        Stick[] sticks;
        if (gameManager == null)
        {
            // Without a GameManager, sticks come from a scene-wide search.
            sticks = FindSceneObjectsOfType(typeof(Stick)) as Stick[];
        }
        else
        {
            sticks = gameManager.sticks.ToArray();
        }

        foreach (Stick stick in sticks)
        {
            if (stick.isInvalid)
            {
                continue;
            }

            if (stick.node1 == null || stick.node2 == null)
                continue;

            Vector3 n0 = stick.node1.transform.position;
            Vector3 n1 = stick.node2.transform.position;

            float intersectionX = 0, intersectionY = 0;
            float height = 2;

            // A band 4 units tall centred on the cut line catches sticks that come near the line
            // without crossing it.
            Rect r = new Rect(s.x, s.y - height, t.x - s.x, height * 2);
            // A true crossing is cut at the exact intersection point.
            if (Cutter.LinesIntersect(n0.x, n0.y, n1.x, n1.y, s.x, s.y, t.x, t.y, ref intersectionX, ref intersectionY))
            {
                if (sticksToCutLeft != null)
                {
                    sticksToCutLeft.Add(new CutStickInfo()
                    {
                        cutPosition = new Vector3(intersectionX, intersectionY, 0),
                        explosionPosition = transform.position,
                        stick = stick
                    });
                }
                else
                {
                    stick.highlight = true;
                }
            }
            else if (Cutter.LineIntersectsRect(new Vector2(n0.x, n0.y), new Vector2(n1.x, n1.y), r))
            {
                // A stick that only enters the band is cut at node2's position instead.
                if (sticksToCutLeft != null)
                {
                    sticksToCutLeft.Add(new CutStickInfo()
                    {
                        cutPosition = new Vector3(n1.x, n1.y, 0),
                        explosionPosition = transform.position,
                        stick = stick
                    });
                }
                else
                {
                    stick.highlight = true;
                }
            }
            else
            {

                // Sticks that pass neither test lose any highlight, in both the preview and the
                // detonation pass.
                stick.highlight = false;
            }
        }
    }

    public override void OnPlant()
    {
        base.OnPlant();

        // Clears the preview highlights once the bomb is planted.
        foreach (Stick stick in gameManager.sticks)
        {
            if (stick.isInvalid)
                continue;

            stick.highlight = false;

        }
    }


    public override void Detonate()
    {

        // Setting the flag first lets Update start advancing the cut on the next frame.
        isDetonated = true;
        DoPrediction(true);

        // A new list replaces any earlier one, so the cut set is rebuilt from the current stick
        // positions.
        sticksToCutLeft = new List<CutStickInfo>();
        GetSticksToCut(sticksToCutLeft);

        NotificationCenter.DefaultCenter.PostNotification(this, "OnBombExplode", iTween.Hash("bomb", this));
    }

    /// <summary>
    /// Does the same as Detonate after a delay of t seconds, but without calling DoPrediction
    /// first.
    /// </summary>
    public IEnumerator DetonateHint(float t)
    {
        yield return new WaitForSeconds(t);

        isDetonated = true;


        sticksToCutLeft = new List<CutStickInfo>();
        GetSticksToCut(sticksToCutLeft);

        NotificationCenter.DefaultCenter.PostNotification(this, "OnBombExplode", iTween.Hash("bomb", this));
    }

}
