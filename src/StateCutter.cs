/*
 * Runs a single cut. On the first frame the button is held it spawns a Cutter under this state and
 * announces its start. Once that cutter's GameObject is found inactive, it reports the tool as
 * used, announces the end with the pointer position, drops the cutter and ends the state.
 */
using UnityEngine;

public class StateCutter : StateBase
{
    private Cutter cutter;
    
    private Cutter CreateCutter(int fingerId)
    {
        GameObject go = Instantiate(toolInfo.itemPrefab) as GameObject;
        Cutter cutter = go.GetComponent(typeof(Cutter)) as Cutter;
        cutter.cutterToolInfo = toolInfo;
        cutter.gameManager = this.gameManager;

        cutter.transform.parent = this.transform;

        ToolStatus status = ToolStatus.GetToolStatus(ToolName.CutterTool);
        // Reach grows by 2 per upgrade level: level 1 gives 10, level 3 gives 14.
        cutter.maxDistance = 10 + (status.level - 1)*2;

        cutter.UpdateCutter();

        Vector3 pos = GetMousePoint(Input.mousePosition);

        NotificationCenter.DefaultCenter.PostNotification(this, "OnCutterStart", iTween.Hash("cutter", cutter));
        NotificationCenter.DefaultCenter.PostNotification(this, "OnCutterStartEnd", iTween.Hash("pos", pos));

        return cutter;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0)
            && cutter == null)
        {
            cutter = CreateCutter(0);
        }

        // An inactive cutter GameObject is the signal that the cut is finished.
        if (cutter != null && !cutter.gameObject.active)
        {
            Vector3 pos = GetMousePoint(Input.mousePosition);
            NotificationCenter.DefaultCenter.PostNotification(this, "OnToolsUsed", iTween.Hash("ToolInfo", this.toolInfo));
            NotificationCenter.DefaultCenter.PostNotification(this, "OnCutterEnd", iTween.Hash("cutter", cutter));
            NotificationCenter.DefaultCenter.PostNotification(this, "OnCutterStartEnd", iTween.Hash("pos", pos));
            Destroy(cutter);
            cutter = null;
            EndState();
        }
    }
}
