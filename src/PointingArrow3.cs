using UnityEngine;

/// <summary>
/// An arrow pointing the player at a button: it stands at pointedObject, offset away; with
/// nothing to point at it stays where it is.
/// </summary>
public class PointingArrow3 : MonoBehaviour {

	public Transform pointedObject;
	public Vector3 offset;

	void Update () {
		if(pointedObject != null) {
			transform.position = pointedObject.position + offset;
		}
	}
}
