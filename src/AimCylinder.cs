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
	/// The cylinder is 2 units long at scale 1. A node within 1.5 of the end, other than the start
	/// node, is the target; it is valid unless a stick already joins it to the start node.
	/// </summary>
	public void Set (Vector2 from, Vector2 to, float z, Node fromNode) {
		Vector2 d = to - from;
		transform.position = new Vector3((from.x + to.x) / 2f, (from.y + to.y) / 2f, z);
		transform.rotation = Quaternion.FromToRotation(Vector3.up, d);
		Vector3 s = transform.localScale;
		s.y = d.magnitude / 2f;
		transform.localScale = s;
		targetPosition.position = new Vector3(to.x, to.y, z);
		
		targetNode = null;
		foreach(Node n in FindObjectsOfType(typeof(Node))) {
			if(n != fromNode && Vector2.Distance(n.transform.position, to) < 1.5f) {
				targetNode = n;
				break;
			}
		}
		validTarget = targetNode != null;
		if(validTarget) {
			foreach(Stick st in fromNode.connectedSticks) {
				if(st.node1 == targetNode || st.node2 == targetNode) validTarget = false;
			}
		}
	}
}
