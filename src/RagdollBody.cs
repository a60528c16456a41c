using UnityEngine;

/// <summary>
/// A body part of a ragdoll: the doll it belongs to and the point a blast throws it toward.
/// </summary>
public class RagdollBody : MonoBehaviour {
	
	public Ragdoll mainDoll;
	public Transform target;
}
