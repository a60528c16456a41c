using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A joint of the structure. The sticks that hang on it are listed here; BuildManager sets type,
/// _ID and info when it builds the node from a NodeInfo.
/// </summary>
public class Node : MonoBehaviour {
	public NodeType type;
	public StickMaterial stickMaterial;
	public string _ID;
	/// <summary>
	/// The id LevelCreator writes the node under; the sticks written after it refer to it.
	/// </summary>
	public int id;
	public NodeInfo info;
	public List<Stick> connectedSticks = new List<Stick>();
	
	/// <summary>
	/// Where the node stands, on the x/y plane.
	/// </summary>
	public Vector2 pos {
		get { return new Vector2(transform.position.x, transform.position.y); }
	}
	
	/// <summary>
	/// A stick is listed once, however often it is added.
	/// </summary>
	public void AddConnectedStick(Stick s) {
		if(!connectedSticks.Contains(s)) {
			connectedSticks.Add(s);
		}
	}
	
	public void RemoveConnectedStick(Stick s) {
		connectedSticks.Remove(s);
	}
}
