/*
 * A detonator button for one tool. OnBombPlanted collects bombs that carry this tool name and
 * shows the button. OnToolDeselected removes bombs and hides the button once none are left.
 * Detonate moves the collected bombs into a queue, and Update fires them one at a time,
 * timeBetweenBombs apart. OnResetLevel clears both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonDetonate : MonoBehaviour {
    /// <summary>
    /// The queue Update works through. It holds bombs that are waiting to fire.
    /// </summary>
    public List<Bomb> bombsToDetonate;
    public float timeBetweenBombs = 0.5f;
    public ToolName toolname;

    public GameObject arrowDetonate;
    public GameObject btn;
    public GameObject border;

    /// <summary>
    /// Bombs planted with this tool that have not yet been sent to the queue.
    /// </summary>
    private List<Bomb> bombs;
    public ShowFinger showFinger;
    private float bombTimer;
    /// <summary>
    /// While hint is true, Update does not hide the button when no bombs are collected.
    /// </summary>
    public bool hint;

	// Use this for initialization
	void Start () {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnBombPlanted");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolDeselected");
        Reset();
	}

    private void OnToolDeselected(NotificationCenter.Notification n)
    {
        // Bombs that are not in the list are ignored. The button is hidden only when this removal
        // leaves the list empty.
        Bomb bombRemote = n.data["bomb"] as Bomb;
        if (bombRemote != null && bombs != null && bombs.Contains(bombRemote))
        {
            bombs.Remove(bombRemote);
            if (bombs.Count == 0)
            {
                btn.SetActive(false);
                border.SetActive(false);
            }
        }
    }

    public void Reset()
    {
        bombs = new List<Bomb>();
        bombsToDetonate = new List<Bomb>();
        hint = false;
        btn.SetActive(false);
    }

    private void OnResetLevel(NotificationCenter.Notification n)
    {
        Reset();
    }

    public void Detonate()
    {
        if(arrowDetonate != null)
        {
            NGUITools.SetActive(arrowDetonate, false);
        }
        // A press is ignored while a detonation sequence is still running.
        if (bombsToDetonate == null || bombsToDetonate.Count <= 0)
        {
            // Setting the timer to zero makes it go negative in the next Update, so the first bomb
            // fires on the next frame.
            bombTimer = 0;
            bombsToDetonate = new List<Bomb>();
            if (bombs.Count > 0)
            {
                foreach (Bomb bomb in bombs)
                {
                    bombsToDetonate.Add(bomb);
                }
            }
            bombs.Clear();
            btn.gameObject.SetActive(false);
        }
    }

    private void OnBombPlanted(NotificationCenter.Notification n)
    {
        Bomb bomb = n.data["bomb"] as Bomb;
        // Bombs from other tools are ignored, so several of these buttons can share the same
        // notifications.
        if (bomb != null && bomb.toolname == toolname)
        {
            bombs.Add(bomb);

            btn.SetActive(true);
            Debug.Log("detonator tutorial");
            if (Tutorial.instance != null) Tutorial.instance.ShowDetonatorTutorial(btn.transform);
        }
    }

	
	// Update is called once per frame
	void Update () {
        if(bombs != null && bombs.Count == 0 && !hint)
        {
            btn.SetActive(false);
        }

        // Example with timeBetweenBombs at 0.5 and three bombs queued: the first fires on the next
        // frame, the second about 0.5 s later, and the third about 1.0 s later.
        bombTimer -= Time.deltaTime;

        if (bombsToDetonate != null && bombsToDetonate.Count > 0)
        {
            if (bombTimer < 0)
            {
                bombTimer = timeBetweenBombs;
                Bomb bomb = bombsToDetonate[0];
                // Bombs that were destroyed or deactivated are skipped, but they still use up
                // their time slot.
                if (bomb != null && bomb.gameObject.activeSelf)
                {
                    bomb.Detonate();
                }
                bombsToDetonate.Remove(bomb);
            }
        }

	}
}
