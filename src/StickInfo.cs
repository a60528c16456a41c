using UnityEngine;

/// <summary>
/// A stick as the level file gives it: the ids of the nodes at its two ends and its material.
/// </summary>
public class StickInfo {
	public int fromId;
	public int toId;
	public StickMaterial stickMaterial = StickMaterial.Wood;
}
