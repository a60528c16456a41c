/*
 * Posts OnRagdollBullsey when one of the listed objects enters this trigger while its task is
 * active and not yet complete.
 */
using UnityEngine;

public class BullseyeTrigger : MonoBehaviour {
    public TaskObjectGoal task;
    public GameObject[] objectsToHit;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter(Collider c)
    {
        // Entries are ignored once the task is finished or while it is inactive.
        if(task.completion == 1 || !task.isActive)
        {
            return;
        }
        for (int i = 0; i < objectsToHit.Length; i++)
        {
            if (c.gameObject == objectsToHit[i])
            {
                NotificationCenter.DefaultCenter.PostNotification(this, "OnRagdollBullsey");
                // The loop stops at the first match, so each entry posts at most once.
                break;
            }
        }
    }
}
