/*
 * Drags a bomb preview taken from CFX_SpawnSystem. On release it either cancels over the tool
 * panel or plants a second instance from the same system at the preview's position. Start reserves
 * one use from toolInfo.count and, for TNT, announces the selection and lights the fuse on the
 * preview. UpdateForce runs every frame until EndState switches the state off.
 */
using UnityEngine;

public class StateInsertBomb : StateBase
{
    public Bomb dummyBomb;
    public Bomb explodingBomb;
    float collisionMoveFactor = 0.05f;
    private float sqrMoveLimit;
    private float moveLimit = 10.0f;
    private float yAdd;

    // Use this for initialization
    void Start()
    {
        Debug.Log(this.ToString() + "  START");
        GameObject go = CFX_SpawnSystem.GetNextObject(toolInfo.itemPrefab, true);
        dummyBomb = go.GetComponent<Bomb>();
        dummyBomb.moved = false;
        dummyBomb.dummy = true;
        dummyBomb.Initialize(gameManager);

        // A TNT bomb must be a BombTimed, since the cast below yields null for any other Bomb.
        if (dummyBomb.toolname == ToolName.Tnt)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "OnTntBombSelected", iTween.Hash("bomb", this.dummyBomb));
            (this.dummyBomb as BombTimed).fuseParticle.SetActive(true);
        }

        ToolStatus status = ToolStatus.GetToolStatus(dummyBomb.toolname);
        toolButton = ToolPanel.Instance.GetToolButton(status);
        toolInfo.count--;

        string feature = toolInfo.feature.ToUpper();
        if (feature == "REMOTE")
        {

        }

        if (feature == "TIMED" || feature == "INSTANT")
        {
            if (feature == "TIMED")
            {

            }
        }
        this.groundY = GameManager.Instance.groundY;
        Update();
        this.dummyTool = go;

        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");

    }

    void OnLevelCompleted()
    {
        if (dummyBomb != null)
        {
            DeselectTool(dummyBomb.toolname, dummyBomb.gameObject);
        }
    }

    public void UpdateForce()
    {
        Vector3 touchPos = new Vector3();
        gameManager.GetTouchPosition(ref touchPos);
        // Bombs sit at least 3.5 units above the ground: with groundY 3, a touch at y 2 is placed
        // at 6.5.
        float minY = groundY + 3.5f;
        touchPos.y += yAdd;

        if (Input.GetMouseButton(0))
        {
            if (touchPos.y < minY)
            {
                touchPos.y = minY;
            }
            CheckToolPanel();
            dummyBomb.transform.position = touchPos;
        }
        else
        {
            if (OnToolPanel())
            {
                DeselectTool(dummyBomb.toolname, dummyBomb.gameObject);
                EndState();
                return;
            }
            if (dummyBomb.toolname == ToolName.Tnt)
            {
                // The TNT preview gets OnPlant too before it is hidden, besides the newly planted
                // bomb.
                dummyBomb.OnPlant();
            }
            this.dummyBomb.gameObject.SetActive(false);
            // The planted bomb is a separate instance; it is moved onto the preview's last
            // position and initialized before OnPlant.
            GameObject go = CFX_SpawnSystem.GetNextObject(toolInfo.itemPrefab, true) as GameObject;
            go.transform.position = dummyBomb.transform.position;
            Bomb plantedBomb = go.GetComponent<Bomb>();
            plantedBomb.Initialize(gameManager);
            GameManager.Instance.activeToolGO = go;
            plantedBomb.OnPlant();
            NotificationCenter.DefaultCenter.PostNotification(this, "OnBombPlanted", iTween.Hash("bomb", plantedBomb));

            EndState();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateForce();
    }
}
