/*
 * Drags a cannon with the pointer while the mouse button is held, keeping it at least 3.5 above
 * ground. On release it returns the cannon to the tool panel if dropped there, then ends the
 * state. Start announces OnCannonMoving and looks up the tool's button, info and ground height,
 * which UpdateForce needs.
 */
using UnityEngine;

public class StateMoveCannon : StateBase {
	public Cannon dummyBomb;	
	private float sqrMoveLimit;
	private float yAdd;
	private float collisionMoveFactor = 0.05f;
	private float moveLimit = 10f;
	
	private void Start(){
		Debug.Log(ToString() + "  START");
		NotificationCenter.DefaultCenter.PostNotification(this, "OnCannonMoving", iTween.Hash("tool", dummyBomb));
		
		ToolStatus ts = ToolStatus.GetToolStatus(dummyBomb.toolname);
		toolButton = ToolPanel.Instance.GetToolButton(ts);
		toolInfo = toolButton.toolInfo;
		groundY = GameManager.Instance.groundY;

		// Calling Update here moves the cannon to the pointer during the first frame of the state.
		Update();
	}
	
	public void UpdateForce(){	
		Vector3 mousePos = new Vector3();
		gameManager.GetTouchPosition(ref mousePos);
		float limit = groundY + 3.5f;
		mousePos.y += yAdd;
		if(Input.GetMouseButton(0))
		{			
			// Pointer positions lower than groundY + 3.5 are raised to that height.
			if(mousePos.y < limit){
				mousePos.y = limit;
			}
			dummyBomb.transform.position = mousePos;
			CheckToolPanel();
		}
		else
		{

			// Dropping over the tool panel deselects the tool with its game object.
			if (OnToolPanel()){
				DeselectTool(dummyBomb.toolname, dummyBomb.gameObject);
			}
			EndState();	
		}		
	}
	
	private void Update(){
		UpdateForce();
	}
}
