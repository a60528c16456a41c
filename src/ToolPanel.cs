/*
 * Manages the tool bar for a level. Awake publishes the instance in a static field and OnDestroy
 * clears it. The level notifications show or hide the root object. InitTools destroys the old
 * buttons and builds one per tool name from one of three templates, laying them out alternately
 * left and right and wrapping after nine. Each button is found again by its ToolStatus, and its
 * border is switched on or off from cannon and drag events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controlls all tools, usage of them and tool resource amounts also
/// </summary>
public class ToolPanel : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently awakened panel and is null after it is destroyed.
    /// </summary>
    public static ToolPanel Instance;
    public GameObject root;
    public ToolButton toolTemplate;
    public ToolButton toolTemplTrigger;
    public ToolButton toolTemplTrigCannon;
    public ToolSelection toolInfos;
    public List<ToolButton> buttons;
    public GameObject trashCan;
    public PointingArrow3 arrow;
    public Camera cam;
    public GameManager manager;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelStarted");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolsUsed");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelectedAndDarggedToScene");
    }

    /// <summary>
    /// Clears every button's border and hides the trash can.
    /// </summary>
    private void OnToolSelectedAndDarggedToScene()
    {
        foreach (ToolButton tb in buttons)
        {
            if (tb.border.activeSelf)
            {
                tb.border.SetActive(false);
            }
        }

        if (trashCan.activeSelf)
        {
            trashCan.SetActive(false);
        }
    }

    private void OnToolsUsed()
    {

    }

    private void OnToolCountChanged(NotificationCenter.Notification n)
    {
        int change = (int)(n.data["change"]);
        
        // Only a decrement of exactly one is handled; -2 or any increase returns early.
        if (change != -1)
        {
            return;
        }

        ToolName tn = (ToolName)n.data["toolname"];
       
        // Cannon tools are recognized by "cannon" anywhere in the enum name, ignoring case.
        if (!tn.ToString().ToLower().Contains("cannon"))
        {
            
            return;
        }
        
        ToolStatus status = ToolStatus.GetToolStatus(tn);

        if (status != null)
        {
            ToolButton tb = this.GetToolButton(status);
            if (tb != null)
            {
                // The border is dropped when the last cannon of that kind is used.
                if (tb.toolInfo.count == 0)
                {
                    tb.border.SetActive(false);
                }
            }
        }
    }

    public void CheckIfCannonOnStage()
    {
        // Highlights the button that matches the currently selected cannon's tool.
        if (GameManager.Instance.selectedCannon != null)
        {
            Cannon c = GameManager.Instance.selectedCannon.GetComponent<Cannon>();
            if (c != null)
            {

                ToolStatus status = ToolStatus.GetToolStatus(c.toolname);
                if (status != null)
                {
                    ToolButton tb = GetToolButton(status);
                    if (tb != null)
                    {
                        tb.border.SetActive(true);
                    }
                }
            }
        }
    }

   private void OnResetLevel()
   {
       root.SetActive(false);
   }

   private void OnLevelCompleted()
   {
       root.SetActive(false);
   }

   private void OnLevelStarted()
   {
       root.SetActive(true);
   }

   public void SetVisible(bool v)
   {
       if (v)
       {
           Show();
       }
       else
       {
           Hide();
       }
   }

   /// <summary>
   /// Linear search by reference equality of ToolStatus; the first match wins, and null is returned
   /// if none matches. GetToolButton below works the same way.
   /// </summary>
   public ToolButton GetButton(ToolStatus ts)
   {
       foreach (ToolButton tb in buttons)
       {
           if (tb.toolInfo.toolStatus == ts)
           {
               return tb;
           }
       }
       return null;
   }

   public void Hide()
   {
       root.SetActive(false);
   }

   public void Show()
   {
       root.SetActive(true);
   }

   public void InitTools(List<ToolName> toolnames)
   {
       int size = 0;
       int scissorSize = 0;
       float button_xOffset = 90.0f;
       
       // Destroy takes effect at the end of the frame, but the list is cleared right away so the
       // new buttons start from an empty list.
       foreach (ToolButton button in this.buttons)
       {
           Destroy(button.gameObject);
       }

       this.buttons.Clear();

       if (GameManager.Instance.IsSandboxLevel())
       {
           // On a sandbox level the caller's list is emptied and refilled with at most one tool,
           // the first status whose availableAfterLevel equals the current level. No tool may
           // match, which leaves the list empty.
           toolnames.Clear();

           int currlvl = MapManager.Instance.currentLevel;
            
           List<ToolStatus> tools = ToolStatus.GetToolStatuses();
           foreach (ToolStatus ts in tools)
           {
               if (ts.availableAfterLevel == currlvl)
               {
                   toolnames.Add(ts.tool);
                   break;
               }
           }

       }

       if (!GameManager.Instance.IsSandboxLevel())
       {
           toolnames = GameManager.Instance.GetTaskManager().CheckTaskTools(toolnames);
       }

       // active tools for next level
       // get button rect to modify it for visible tools
       toolTemplate.transform.localPosition = Vector3.zero;
       
        foreach (ToolName tn in toolnames)
        {
            ToolButton toolTemp = toolTemplate;
            string name = tn.ToString().ToLower();
            
            // Example: RemoteTnt uses toolTemplTrigger, CannonTntTriggered uses
            // toolTemplTrigCannon, and Nuke uses toolTemplate.
            if (name.Contains("remote") || name.Contains("triggered"))
            {
                toolTemp = toolTemplTrigger;
                
                if (name.Contains("cannon"))
                {
                    toolTemp = toolTemplTrigCannon;
                }
            }
            
            ToolButton t = (ToolButton)Instantiate(toolTemp, toolTemplate.transform.position, Quaternion.identity);
            t.transform.parent = toolTemplate.transform.parent;
            t.transform.localScale = Vector3.one;
            t.gameObject.SetActive(true);
            Vector3 temp = t.transform.localPosition;

            // The x positions alternate around zero with a step of 90. Traced through size and
            // scissorSize, buttons 0 to 8 land at 0, -90, 90, -180, 180, -270, 270, -360, 360.
            temp.x = -(size * button_xOffset);

            if (size > 0 && size % 2 == 0)
            {
                scissorSize--;
                temp.x = scissorSize * button_xOffset;

            }
            else if (size > 1)
            {
                temp.x = -(scissorSize * button_xOffset);
            }

            if(size >= 8)
            {
                // At the ninth button the template moves to y 94 and both counters restart at -1.
                // Later buttons are instantiated at the moved template's position, so they form a
                // second row that restarts at x 0.
                this.toolTemplate.transform.localPosition = new Vector3(0, 94, temp.z);

                if(size == 8)
                {
                    size = -1;
                    scissorSize = -1;
                }
            }

            t.transform.localPosition = temp;
            // toolInfo is assigned directly, and the icon comes from ToolSpriteName.
            t.toolInfo = toolInfos.GetToolInfo(tn);

            if (t.restockingView != null)
            {
                t.restockingView.GetComponent<ToolButtonRestocking>().Initialize(t.toolInfo);
            }

            t.sprite.spriteName = t.toolInfo.ToolSpriteName();
            t.sprite.MakePixelPerfect();

            t.FindAndResetDetonator();

            this.buttons.Add(t);
            
            size++;
            scissorSize++;
        }
       
        // set whole panel position relative to tool buttons
        Vector3 pos = transform.localPosition;
        
        pos.x = 0.0f;

        // With up to 8 buttons, size equals the button count. An even count leaves the alternating
        // row one step heavier on the left, so a shift of 45 centers it: two buttons at 0 and -90
        // end up at 45 and -45.
        if (size % 2 == 0 && buttons.Count < 8)
        {
            pos.x += button_xOffset/2.0f;
        }

        // With more than 8 buttons, buttons at index 9 and above are shifted right by 45.
        if(buttons.Count > 8)
        {
            size = 9;
            for (; size < buttons.Count; size++)
            {
                Vector3 _pos = buttons[size].transform.localPosition;
                _pos.x += button_xOffset/2.0f;
                buttons[size].transform.localPosition = _pos;
            }
        }

        this.transform.localPosition = pos;
        // The templates are hidden so only the instantiated buttons show.
        this.toolTemplate.gameObject.SetActive(false);
        this.toolTemplTrigger.gameObject.SetActive(false);
        this.toolTemplTrigCannon.gameObject.SetActive(false);
    }

    void OnRequestToolView(NotificationCenter.Notification n)
    {
    }

    void Update()
    {
    }

    public void CloseClicked()
    {
    }

    public ToolButton GetToolButton(ToolStatus ts)
    {
        foreach (ToolButton g in buttons)
        {
            if (g.toolInfo.toolStatus == ts)
            {
                return g;
            }
        }
        return null;
    }
}
