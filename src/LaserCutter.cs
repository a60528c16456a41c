using UnityEngine;

/// <summary>
/// The laser cutter: pressed at one point and dragged to another, it cuts, when let go, every
/// stick that the line between the two crosses, then takes one use and deactivates like the
/// chainsaw. It has no blade to show.
/// </summary>
public class LaserCutter : Cutter {
	
	protected override void Update() {
		gameManager.GetTouchPosition(ref lastPos);
		transform.position = lastPos;
		if(Input.GetMouseButton(0)) {
			return;
		}
		NotificationCenter.DefaultCenter.PostNotification(this, "OnLaserCutterUsed", iTween.Hash("cutter", this));
		CutSticks(firstPos, lastPos);
		Finish();
	}
}
