/*
 * On any collision, posts OnWeakNodeDestroyed, invalidates each connected stick, destroys its
 * hinges, then deactivates the node.
 */
using UnityEngine;


public class WeakNode : Node {
	public WeakNode() {
	}
	
	void OnCollisionEnter(Collision c) {
		NotificationCenter.DefaultCenter.PostNotification(this, "OnWeakNodeDestroyed", iTween.Hash(
			"node", this,
			"collision", c
		));
		foreach(Stick s in connectedSticks) {
			s.isInvalid = true;
			
			Component[] hinges;

        	hinges = s.gameObject.GetComponents(typeof (HingeJoint));
        	foreach(HingeJoint hinge in hinges) {
				Destroy(hinge);
			}
		}
		gameObject.SetActive(false);
	}
}
