/*
 * Drags a bomb tool with the pointer, kept at least 3.5 above ground, and on release posts
 * OnToolMoved, returns the tool to the panel if dropped there, and ends the state. Start announces
 * OnToolMoving, looks up the tool's button, info and ground height, and listens for OnBombExplode.
 * If the dragged bomb explodes mid-drag, the panel's trash can is hidden.
 */
using UnityEngine;

public class StateMoveTool : StateBase {
	public Bomb dummyBomb;	
	private float sqrMoveLimit;
	private float yAdd;
	private float collisionMoveFactor = 0.05f;
	private float moveLimit = 10f;
	
	private void Start(){
		Debug.Log(ToString() + "  START");
		NotificationCenter.DefaultCenter.PostNotification(this, "OnToolMoving", iTween.Hash("tool", dummyBomb));
		
		ToolStatus ts = ToolStatus.GetToolStatus(dummyBomb.toolname);
		toolButton = ToolPanel.Instance.GetToolButton(ts);
		toolInfo = toolButton.toolInfo;
		groundY = GameManager.Instance.groundY;

		
		// The observer is added before the first Update so an explosion during the drag is seen.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
		
		Update();
	}
	
	private void OnBombExplode(NotificationCenter.Notification n){
		// Only an explosion of this state's own bomb hides the trash can; other bombs and missing
		// data are ignored.
		Bomb bomb = n.data["bomb"] as Bomb;
		if(bomb != null){
			if(dummyBomb != null){
				if(bomb == dummyBomb	){
					ToolPanel.Instance.trashCan.SetActive(false);
				}
			}
		}
	}
	
	
	
	
	public void UpdateForce(){	
		Vector3 mousePos = new Vector3();
		gameManager.GetTouchPosition(ref mousePos);
		float limit = groundY + 3.5f;
		mousePos.y += yAdd;
		if(Input.GetMouseButton(0))
		{			
			if(mousePos.y < limit){
				mousePos.y = limit;
			}
			dummyBomb.transform.position = mousePos;
			CheckToolPanel();
		}
		else
		{
			// OnToolMoved is posted before any deselect, so listeners receive the tool while it is
			// still at the drop point.
			NotificationCenter.DefaultCenter.PostNotification(this, "OnToolMoved", iTween.Hash("tool", dummyBomb));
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
