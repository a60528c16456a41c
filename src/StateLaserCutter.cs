/*
 * Runs one laser cut from two touches. Start records the first touch point, and the next press
 * spawns a LaserCutter with its root hidden and hands it that point. When the cutter's GameObject
 * turns inactive, the state reports the tool as used, resets, ends and destroys itself.
 */
using UnityEngine;

public class StateLaserCutter : StateBase {
	private LaserCutter cutter;
    private bool firstFinger = false;
    private Vector3 firstPos;
	
	private LaserCutter CreateCutter(int fingerId)
	{
        GameObject go = Instantiate(toolInfo.itemPrefab) as GameObject;
		// Yields null unless the prefab's Cutter component is a LaserCutter.
		LaserCutter cutter = go.GetComponent(typeof(Cutter)) as LaserCutter;
		cutter.cutterToolInfo = toolInfo;
		cutter.gameManager = this.gameManager;
		
		cutter.transform.parent = this.transform;
        ToolStatus status = ToolStatus.GetToolStatus(ToolName.CutterTool);
        // Same reach as the plain cutter: 10 at level 1, plus 2 for each further level.
        cutter.maxDistance = 10 + (status.level - 1) * 2;

		cutter.UpdateCutter();
        cutter.root.SetActive(false);
        this.dummyTool = cutter.gameObject;

		return cutter;
	}

    void Start()
    {
        gameManager.GetTouchPosition(ref firstPos, Input.mousePosition);
        firstFinger = true;
        Debug.Log("FirstPosition in state: " + firstPos);
    }
	
	// Update is called once per frame
	void Update() {

        if(Input.GetMouseButton(0))
        {
            if (Input.GetMouseButtonDown(0) && cutter == null)
            {
                cutter = CreateCutter(0);
                cutter.firstPos = firstPos;
                firstFinger = false;             
            }
            // This also fires in the frame the cutter is made, because firstFinger was just
            // cleared. So firstPos is read again after the cutter has received the old value.
            if (Input.GetMouseButtonDown(0) && !firstFinger)
            {
                gameManager.GetTouchPosition(ref firstPos, Input.mousePosition);
                firstFinger = true;
                Debug.Log("FirstPosition in state: " + firstPos);
            }
        }

        if (Input.GetMouseButton(0))
        {
            gameManager.activeTool = null;
        }
		
		if((cutter != null) && !cutter.gameObject.activeSelf) {
            Debug.Log("Destroy laser");
 			NotificationCenter.DefaultCenter.PostNotification(this, "OnToolsUsed", iTween.Hash("ToolInfo", this.toolInfo));
			Destroy(cutter);
			cutter = null;
            firstPos = Vector3.zero;
            firstFinger = true;
            EndState();
            Destroy(this.gameObject);
            gameManager.activeTool = null;

		}

	}
} 
