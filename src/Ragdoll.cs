using UnityEngine;

/// <summary>
/// The ragdoll goal object: the doll, its main body, the body material and the goal that waits
/// for it.
/// </summary>
public class Ragdoll : MonoBehaviour {
	
	public GameObject doll;
	public Rigidbody mainBody;
	public Material bodyMaterial;
	public TaskObjectGoal taskObjectGoal;
	/// <summary>
	/// Set once a blast has thrown the doll.
	/// </summary>
	public bool flying;
	
	/// <summary>
	/// Holds the doll where it is: every body in it stops and turns kinematic.
	/// </summary>
	public void FreezeBody () {
		foreach(Rigidbody r in doll.GetComponentsInChildren<Rigidbody>()) {
			r.velocity = Vector3.zero;
			r.angularVelocity = Vector3.zero;
			r.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Gives every body in the doll this drag and mass.
	/// </summary>
	public void SetDragAndMass (float drag, float mass) {
		foreach(Rigidbody r in doll.GetComponentsInChildren<Rigidbody>()) {
			r.drag = drag;
			r.mass = mass;
		}
	}
}
