using UnityEngine;

/// <summary>
/// Editor state for walls. In Build mode a wall block is drawn on the grid from the point pressed
/// to the pointer; on release it is added through a CmdAddWall kept for undo, or dropped when it
/// has no length.
/// </summary>
public class StateBuildWall : StateBase {
	
	public WallMode wallMode;
	public GameManagerGrid manager;
	public GameObject wallPrefab;
	WallBlock block;
	Vector3 from;
	
	/// <summary>
	/// The state is made in the frame of the press, so the start point is taken here.
	/// </summary>
	void Awake () {
		SnapToGrid(GetMousePoint(Input.mousePosition), ref from);
	}
	
	void Update () {
		if(wallMode == WallMode.Build) {
			if(block == null) {
				GameObject go = Instantiate(wallPrefab) as GameObject;
				go.SetActive(true);
				block = go.GetComponent<WallBlock>();
			}
			Vector3 to = Vector3.zero;
			SnapToGrid(manager.GetMousePoint(Input.mousePosition), ref to);
			block.Set(from, to);
		}
		if(Input.GetMouseButton(0)) return;
		
		if(block != null) {
			if(block.fromPos == block.toPos) {
				Destroy(block.gameObject);
			}
			else {
				manager.StoreCommand(new CmdAddWall(manager, block));
			}
		}
		EndState();
	}
}
