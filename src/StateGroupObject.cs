using UnityEngine;

/// <summary>
/// Editor state placing a grouped object dragged in from the tool bar: it follows the pointer
/// until the press is released.
/// </summary>
public class StateGroupObject : StateBase {
	
	public GameManagerGrid manager;
	public GroupedObject target;
	
	public void Initialize (GameManagerGrid manager, GroupedObject obj) {
		this.manager = manager;
		this.target = obj;
	}
	
	void Update () {
		if(!Input.GetMouseButton(0)) {
			EndState();
			return;
		}
		target.transform.position = manager.GetMousePoint(Input.mousePosition);
	}
}
