/*
 * Places a single cannon. Start discards any earlier preview, destroys the previously selected
 * cannon and builds a disabled preview at zero power. Update keeps the preview 4 units above the
 * finger while the button is held. On release it cancels over the tool panel or spawns the real
 * cannon, records it as the selected one and ends the state.
 */
using UnityEngine;

public class StateInsertCannon : StateBase
{
    Cannon dummyBomb;
    public Cannon usedCannon;
    public float yAdd = 4;

    void Start()
    {
        Debug.Log("DummyCannon " + dummyBomb);
        if (dummyBomb != null)
        {
            Destroy(dummyBomb.gameObject);
            dummyBomb = null;
        }
        if (gameManager.selectedCannon != null)
        {
            Destroy(gameManager.selectedCannon);
            gameManager.selectedCannon = null;
        }
        GameObject go = Instantiate(toolInfo.itemPrefab) as GameObject;
        dummyBomb = go.GetComponent<Cannon>();
        // The preview's Cannon script is turned off so its own Update does not run on the preview.
        dummyBomb.enabled = false;
        go.transform.parent = this.transform;
        dummyBomb.cannonAim.SetPower(0);
        // No use is taken from toolInfo.count here, and DeselectTool returns none for a cannon.
        ToolStatus status = ToolStatus.GetToolStatus(dummyBomb.toolname);
        toolButton = ToolPanel.Instance.GetToolButton(status);
        GameManager.Instance.activeToolGO = go;
        this.dummyBomb.gameObject.SetActive(false);
        this.dummyTool = go;
        this.groundY = GameManager.Instance.groundY;
    }

    public void Update() {
        Vector3 touchPos = new Vector3();
        gameManager.GetTouchPosition(ref touchPos);
        // With groundY 3 and yAdd 4, a touch at y 0 becomes 4 and is then raised to the floor of
        // 8.
        float minY = groundY + 5;
        touchPos.y = touchPos.y + yAdd;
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
            this.dummyBomb.gameObject.SetActive(false);
            if (OnToolPanel())
            {
                DeselectTool(dummyBomb.toolname, dummyBomb.gameObject);
                EndState();
                return;
            }
            GameObject go = Instantiate(toolInfo.itemPrefab, dummyBomb.transform.position, Quaternion.identity) as GameObject;
            go.SetActive(true);
            go.transform.parent = gameManager.transform;
            Cannon cannon = go.GetComponent<Cannon>();
            usedCannon = cannon;
            gameManager.selectedCannon = go;

            NotificationCenter.DefaultCenter.PostNotification(this, "OnCannonPlanted", iTween.Hash("cannon", cannon));
            if (Tutorial.instance != null) Tutorial.instance.ShowCannonTutorial(go.transform);

            EndState();
        }

        if (!this.dummyBomb.gameObject.active)
        {
            this.dummyBomb.gameObject.SetActive(true);
        }
    }
}
