using UnityEngine;

/// <summary>
/// The chainsaw. While the button is held it follows the pointer and cuts in two each stick its
/// path crosses, until it has run maxDistance or the button is let go; then it takes one use of
/// its tool and deactivates itself, which tells its state the cut is done. Its segment tests are
/// shared with the cutter bombs.
/// </summary>
public class Cutter : MonoBehaviour {
	
	public ToolInfo cutterToolInfo;
	public GameManager gameManager;
	/// <summary>
	/// How far one cut may run, in world units.
	/// </summary>
	public float maxDistance;
	/// <summary>
	/// How far this cut has run.
	/// </summary>
	public float dist;
	/// <summary>
	/// The running sound, set by whoever starts it.
	/// </summary>
	public AudioObject chainsawLoop;
	/// <summary>
	/// Where the cut started.
	/// </summary>
	public Vector3 firstPos;
	/// <summary>
	/// The blade and its distance bar.
	/// </summary>
	public GameObject root;
	/// <summary>
	/// Where the blade was on the last frame.
	/// </summary>
	protected Vector3 lastPos;
	
	/// <summary>
	/// Readies a new cut under the pointer, with none of maxDistance used.
	/// </summary>
	public void UpdateCutter() {
		dist = 0;
		gameManager.GetTouchPosition(ref firstPos);
		lastPos = firstPos;
		transform.position = firstPos;
	}
	
	/// <summary>
	/// Cuts along the way from the last frame's point to the pointer, stopping where maxDistance
	/// runs out. A blade at (0,3) with 2 left and the pointer at (5,3) cuts to (2,3) and ends.
	/// </summary>
	protected virtual void Update() {
		Vector3 pos = Vector3.zero;
		gameManager.GetTouchPosition(ref pos);
		float left = maxDistance - dist;
		bool spent = Vector3.Distance(lastPos, pos) >= left;
		if(spent) {
			pos = Vector3.MoveTowards(lastPos, pos, left);
		}
		CutSticks(lastPos, pos);
		dist = spent ? maxDistance : dist + Vector3.Distance(lastPos, pos);
		lastPos = pos;
		transform.position = pos;
		if(spent || !Input.GetMouseButton(0)) {
			Finish();
		}
	}
	
	/// <summary>
	/// Cuts in two, where it is crossed, each standing stick that segment from-to crosses. The
	/// halves are made as the cutter bombs make theirs: one from node1 to the cut, one from the
	/// cut to node2.
	/// </summary>
	protected void CutSticks(Vector3 from, Vector3 to) {
		foreach(Stick stick in gameManager.sticks) {
			if(stick.isInvalid || stick.node1 == null || stick.node2 == null) {
				continue;
			}
			Vector3 p1 = stick.node1.transform.position;
			Vector3 p2 = stick.node2.transform.position;
			float x = 0, y = 0;
			if(!LinesIntersect(p1.x, p1.y, p2.x, p2.y, from.x, from.y, to.x, to.y, ref x, ref y)) {
				continue;
			}
			Vector3 pos = new Vector3(x, y, 0);
			GameObject s1 = BombRemote.CreateStick(stick, p1, pos);
			GameObject s2 = BombRemote.CreateStick(stick, pos, p2);
			stick.isInvalid = true;
			stick.gameObject.SetActive(false);
			NotificationCenter.DefaultCenter.PostNotification(this, "OnCutterCutStick", iTween.Hash("stick", stick, "cutter", this, "pos", pos, "s1", s1, "s2", s2));
		}
	}
	
	/// <summary>
	/// One use of the tool is taken and the cutter deactivates.
	/// </summary>
	protected void Finish() {
		cutterToolInfo.count--;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// True when segment (x1,y1)-(x2,y2) meets segment (x3,y3)-(x4,y4), ends included; the meeting
	/// point is given in ix, iy. Parallel segments never meet. (0,0)-(4,4) and (0,4)-(4,0) meet at
	/// (2,2).
	/// </summary>
	public static bool LinesIntersect(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, ref float ix, ref float iy) {
		float d = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
		if(d == 0) {
			return false;
		}
		float t = ((x3 - x1) * (y4 - y3) - (y3 - y1) * (x4 - x3)) / d;
		float u = ((x3 - x1) * (y2 - y1) - (y3 - y1) * (x2 - x1)) / d;
		if(t < 0 || t > 1 || u < 0 || u > 1) {
			return false;
		}
		ix = x1 + t * (x2 - x1);
		iy = y1 + t * (y2 - y1);
		return true;
	}
	
	/// <summary>
	/// True when any part of segment p1-p2 lies in r: an end inside it, or the segment crossing
	/// one of its four sides.
	/// </summary>
	public static bool LineIntersectsRect(Vector2 p1, Vector2 p2, Rect r) {
		if(r.Contains(p1) || r.Contains(p2)) {
			return true;
		}
		float x = 0, y = 0;
		return LinesIntersect(p1.x, p1.y, p2.x, p2.y, r.xMin, r.yMin, r.xMax, r.yMin, ref x, ref y)
			|| LinesIntersect(p1.x, p1.y, p2.x, p2.y, r.xMax, r.yMin, r.xMax, r.yMax, ref x, ref y)
			|| LinesIntersect(p1.x, p1.y, p2.x, p2.y, r.xMax, r.yMax, r.xMin, r.yMax, ref x, ref y)
			|| LinesIntersect(p1.x, p1.y, p2.x, p2.y, r.xMin, r.yMax, r.xMin, r.yMin, ref x, ref y);
	}
}
