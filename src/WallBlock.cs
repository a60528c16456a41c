using UnityEngine;

/// <summary>
/// One straight piece of wall from fromPos to toPos. GroupWalls chains the blocks that meet end to
/// end into one wall.
/// </summary>
public class WallBlock : MonoBehaviour {
	public Vector3 fromPos;
	public Vector3 toPos;
	public GameObject wallSprite;
	
	/// <summary>
	/// Puts the block between the two points: centred on them, turned along the line, its collider
	/// and sprite as long as the line. For example (0,0) to (4,0) gives a block at (2,0) 4 long.
	/// </summary>
	public void Set(Vector3 from, Vector3 to) {
		fromPos = from;
		toPos = to;
		Vector3 d = to - from;
		transform.position = from + d / 2f;
		transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
		BoxCollider bc = GetComponent<BoxCollider>();
		if(bc != null) {
			bc.size = new Vector3(d.magnitude, bc.size.y, bc.size.z);
		}
		if(wallSprite != null) {
			Vector3 s = wallSprite.transform.localScale;
			wallSprite.transform.localScale = new Vector3(d.magnitude, s.y, s.z);
		}
	}
}
