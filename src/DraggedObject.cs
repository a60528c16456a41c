/*
 * A component with no state and empty Start and Update methods.
 */
using UnityEngine;

public class DraggedObject : MonoBehaviour {
	void Start () {
	}
	
	void Update () {
	}
}
