using UnityEngine;

/// <summary>
/// A node as the level file gives it: id, type ("normal", "static", "strong", "weak" or "fire"),
/// position and material. nodeObj is the node built from it.
/// </summary>
public class NodeInfo {
	public int id;
	public string type = "normal";
	public Vector2 pos;
	public StickMaterial stickMaterial = StickMaterial.Wood;
	public GameObject nodeObj;
}
