/*
 * Walks the player through restocking a tool: on enable both arrows point at the first panel
 * button whose tool count is zero, and each frame phase 1 shows while the chosen tool restocks,
 * phase 0 otherwise. A restock-ready notification ends the speech and marks "restock" completed;
 * level completion only ends the speech.
 */
using UnityEngine;
using ItemHelper;

public class Tutorial_Restocking : TutorialBase
{
    public PointingArrow3 arrowRestock;
    public PointingArrow3 arrowHurry;

    

    public ToolName toolToUpgrade;
    ToolStatus toolStatus;
    ToolButton toolbutton;
    

    // Use this for initialization
    void Start()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnRestockReady");
    }

    void OnEnable()
    {
        foreach (ToolButton b in ToolPanel.Instance.buttons)
        {
            // If no button is empty, the arrows keep their previous targets.
            if (b.toolInfo.count == 0)
            {
                arrowRestock.pointedObject = b.transform;
                arrowHurry.pointedObject = b.transform;
                break;
            }
        }
    }

    void OnLevelCompleted()
    {
        duke.OnTutorialEnd(null);
    }

    void OnRestockReady()
    {
        duke.OnTutorialEnd(null);
        TutorialManager.Instance.SetTutorialCompleted("restock");
    }

    void OnDisable()
    {
        if (roundGradient.pointedObject != null)
        {
            roundGradient.pointedObject = null;
        }
    }

    void Update()
    {
        // The status is looked up on the first frame and cached.
        if (toolStatus == null)
        {
            toolStatus = ToolStatus.GetToolStatus(toolToUpgrade);
        }
        int ph = -1;

        if (toolStatus.isRestocking)
        {
            ph = 1;
        }
        else
        {
            ph = 0;
        }

        SetPhase(ph);
    }
}
