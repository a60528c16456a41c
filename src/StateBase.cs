/*
 * Base for the tool-placement states. Initialize hands it the game manager and tool record, and
 * subclasses build a preview in Start and move it in Update. EndState switches the state object
 * off. While a tool is dragged, CheckToolPanel shows the trash can over the tool button when
 * OnToolPanel finds the pointer over a ToolButton. A release there goes through DeselectTool,
 * which gives back the reserved use and hides the preview.
 */
using UnityEngine;
public class StateBase : MonoBehaviour
{
    protected GameManager gameManager;
    public ToolInfo toolInfo;
    public Camera cam;
    public Camera uiCam;
    public Collider touchCollider;
    public ToolButton toolButton;
    public GameObject dummyTool;
    public float groundY=3;

    /// <summary>
    /// Finds the main and UI cameras on first use but looks up the touch collider on every call. It
    /// casts a ray from the screen point onto that collider and returns the hit with z set to 0, or
    /// Vector3.zero on a miss.
    /// </summary>
    public Vector3 GetMousePoint(Vector3 pt)
    {
        if (cam == null)
        {
            cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        }
        if(uiCam == null)
        {
            uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        }
        touchCollider = GameObject.FindGameObjectWithTag("touchcollider").GetComponent<BoxCollider>();
        Vector3 worldPos = Vector3.zero;
        Ray ray = cam.ScreenPointToRay(pt);
        RaycastHit hit = new RaycastHit();
        float dist = float.MaxValue;
        if (touchCollider.Raycast(ray, out hit, dist))
        {
            worldPos = hit.point;
            worldPos.z = 0;
        }
        return worldPos;
    }

    /// <summary>
    /// Cancels a drag: hides the trash can, and gives back the one use that the Bomb, Anvil and
    /// Ballbreaker states take from toolInfo.count in Start. For a cannon it clears the selected
    /// cannon. It then announces OnToolDeselected and hides the preview.
    /// </summary>
    public void DeselectTool(ToolName toolname, GameObject dummyBomb)
    {
        if (ToolPanel.Instance.trashCan.activeSelf)
        {
            ToolPanel.Instance.trashCan.SetActive(false);
        }
        Bomb b = dummyBomb.GetComponent<Bomb>();
        Anvil a = dummyBomb.GetComponent<Anvil>();
        Ballbreaker c = dummyBomb.GetComponent<Ballbreaker>();
        if (b != null || a != null || c != null)
        {
            toolInfo.count++;
        }

        Cannon cannon = dummyBomb.GetComponent<Cannon>();
        if (cannon != null)
        {
            GameManager.Instance.selectedCannon = null;
        }
        NotificationCenter.DefaultCenter
                .PostNotification(this, "OnToolDeselected", iTween.Hash("toolname", toolname, "bomb", b, "cannon", cannon));
        dummyBomb.SetActive(false);
    }

    public void CheckToolPanel()
    {
        if (OnToolPanel())
        {
            if (!ToolPanel.Instance.trashCan.activeSelf)
            {
                ToolPanel.Instance.trashCan.SetActive(true);
            }
            ToolPanel.Instance.trashCan.transform.position = this.toolButton.transform.position;
        }
        else
        {
            if (ToolPanel.Instance.trashCan.activeSelf)
            {
                ToolPanel.Instance.trashCan.SetActive(false);
            }
        }
    }

    /// <summary>
    /// True only when the first collider hit by a ray from the UI camera through the mouse carries
    /// a ToolButton.
    /// </summary>
    public bool OnToolPanel()
    {
        Ray rayUi = GameManager.Instance.UICamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitUi;

        if (Physics.Raycast(rayUi, out hitUi, Mathf.Infinity))
        {
            if (hitUi.collider.gameObject.GetComponent<ToolButton>() != null)
            {
                return true;
            }
        }
        return false;
    }

    public bool UICheck()
    {
        return false;
    }

    void Start()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
    }

    void OnLevelCompleted(NotificationCenter.Notification n)
    {
        if (dummyTool != null)
        {
            dummyTool.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool IsActiveState()
    {
        return false;
    }

    public virtual void OnStateActivate()
    {

    }

    public virtual void EndState()
    {
        Debug.Log(this.ToString() + " === ENDSTATE");
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must run before the state's Start and Update, which read gameManager and toolInfo.
    /// </summary>
    public void Initialize(GameManager gameManager, ToolInfo toolInfo)
    {
        this.gameManager = gameManager;
        this.toolInfo = toolInfo;
        this.groundY = gameManager.groundY;
    }

    /// <summary>
    /// Rounds each axis to the nearest whole unit and leaves z at 0, e.g. (2.6, -1.4) gives (3,
    /// -1). Mathf.RoundToInt sends halves to the even number, so 2.5 gives 2.
    /// </summary>
    public void SnapToGrid(Vector3 pos, ref Vector3 snapped)
    {
        int x = Mathf.RoundToInt(pos.x / 1f);
        int y = Mathf.RoundToInt(pos.y / 1f);
        snapped = new Vector3();
        snapped.x = x * 1f;
        snapped.y = y * 1f;
    }
}
