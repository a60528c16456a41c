/*
 * A trigger button for the most recent cannon shot of one tool. OnCannonShot stores the bullet and
 * shows the button, and Detonate triggers that bullet once. OnResetLevel clears the stored bullet
 * and hides the button.
 */
using UnityEngine;

public class ButtonTriggerCannon : MonoBehaviour {
    public ToolName toolname;

    public GameObject btn;
    /// <summary>
    /// Only the latest bullet is kept, so a new shot replaces an earlier bullet that was never
    /// triggered.
    /// </summary>
    private CannonBullet bullet;

    public ShowFinger showFinger;

	// Use this for initialization
	void Start () {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonShot");
        NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
        Reset();
	}

    private void OnResetLevel(NotificationCenter.Notification n)
    {
        Reset();
    }

    public void Reset()
    {
        bullet = null;
        btn.SetActive(false);
    }

    private void OnCannonShot(NotificationCenter.Notification n)
    {
        Cannon cannon = n.data["cannon"] as Cannon;

        if (cannon.toolname == toolname)
        {
            bullet = n.data["bullet"] as CannonBullet;
            btn.SetActive(true);
        }
    }

    public void Detonate()
    {
        if (bullet != null)
        {
            // The notification is posted before the bullet acts.
            NotificationCenter.DefaultCenter.PostNotification(bullet, "OnBulletTriggered");
            bullet.TriggerBullet();
            // The bullet is cleared so that a second press does nothing until the next shot.
            bullet = null;
            btn.SetActive(false);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
