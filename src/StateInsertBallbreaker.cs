/*
 * Drags a ball-breaker preview and, on release, either cancels over the tool panel or spawns a
 * working ball breaker at the preview's position and ends the state.
 */
using UnityEngine;

public class StateInsertBallbreaker : StateBase
{
    private GameObject go;
    private Ballbreaker dummy;

    void Start()
    {
        Debug.Log(this.ToString() + "  START");
        go = Instantiate(toolInfo.itemPrefab) as GameObject;
        go.transform.parent = this.transform;
        dummy = go.GetComponentInChildren<Ballbreaker>();
        dummy.groundY = groundY;
        dummy.isDummy = true;
        ToolStatus status = ToolStatus.GetToolStatus(ToolName.Ballbreaker);
        toolButton = ToolPanel.Instance.GetToolButton(status);
        toolInfo.count--;
        // The preview loses its joint, rigidbody and collider so it follows the pointer without
        // physics.
        Destroy(dummy.hingeJoint);
        Destroy(dummy.rigidbody);
        Destroy(dummy.collider);
        this.groundY = GameManager.Instance.groundY;
        Update();

        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
    }

    void OnLevelCompleted()
    {
        if (dummy != null)
        {
            DeselectTool(ToolName.Ballbreaker, dummy.gameObject);
        }
    }

    void Update()
    {
        Vector3 mousePos = new Vector3();
        gameManager.GetTouchPosition(ref mousePos);
        // With groundY 3 the preview cannot go below y 9.1.
        float minY = groundY + 6.1f;
        if (Input.GetMouseButton(0))
        {
            if (mousePos.y < minY)
            {
                mousePos.y = minY;
            }

            go.transform.position = mousePos;
            CheckToolPanel();
        }
        else
        {
            // Silences the preview's helicopter sound on every release, whether cancelled or not.
            this.dummy.StopHelicopterSound(0);
            if (OnToolPanel())
            {
                DeselectTool(ToolName.Ballbreaker, dummy.gameObject);
                EndState();
                return;
            }
            this.go.SetActive(false);
            GameObject ballGo = Instantiate(toolInfo.itemPrefab, go.transform.position, Quaternion.identity) as GameObject;
            ballGo.transform.parent = gameManager.transform;
            GameManager.Instance.activeToolGO = ballGo;
            Ballbreaker ball = ballGo.GetComponentInChildren<Ballbreaker>();
            // pos is the touch position of the release frame, which is not clamped, while the ball
            // spawns at the preview's last clamped position.
            NotificationCenter.DefaultCenter.PostNotification(this, "OnBallBreakerUsed", iTween.Hash("ballbreaker", ball, "pos", mousePos));

            EndState();
        }
    }
}
