using UnityEngine;

/// <summary>
/// The editor's aiming cylinder, stretched from the selected node to the pointer: targetPosition
/// marks the end, targetNode is a node there, and validTarget says a stick may join the two.
/// </summary>
public class AimCylinder : MonoBehaviour {
	
	public Transform targetPosition;
	public Node targetNode;
	public bool validTarget;
	
	/// <summary>
	/// The cylinder is 2 units long at scale 1. The nearest node within 1.5 of the end is the
	/// target and the end snaps onto it. It is valid unless it is the start node itself or a stick
	/// already joins it to the start node.
	/// </summary>
	public void Set (Vector2 from, Vector2 to, float z, Node fromNode) {
		targetNode = null;
		float nearest = 1.5f;
		foreach(Node n in FindObjectsOfType(typeof(Node))) {
			float d = Vector2.Distance(n.transform.position, to);
			if(d < nearest) {
				nearest = d;
				targetNode = n;
			}
		}
		validTarget = targetNode != null && targetNode != fromNode;
		if(targetNode != null) {
			to = targetNode.pos;
			foreach(Stick st in fromNode.connectedSticks) {
				if(st.node1 == targetNode || st.node2 == targetNode) validTarget = false;
			}
		}
		
		Vector2 v = to - from;
		transform.position = new Vector3((from.x + to.x) / 2f, (from.y + to.y) / 2f, z);
		transform.rotation = Quaternion.FromToRotation(Vector3.up, v);
		Vector3 s = transform.localScale;
		s.y = v.magnitude / 2f;
		transform.localScale = s;
		targetPosition.position = new Vector3(to.x, to.y, z);
	}
}
