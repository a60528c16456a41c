using UnityEngine;

/// <summary>
/// A cannon in the level: its tool, its type as the level file names it, and its bullets left.
/// </summary>
public class Cannon : MonoBehaviour {
	
	public ToolName toolname;
	public string CannonType = "NORMAL";
	public int availBullets;
}
