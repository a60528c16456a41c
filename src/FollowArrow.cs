using UnityEngine;

/// <summary>
/// An arrow that keeps to the object it follows; with nothing to follow it stays where it is.
/// </summary>
public class FollowArrow : MonoBehaviour {
	
	public Transform followObject;
	
	void Update () {
		if(followObject != null) {
			transform.position = followObject.position;
		}
	}
}
