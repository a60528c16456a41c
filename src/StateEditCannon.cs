using UnityEngine;

/// <summary>
/// Editor state for a cannon, with its CannonUI (bullet count, move, delete). After StartMoving
/// the cannon follows the pointer until the next release; when not moving, a press elsewhere
/// ends the state.
/// </summary>
public class StateEditCannon : StateBase {
	
	public GameManagerGrid manager;
	public CannonObject o;
	public CannonUI ui;
	public bool moving;
	
	public void Initialize (GameManagerGrid manager, CannonObject cannonObject) {
		this.manager = manager;
		this.o = cannonObject;
		ui.Initialize(this);
	}
	
	public void StartMoving () {
		moving = true;
	}
	
	/// <summary>
	/// The cannon goes to the trash through a command kept for undo.
	/// </summary>
	public void Delete () {
		Cmd cmd = new CmdDeleteLevelObject(manager, o.gameObject, "Delete Cannon");
		cmd.Execute();
		manager.StoreCommand(cmd);
		EndState();
	}
	
	void Update () {
		if(!moving) {
			if(Input.GetMouseButtonDown(0) && !manager.UICheck()) EndState();
			return;
		}
		if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)) {
			o.transform.position = manager.GetMousePoint(Input.mousePosition);
		}
		if(Input.GetMouseButtonUp(0)) moving = false;
	}
}
