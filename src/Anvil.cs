using UnityEngine;

/// <summary>
/// The anvil tool.
/// </summary>
public class Anvil : MonoBehaviour {
	
	public ToolName toolname = ToolName.Anvil;
}
