using UnityEngine;

/// <summary>
/// Editor state for walls, building or editing as wallMode says; it ends when the press is
/// released.
/// </summary>
public class StateBuildWall : StateBase {
	
	public WallMode wallMode;
	public GameManagerGrid manager;
	
	void Update () {
		if(!Input.GetMouseButton(0)) EndState();
	}
}
