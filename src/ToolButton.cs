/*
 * Drives one toolbar button for a ToolInfo. Start finds the GameManager and the background sprite
 * and subscribes to tool and bomb notifications. OnEnable starts the Reset coroutine, which waits
 * for tool data, may scroll the UI camera to the active task's tool, sets the icon opacity and
 * resets the child detonator components. Update then draws the locked or unlocked look every
 * frame: count label, border for the active tool, press-and-hold timing, and the restocking view
 * that appears when the count reaches zero. The notification handlers only switch the border on or
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToolButton : MonoBehaviour
{
    public GameObject detonateBtn;
    public ToolInfo toolInfo;
    public UISprite sprite;
    public UISprite selectedSprite;
    public UILabel countLabel;
    public Camera UICamera;
    public float pressedTime = 0f;
    public UISprite lockSprite;
    public GameObject border;
    /// <summary>
    /// Holds the last collider that buttonCollider found.
    /// </summary>
    Collider _buttonCollider;
    public GameManager gameManager;
    /// <summary>
    /// Holds whether Update last saw a count above zero. A change in this value toggles the count
    /// label and triggers the restock tutorial once.
    /// </summary>
    public bool isAvailable = true;
    private UISprite bg;
    public bool disableTool = false;
    /// <summary>
    /// Seconds the button must be held before IsPressed reports true.
    /// </summary>
    public float timeToShowView = 1.0f;
    public bool disableTiming = false;
    public Vector3 mouseDown;
    public bool highlighted = false;
    public GameObject restockingView;
    public bool taskLock = false;
    public bool hideAll = false;
    /// <summary>
    /// Onko nappi painettuna
    /// </summary>
    /// <returns></returns>
    public bool IsPressed()
    {
        Camera pressedCamera = this.UICamera;

        // Check if its the left mouse button that is pressed (not right button or middle button)
        if (Input.GetMouseButton(0))
        {
            // Get the mouse position
            Ray ray = pressedCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Get the raycast to see if it hits anything with a collider attached
            if (buttonCollider.Raycast(ray, out hit, float.PositiveInfinity))
            {
                // Mouse was successfully pressed down on the collider
                // Increase the time counter unless timing is disabled
                if (!disableTiming)
                {
                    // The time builds up frame by frame while the button is held over the
                    // collider. With timeToShowView 1.0 at 60 fps, IsPressed turns true after
                    // about 60 frames. Update sets disableTiming when the pointer drifts or is
                    // released, which freezes the count.
                    pressedTime += Time.deltaTime;
                }

                // if the target is pressed down for timeToShowView seconds, it counts as pressed
                if (pressedTime >= timeToShowView)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        else
        {
            // Releasing the button anywhere starts the next press from zero.
            pressedTime = 0f;
        }

        // If mouse button is not pressed or object doesnt have a raycast collider, return false.
        return false;
    }

    public Collider buttonCollider
    {
        get
        {
            // The button's own collider comes first. Otherwise only direct children are searched
            // and, with no break, the last child that has a collider wins. The cached field is
            // only overwritten when a collider is found.
            if (this.collider != null)
            {
                _buttonCollider = this.collider;
                
            }
            else
            {
                foreach (Transform child in transform)
                {
                    if (child.collider != null)
                    {
                        _buttonCollider = child.collider;
                    }
                }
            }

            if (_buttonCollider == null)
            {
                Debug.Log("No collider in toolbutton");
            }

            return _buttonCollider;
        }
    }
    
    public void OnEnable()
    {
        // Reset runs as a coroutine because it has to wait for the tool data to load.
        this.StartCoroutine(Reset());
        border.SetActive(false);  
    }

    public IEnumerator Reset()
    {
        // Polls every 0.01 s until at least 16 tool statuses exist. The coroutine does not go on
        // while fewer are loaded.
        while (ToolStatus.ToolDatas == null || ToolStatus.ToolDatas.Count < 16)
        {
            yield return new WaitForSeconds(0.01f);
        }

        disableTool = false;

        if (gameManager != null)
        {
            TaskManager tm = gameManager.GetTaskManager();
            TaskBase tb = tm.GetActiveTask();
            if (tb != null)
            {
                // Only the button for the active task's tool may move the camera.
                if (tb.toolname == toolInfo.toolname)
                {
                    // Tasks toolname must go into visibility
                    Camera cam = GameManager.Instance.UICamera;

                    Transform pointedObject     = this.transform;
                    // The button's world position is compared with the x of the camera's right
                    // edge, taken as the origin of the ray through viewport point (1,0).
                    Vector3 toolPosition        = cam.ViewportToWorldPoint(cam.WorldToViewportPoint(pointedObject.position));
                    Ray worldRightRay = cam.ViewportPointToRay(new Vector3(1.0f, 0f, 1.0f));

                    if (toolPosition.x > worldRightRay.GetPoint(0.0f).x)
                    {
                        // The camera shifts right by the overshoot, plus three times the sprite's
                        // x scale so the button does not sit flush with the edge.
                        cam.transform.Translate(toolPosition.x - worldRightRay.GetPoint(0.0f).x, 0, 0);
                        Vector3 camPos = cam.transform.localPosition;
                        camPos.x += sprite.transform.localScale.x*3.0f;
                        cam.transform.localPosition = camPos;
                    }
                }
            }
        }

        // determine if this tool button should be shown or be hidden
        {
            if (disableTool)
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.25f);
                if (detonateBtn != null)
                    detonateBtn.SetActive(false);
            }
            else
            {
                // An available tool gets full opacity, and an empty one half. Update later resets
                // an empty tool to 0.35 alpha.
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                if (toolInfo != null && toolInfo.count <= 0)
                {
                    sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                }
                if (detonateBtn != null)
                    detonateBtn.SetActive(false);
            }
        }

        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.HintMode)
            {
                // Hint mode hides the count. Update applies the same rule every frame.
                this.countLabel.enabled = false;
            }
            else
            {
                this.countLabel.enabled = true;
            }
        }

        taskLock = false;
        // Run last, so the child detonators get this button's tool name after its state is
        // restored.
        FindAndResetDetonator();
    }

    /// <summary>
    /// tehdään työkalunapin "detonaattoritoiminto" uudelleen alusta
    /// ButtonDetonate ja ButtonTriggerCannon ovat sisäisiä komponentteja
    /// </summary>
    public void FindAndResetDetonator()
        {
            // check for children with button detonate..
            foreach (Transform child in transform)
            {
                // Only direct children are checked, and one child may carry both components.
                ButtonDetonate buttonDetonate = child.gameObject.GetComponent<ButtonDetonate>();
                if (buttonDetonate != null)
                {
                    buttonDetonate.toolname = toolInfo.toolname;
                    buttonDetonate.Reset();
                }
                // check for children with button trigger cannon..
                ButtonTriggerCannon buttonTrigCannon = child.gameObject.GetComponent<ButtonTriggerCannon>();

                if (buttonTrigCannon != null)
                {
                    buttonTrigCannon.toolname = toolInfo.toolname;
                    buttonTrigCannon.Reset();
                }
            }
        }

    /// <summary>
    /// Laitetaan työkalu tehtävän takia lukkoon
    /// </summary>
    /// <param name="n"></param>
    private void OnToolTaskLocked(NotificationCenter.Notification n)
    {
        // Assumes the notification data holds a ToolName under "toolname". The lock stays set
        // until Reset clears it.
        ToolName tn = (ToolName)n.data["toolname"];

        if (tn == toolInfo.toolname)
        {
            taskLock = true;
        }
    }

    void Start()
    {
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;

        foreach (Transform child in transform)
        {
            // The background sprite is found by exact child name. The first match is kept.
            if(child.gameObject.name == "Sprite (toolIcon_background)")
            {
                bg = child.gameObject.GetComponent<UISprite>();
                break;
            }
        }


        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolTaskLocked");
        Reset();
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolsUsed");

        NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolDeselected");
    }

    private void OnBombPlanted(NotificationCenter.Notification n)
    {
        Bomb bomb = n.data["bomb"] as Bomb;
        if (bomb.toolname == toolInfo.toolname)
        {
                            
            if (!border.activeSelf)
            {
                this.border.SetActive(true);
            }
        }
        else
        {
            if (border.activeSelf)
            {
                this.border.SetActive(false);
            }

        }
    }

    private void OnBombExplode(NotificationCenter.Notification n)
    {
        // Turns off the border when a bomb of this tool explodes.
        Bomb bomb = n.data["bomb"] as Bomb;
        if (bomb.toolname == toolInfo.toolname)
        {
            if (border.activeSelf)
            {
                this.border.SetActive(false);
            }
        }
    }

    private void OnToolsUsed(NotificationCenter.Notification n)
    {
        // Any use of this tool clears its border.
        ToolInfo ti = n.data["ToolInfo"] as ToolInfo;
        if (ti.toolname == toolInfo.toolname)
        {
            if (border.activeSelf)
            {
                border.SetActive(false);
            }
        }
    }

    private void OnToolDeselected(NotificationCenter.Notification n)
    {
        ToolName tn = (ToolName)n.data["toolname"];

        // Buttons that have a detonate button keep their border when the tool is deselected.
        if(tn == toolInfo.toolname && detonateBtn == null)
        {
            if (border.activeSelf)
            {
                border.SetActive(false);
            }
        }
    }
    /// <summary>
    /// määrittää onko tätä työkalua valittu
    /// </summary>
    /// <returns></returns>
    public bool IsToolSelected()
    {
        return false;
    }

    private void CreateRestockingView()
    {
        // Loads the "RestockingToolView" prefab from Resources. The prefab is parented under the
        // button with zero local position and unit scale so it covers the button.
        GameObject rView1 = Instantiate(Resources.Load("RestockingToolView")) as GameObject;
        rView1.transform.parent = this.transform;
        rView1.transform.localPosition = Vector3.zero;
        rView1.transform.localScale = Vector3.one;


        rView1.GetComponent<ToolButtonRestocking>().Initialize(this.toolInfo);

        restockingView = rView1;
    }

    void Update()
    {
        if (toolInfo != null)
        {
            // Built lazily on the first frame that has a toolInfo.
            if (restockingView == null)
            {
                CreateRestockingView();
            }

            // A locked tool in play mode is drawn dimmed with the lock shown. Each write is
            // guarded by a comparison, so nothing changes on frames where the state already holds.
            if (toolInfo.toolStatus.isLocked && !GameManager.inEditMode)
            {
                if (countLabel.enabled)
                {
                    this.countLabel.enabled = false;
                }

                if (selectedSprite.enabled)
                {
                    selectedSprite.enabled = false;
                }

                // The same 0.25 alpha marks the background as locked. The unlocked branch checks
                // for exactly this value to restore it.
                Color color1 = new Color(1f, 1f, 1f, 0.25f);

                if (sprite.color != color1)
                {
                    sprite.color = color1;
                }
                
                // The background is dimmed with the icon.
                if (bg.color != color1)
                {
                    bg.color = color1;
                }

                if (restockingView.activeSelf)
                {
                    restockingView.SetActive(false);
                }

                if (lockSprite != null)
                {
                    if (!lockSprite.enabled)
                    {
                        lockSprite.enabled = true;
                    }
                }

                if (border.activeSelf)
                {
                    this.border.SetActive(false);
                }
            }
            else
            {
                // This repeats the hint-mode label rule from Reset on every frame; outside hint mode
                // the label follows isAvailable, so the zero-count hiding below holds.
                if (GameManager.Instance != null)
                {
                    if (GameManager.Instance.HintMode)
                    {
                        this.countLabel.enabled = false;
                    }
                    else
                    {
                        // Outside hint mode the label follows isAvailable, so an empty tool's
                        // count stays hidden.
                        this.countLabel.enabled = isAvailable;
                    }
                }

                if (lockSprite != null)
                {
                    if (lockSprite.enabled)
                    {
                        lockSprite.enabled = false;
                    }
                }

                Color color = new Color(1f, 1f, 1f, 1f);

                if (!bg.enabled)
                {
                    bg.enabled = true;
                }

                // Undoes the locked dimming of the background once the tool is unlocked.
                if (bg.color == new Color(1f, 1f, 1f, 0.25f))
                {
                    bg.color = color;
                }

                // button disabled
                if (toolInfo.count <= 0)
                {
                    
                    // An empty unlocked tool is drawn at 0.35 alpha.
                    color = new Color(1f, 1f, 1f, 0.35f);
                }

                //set color if it different
                if (sprite.color != color)
                {
                    
                    sprite.color = color;
                }

                // Because the nested if has no braces, the first else pairs with the inner if and
                // the else-if pairs with the outer one. The border shows only while this tool is
                // the active tool, and is cleared for any other tool or none.
                if (GameManager.Instance != null && GameManager.Instance.activeTool != null)
                    if (GameManager.Instance.activeTool == this.toolInfo)
                    {
                        if (!border.activeSelf)
                        {
                            this.border.SetActive(true);
                        }
                    }
                    else
                    {
                        if (border.activeSelf)
                        {
                            this.border.SetActive(false);
                        }
                    }
                else if (border.activeSelf)
                {
                    this.border.SetActive(false);
                }

                //Button down
                if (Input.GetMouseButtonDown(0))
                {
                    // The press position is stored so the drift check below can measure movement
                    // from it.
                    disableTiming = false;
                    mouseDown = Input.mousePosition;
                    pressedTime = 0f;
                }

                //check if move from startpos
                // or button up
                if (Vector3.Distance(mouseDown, Input.mousePosition) > 10 || Input.GetMouseButtonUp(0))
                {
                    pressedTime = 0f;
                    disableTiming = true;
                }

                // updates the press timer
                IsPressed();

                countLabel.text = toolInfo.count.ToString();


                // Kun työkalu on valittuna se näytetään korostettuna
                if (selectedSprite != null)
                {
                    if (this.IsToolSelected())
                    {
                        selectedSprite.gameObject.SetActive(false);
                    }
                    else
                    {
                        selectedSprite.gameObject.SetActive(false);
                    }
                }

                // Runs once when the count first reaches zero: the restock tutorial is offered and
                // the count label is hidden.
                if (toolInfo.count <= 0 && isAvailable)//non visible button only - card not shown
                {
                    isAvailable = false;
                    if (Tutorial.instance != null) Tutorial.instance.ShowUpgradeRestockTurorial(this);

                    // Nappi disabloidaan jos tool count on 0
                    this.countLabel.enabled = false;
                   
                }
                // Reverses the empty state when the tool is restocked.
                if (toolInfo.count > 0 && !isAvailable)
                {
                    isAvailable = true;

                    this.countLabel.enabled = true;

                }
                if (toolInfo.count > 0 && restockingView.activeSelf)
                {
                    restockingView.SetActive(false);
                }

                // The restocking view appears only for unlocked tools that have run out.
                if (toolInfo.count <= 0 && !toolInfo.toolStatus.isLocked)
                {
                    
                        if (!restockingView.activeSelf)
                        {
                            restockingView.SetActive(true);
                        }
                    

                }
            }
        }
    }

    /// <summary>
    /// aseta työkalunappiin tietoikoitu toolInfo
    /// </summary>
    /// <param name="ti"></param>
    public void SetToolInfo(ToolInfo ti)
    {
        toolInfo = ti;
        // Type and feature are compared case-insensitively. ToolPanel.InitTools sets the sprite
        // from ToolSpriteName and does not call this method.
        if (ti.tooltype.ToUpper() == "BOMBTOOL")
        {
            if (ti.feature.ToUpper() == "TIMED") { sprite.spriteName = "iconBomb_timed"; }
            if (ti.feature.ToUpper() == "INSTANT") { sprite.spriteName = "iconBomb_instant"; }
            if (ti.feature.ToUpper() == "REMOTE") { sprite.spriteName = "iconBomb_remote"; }
        }
        if (ti.tooltype.ToUpper() == "BALLBREAKERTOOL")
        {
            sprite.spriteName = "iconBallbreaker_normal";
        }
        if (ti.tooltype.ToUpper() == "CUTTERTOOL")
        {
            sprite.spriteName = "iconCutter";
        }

    }
}
