using UnityEngine;

/// <summary>
/// Editor state placing a grouped object dragged in from the tool bar: it follows the pointer on
/// the grid until the press is released, then joins the level's objects and its nodes are added
/// to the editor's nodes.
/// </summary>
public class StateGroupObject : StateBase {
	
	public GameManagerGrid manager;
	public GroupedObject target;
	
	public void Initialize (GameManagerGrid manager, GroupedObject obj) {
		this.manager = manager;
		this.target = obj;
	}
	
	void Update () {
		Vector3 p = Vector3.zero;
		SnapToGrid(manager.GetMousePoint(Input.mousePosition), ref p);
		target.transform.position = p;
		if(Input.GetMouseButton(0)) return;
		
		target.transform.parent = manager.editorObjects.transform;
		foreach(Node n in target.GetComponentsInChildren<Node>()) {
			new CmdAddNode(manager, n).Execute();
		}
		EndState();
	}
}
