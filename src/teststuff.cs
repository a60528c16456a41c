using UnityEngine;

public class teststuff : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Sets isLocked to false on every entry from GetToolStatuses, unlocking all tools.
    /// </summary>
    public void enableToolsBtn()
    {
        foreach(ToolStatus ts in ToolStatus.GetToolStatuses())
        {
            ts.isLocked = false;
        }
    }
}
