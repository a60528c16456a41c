using UnityEngine;

public class GroupedObject : DraggedObject {

	/// <summary>
	/// Positions where sticks attach to this grouped object.
	/// </summary>
	public Transform[] stickPos;    // fill in object not found

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
