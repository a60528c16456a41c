using UnityEngine;

/// <summary>
/// The cutter tool. Its segment tests are shared with the cutter bombs.
/// </summary>
public class Cutter : MonoBehaviour {
	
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
