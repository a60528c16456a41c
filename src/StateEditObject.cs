using UnityEngine;

/// <summary>
/// Editor state for a picked stick, node or wall block; it ends when the press is released.
/// </summary>
public class StateEditObject : StateBase {
	
	public GameManagerGrid manager;
	public GameObject target;
	
	public void Initialize (GameManagerGrid manager, GameObject obj) {
		this.manager = manager;
		this.target = obj;
	}
	
	void Update () {
		if(!Input.GetMouseButton(0)) EndState();
	}
}
