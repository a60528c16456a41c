using UnityEngine;

/// <summary>
/// The scene's tool templates: a ToolInfo per tool among its children, found by the level file's
/// tool type and feature or by tool name.
/// </summary>
public class ToolSelection : MonoBehaviour {
	
	/// <summary>
	/// Every tool's state is loaded at the start: the tool buttons and the toolbox wait for them all.
	/// </summary>
	void Start() {
		foreach(ToolInfo ti in GetComponentsInChildren<ToolInfo>(true)) {
			ToolStatus.GetToolStatus(ti.toolname);
		}
	}
	
	/// <summary>
	/// Type and feature are matched ignoring case; null when no template has them.
	/// </summary>
	public ToolInfo Get(string toolType, string feature) {
		foreach(ToolInfo ti in GetComponentsInChildren<ToolInfo>(true)) {
			if(("" + ti.tooltype).ToUpper() == toolType.ToUpper() && ("" + ti.feature).ToUpper() == feature.ToUpper()) {
				return ti;
			}
		}
		return null;
	}
	
	public ToolInfo GetToolInfo(ToolName toolname) {
		foreach(ToolInfo ti in GetComponentsInChildren<ToolInfo>(true)) {
			if(ti.toolname == toolname) {
				return ti;
			}
		}
		return null;
	}
}
