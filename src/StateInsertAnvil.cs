/*
 * Drags an anvil preview under the pointer and drops a real one on release. Start builds the
 * preview with its collider and cutter off and takes one use from toolInfo.count. Each frame
 * UpdateForce either moves the preview or, on release, cancels over the tool panel or spawns a
 * physics anvil at the preview's position and ends the state.
 */
using UnityEngine;

public class StateInsertAnvil : StateBase
{
    public Anvil dummyAnvil;
    float collisionMoveFactor = 0.05f;
    private float sqrMoveLimit;
    private float moveLimit = 10.0f;
    private float yAdd;

    // Use this for initialization
    void Start()
    {
        GameObject pref = Instantiate(toolInfo.itemPrefab) as GameObject;
        pref.collider.enabled = false;
        dummyAnvil = pref.GetComponent<Anvil>();
        dummyAnvil.moved = false;
        dummyAnvil.dummy = true;
        dummyAnvil.Initialize(gameManager);
        dummyAnvil.transform.parent = this.transform;

        dummyAnvil.cutter.SetActive(false);
        this.dummyAnvil.gameObject.SetActive(false);

        ToolStatus status = ToolStatus.GetToolStatus(dummyAnvil.toolname);
        toolButton = ToolPanel.Instance.GetToolButton(status);
        // Reserved here; DeselectTool gives it back if the drop is cancelled.
        toolInfo.count--;

        dummyTool = dummyAnvil.gameObject;
        this.groundY = GameManager.Instance.groundY;
        // Positions and shows the preview straight away instead of waiting for the next frame.
        Update();

        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");

    }

    void OnLevelCompleted()
    {
        if (dummyAnvil != null)
        {
            DeselectTool(dummyAnvil.toolname, dummyAnvil.gameObject);
        }
    }

    public void UpdateForce()
    {
        Vector3 touchPos = new Vector3();
        gameManager.GetTouchPosition(ref touchPos);
        // The anvil is kept at least 2 units above the ground: with groundY 3, a touch at y 1 is
        // raised to 5.
        float minY = groundY + 2;
        touchPos.y += yAdd;

        if (Input.GetMouseButton(0))
        {
            if (touchPos.y < minY)
            {
                touchPos.y = minY;
            }
            CheckToolPanel();
            dummyAnvil.transform.position = touchPos;
        }
        else
        {
            if (OnToolPanel())
            {
                DeselectTool(dummyAnvil.toolname, dummyAnvil.gameObject);
                EndState();
                return;
            }
            this.dummyAnvil.gameObject.SetActive(false);
            GameObject go = Instantiate(this.toolInfo.itemPrefab, dummyAnvil.transform.position, Quaternion.identity) as GameObject;
            go.transform.parent = this.gameManager.transform;
            Anvil anvil = go.GetComponent<Anvil>();
            anvil.cutter.SetActive(true);
            anvil.dummy = false;


            Rigidbody r = go.AddComponent<Rigidbody>();
            r.mass = anvil.mass;
            // Only vertical movement and rotation about Z remain, so the anvil drops straight
            // down.
            r.constraints = RigidbodyConstraints.FreezePositionX
                | RigidbodyConstraints.FreezePositionZ
                | RigidbodyConstraints.FreezeRotationX
                | RigidbodyConstraints.FreezeRotationY;

            go.collider.enabled = true;

            anvil.Initialize(gameManager);
            GameManager.Instance.activeToolGO = go;
            anvil.OnPlant();
            NotificationCenter.DefaultCenter.PostNotification(this, "OnAnvilDropped", iTween.Hash("anvil", anvil));

            EndState();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateForce();

        // Each exit path hides the preview and this line shows it again. After EndState the state
        // object is inactive, so the child preview stays hidden in the scene.
        if(!this.dummyAnvil.gameObject.activeSelf)
        {
            this.dummyAnvil.gameObject.SetActive(true);
        }

    }
}
