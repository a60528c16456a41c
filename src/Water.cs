/*
 * A trigger volume. When a Stick enters, the stick is marked invalid and its hinge joints are
 * destroyed. A ragdoll body or basketball reports failure to its task goal. OnHitWater is then
 * posted unless a ragdoll body has a drag of 10 or more.
 */
using UnityEngine;


public class Water : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider c) {
			Stick stick = c.GetComponent<Stick>();
			if(stick!=null) {
				stick.isInvalid = true;
				Component[] hinges;

        		// Destroys every hinge on the stick, not only the first one.
        		hinges = c.gameObject.GetComponents(typeof (HingeJoint));
        		foreach(HingeJoint hinge in hinges) {
					Destroy(hinge);
				}
			}
			
		RagdollBody bd = c.GetComponent<RagdollBody>();
        BasketballBall bb = c.GetComponent<BasketballBall>();
        TaskObjectGoal taskObjectGoal = null;
        
        if (bd != null)
        {
            taskObjectGoal = bd.mainDoll.taskObjectGoal;
        }
        if (bb != null)
        {
            taskObjectGoal = bb.basketballParent.taskObjectGoal;
        }
        
        if (taskObjectGoal != null)
        {
            taskObjectGoal.NotifyTaskFailed(null);
        }
        
		// High-drag ragdoll parts skip OnHitWater, but the task failure above has already been
		// reported.
		if(bd!=null && bd.rigidbody.drag >= 10) {
			return;
		}
		NotificationCenter.DefaultCenter.PostNotification(this, "OnHitWater", iTween.Hash("water", this, "collider", c));
	}
}
