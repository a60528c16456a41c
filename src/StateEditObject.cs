using UnityEngine;

/// <summary>
/// Editor state for a picked stick, node or wall block. While the press lasts a node or a wall
/// block is dragged along the grid; after it the object stays selected until Delete or a press
/// elsewhere.
/// </summary>
public class StateEditObject : StateBase {
	
	public GameManagerGrid manager;
	public GameObject target;
	Vector3 grabPoint;
	
	public void Initialize (GameManagerGrid manager, GameObject obj) {
		this.manager = manager;
		this.target = obj;
		SnapToGrid(manager.GetMousePoint(Input.mousePosition), ref grabPoint);
	}
	
	/// <summary>
	/// Deletes the object through the command that fits it, kept for undo: a node goes with its
	/// sticks, a stick takes along an end node left with no sticks.
	/// </summary>
	public void Delete () {
		Cmd cmd;
		if(target.GetComponent<Stick>() != null) {
			cmd = new CmdDeleteStick(manager, target.GetComponent<Stick>(), "Delete Stick");
		}
		else if(target.GetComponent<Node>() != null) {
			cmd = new CmdDeleteNode(manager, target.GetComponent<Node>(), "Delete Node");
		}
		else {
			cmd = new CmdDeleteLevelObject(manager, target, "Delete Wall");
		}
		cmd.Execute();
		manager.StoreCommand(cmd);
		EndState();
	}
	
	/// <summary>
	/// Lays a stick between its two nodes again, as CmdConnectNodes places it.
	/// </summary>
	void Fit (Stick s) {
		Vector2 a = s.node1.pos, b = s.node2.pos;
		s.transform.position = (a + b) / 2f;
		s.transform.localScale = new Vector3(1, Vector2.Distance(a, b) / 6.0f, 1);
		s.transform.localEulerAngles = new Vector3(0, 0, 90 + Mathf.Atan2(b.y - a.y, b.x - a.x) * Mathf.Rad2Deg);
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0) && !manager.UICheck()) {
			EndState();
			return;
		}
		if(!Input.GetMouseButton(0)) return;
		
		Vector3 p = Vector3.zero;
		SnapToGrid(manager.GetMousePoint(Input.mousePosition), ref p);
		Vector3 d = p - grabPoint;
		if(d == Vector3.zero) return;
		grabPoint = p;
		
		Node n = target.GetComponent<Node>();
		WallBlock wb = target.GetComponent<WallBlock>();
		if(n != null) {
			n.transform.position += d;
			foreach(Stick s in n.connectedSticks) Fit(s);
		}
		if(wb != null) {
			wb.Set(wb.fromPos + d, wb.toPos + d);
		}
	}
}
