/*
 * Shows one TaskBase as a row in the task panel. Initialize binds the task and sets the icon, the
 * background and the label text. The two notification handlers recolor the row only when the
 * sender is that bound task. Update then keeps the completion indicators, the star and the
 * countdown label in step with the task every frame, and does nothing until Initialize has set the
 * task.
 */
using UnityEngine;

/// <summary>
/// Taskpanelin tehtävä
/// </summary>
public class TaskPanelTask : MonoBehaviour
{
    public GameObject root;
    public UISprite bg;
    public UISprite icon;
    public UISprite completeInd;
    public UISprite completeIndDim;
    public UISprite mainStar;
    public UILabel taskLabel;
    public UILabel descLabel;
    public TaskBase task;

    void Start()
    {
        // Both handlers receive every posted notification of their name, so each one compares the
        // sender with its own task.
        NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
    }

    /// <summary>
    /// Initialisoi tehtävä-paneli
    /// </summary>
    /// <param name="task"></param>
    public void Initialize(TaskBase task)
    {
        this.task = task;
        icon.spriteName = task.GeticonSprite();
        bg.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        taskLabel.text = string.Empty;
        completeInd.gameObject.SetActive(false);

        // The time-limit check comes second and wins: toolcount 3 with timeLimit 60 shows the full
        // time text, not "x3".
        if (task.toolcount > 0)
        {
            taskLabel.text = "x" + task.toolcount.ToString();
        }

        if (task.timeLimit > 0)
        {
            taskLabel.text = task.GetFullTimeText();
        }

        // This reads descLabel before its localization key is set below, so the icon is nudged
        // down 0.01 world units only when the label is empty at this point.
        if (descLabel.text == string.Empty)
        {

            icon.transform.Translate(0f, -0.01f, 0f);
        }
        UILocalize loc = descLabel.gameObject.GetComponent<UILocalize>();
        // The description label must carry a UILocalize component; the task's description is
        // stored as its lookup key.
        loc.key = task.GetDescription();
    }

    public void OnTaskCompletionChange(NotificationCenter.Notification n)
    {
        TaskBase t = n.sender as TaskBase;
        if (t == task)
        {
            completeInd.gameObject.SetActive(true);
            bg.color = Color.green;
        }
    }

    public void OnTaskFailed(NotificationCenter.Notification n)
    {
        TaskBase t = n.sender as TaskBase;
        if (t == task)
        {
            bg.color = new Color(1f, 0f, 0f, 1f);
        }

        // Only this panel's own timed task resets its label to "00:00".
        if (t == task && task.timeLimit > 0)
        {
            this.taskLabel.color = new Color(1f, 0.5f, 0.5f);
            this.taskLabel.text = "00:00";
        }
    }

    void Update()
    {
        if (task != null)
        {
            // The dim indicator is turned off once completion is exactly 1. After that, each frame
            // takes the else branch and keeps the full indicator on.
            if (completeIndDim.gameObject.activeSelf && task.completion == 1)
            {
                completeIndDim.gameObject.SetActive(false);
            }
            else if (!completeIndDim.gameObject.activeSelf)
            {               
                completeInd.gameObject.SetActive(true);
            }

            // Together with the next check, the star follows completion == 1 both ways, so it
            // hides again if completion drops.
            if (mainStar != null && !mainStar.gameObject.activeSelf && task.completion == 1)
            {
                mainStar.gameObject.SetActive(true);
            }
            if (mainStar != null && mainStar.gameObject.activeSelf && task.completion != 1)
            {
                mainStar.gameObject.SetActive(false);
            }

            

            if (task.timeLimit > 0 && task.isActive)
            {
                float f = task.GetTimeLeft();
                if (f <= 0)
                {
                    this.taskLabel.color = new Color(1f, 0.5f, 0.5f);
                    this.taskLabel.text = "00:00";
                }
                else
                {
                    this.taskLabel.color = new Color(0.5f, 1f, 0.5f);
                    if (GameManager.Instance != null && GameManager.Instance.HintMode)
                    {
                        taskLabel.text = task.GetTimeTextInHintMode();
                    }
                    else
                    {
                        taskLabel.text = task.GetTimeText();
                    }
                }

                // The remaining time is read again, so a timer that runs out between the two reads
                // still shows "00:00" instead of the hint or time text.
                if (task.GetTimeLeft() <= 0)
                {
                    taskLabel.text = "00:00";
                }
                // A completed timed task keeps the green label even when its time has run out.
                if (task.completion >= 1)
                {
                    this.taskLabel.color = new Color(0.5f, 1f, 0.5f);
                }
            }
        }
    }
}
