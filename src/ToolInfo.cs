/*
 * Describes one tool and keeps its count in the shared ToolStatus for its toolname, which is
 * looked up on first use. The count setter posts OnToolCountChanged with the signed difference
 * before it stores the new value, and ignores writes on sandbox levels. Add and Dec go through
 * that setter. ToolSpriteName maps the toolname to an icon name.
 */
using UnityEngine;

/// <summary>
/// Tool data that implements the ICountable interface
/// </summary>
public class ToolInfo : MonoBehaviour, ICountable
{
    public string tooltype;
    public string feature;
    public ToolName toolname;
    /// <summary>
    /// Filled on the first read of toolStatus.
    /// </summary>
    public ToolStatus m_toolStatus = null;
    public string tutorialText;
    public int availableAfterLevel;


    public GameObject itemPrefab;

    public ToolStatus toolStatus
    {
        get
        {
            if (m_toolStatus == null)
            {                
                // If the lookup returns null, it is tried again on the next access.
                m_toolStatus = ToolStatus.GetToolStatus(this.toolname);
            }
            return m_toolStatus;
        }
    }

    public int count
    {
        get
        {            
            return toolStatus.available;
        }

        set
        {
            Debug.Log("Nyt on " + toolStatus.available + "    ,  Asetus " + value);
            // sandbox levels always have infinite cannons/tools
            if (GameManager.Instance.IsSandboxLevel())
            {
                return;
            }
            // Example: with 5 available, setting 4 posts a change of -1, the only value
            // ToolPanel.OnToolCountChanged acts on.
            int diff = value - toolStatus.available;
            NotificationCenter.DefaultCenter.PostNotification(this, "OnToolCountChanged", iTween.Hash("toolname", toolname, "change", diff, "toolinfo", this));
            toolStatus.available = value;
        }
    }

    public int level
    {
        get
        {
            return PlayInfos.Instance.GetLevel(this);
        }
    }

    public int GetCount()
    {
        return count;
    }

    public void Add(int a)
    {
        // Add(2) reads the count, adds 2 and writes back through the setter, so one notification
        // with change 2 is posted. No clamp to GetMinCount or GetMaxCount is applied.
        count += a;
    }

    public void Dec(int a)
    {
        count -= a;
    }
      
    // Use this for initialization
	void Start () {
	
	}

    public int GetMinCount()
    {
        return 0;
    }

    public int GetMaxCount()
    {
        return 50;
    }

    public string ToolSpriteName()
    {
        // Any toolname not listed gives just "toolIcon_".
        string spriteName ="toolIcon_";

        if (toolname == ToolName.Tnt)
        {
            spriteName += "instantBomb";
        }
        else if (toolname == ToolName.Anvil)
        {
            spriteName += "anvil";
        }
        else if (toolname == ToolName.Ballbreaker)
        {
            spriteName += "ballbreaker";
        }
        else if (toolname == ToolName.CutterTool)
        {
            spriteName += "chainsaw";
        }
        else if (toolname == ToolName.CutterTnt)
        {
            spriteName += "instantCutter";
        }
        else if (toolname == ToolName.RemoteCutterTnt)
        {
            spriteName += "remoteCutter";
        }
        else if (toolname == ToolName.TimedCutterTnt)
        {
            spriteName += "timedCutter";
        }
        else if (toolname == ToolName.LaserCutter)
        {
            spriteName += "laserCutter";
        }
        else if (toolname == ToolName.Nuke)
        {
            spriteName += "nuke";
        }
        else if (toolname == ToolName.TimedTnt)
        {
            spriteName += "timedBomb";
        }
        else if (toolname == ToolName.RemoteTnt)
        {
            spriteName += "remoteTnt";
        }
        else if (toolname == ToolName.CannonCluster)
        {
            spriteName += "clusterCannon";
        }
        else if (toolname == ToolName.CannonClusterTriggered)
        {
            spriteName += "clusterCannonTrig";
        }
        else if (toolname == ToolName.CannonCutter)
        {
            spriteName += "cutterCannon";
        }
        else if (toolname == ToolName.CannonCutterTriggered)
        {
            spriteName += "cutterCannonTrig";
        }
        else if (toolname == ToolName.CannonTnt)
        {
            spriteName += "triggeredCannon";
        }
        else if (toolname == ToolName.CannonTntTriggered)
        {
            spriteName += "triggeredCannonTrig";
        }

        return spriteName;
    }
}
