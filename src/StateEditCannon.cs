using UnityEngine;

/// <summary>
/// Editor state for a cannon: once StartMoving is called it follows the pointer; the state ends
/// when the press is released.
/// </summary>
public class StateEditCannon : StateBase {
	
	public GameManagerGrid manager;
	public CannonObject target;
	public bool moving;
	
	public void Initialize (GameManagerGrid manager, CannonObject obj) {
		this.manager = manager;
		this.target = obj;
	}
	
	public void StartMoving () {
		moving = true;
	}
	
	void Update () {
		if(!Input.GetMouseButton(0)) {
			EndState();
			return;
		}
		if(moving) target.transform.position = manager.GetMousePoint(Input.mousePosition);
	}
}
