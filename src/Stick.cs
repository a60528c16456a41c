using UnityEngine;

/// <summary>
/// A beam between two nodes. Its hinge joints hold it to node1 and node2; a stick whose hinges
/// were taken off by a blast or a broken node is marked invalid and no longer counts as standing.
/// </summary>
public class Stick : MonoBehaviour {
	public Node node1;
	public Node node2;
	public string _ID;
	public StickMaterial stickMaterial;
	public bool isInvalid;
	/// <summary>
	/// Set while a tool aims at the stick, cleared when the tool is deselected.
	/// </summary>
	public bool highlight;
	/// <summary>
	/// The stick's drawn part.
	/// </summary>
	public GameObject sprite;
	
	/// <summary>
	/// Every hit is reported; EffectManager decides by its force what it shows and plays.
	/// </summary>
	void OnCollisionEnter(Collision c) {
		NotificationCenter.DefaultCenter.PostNotification(this, "OnStickCollision", iTween.Hash("stick", this, "collision", c));
	}
	
	void OnJointBreak(float breakForce) {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnStickJointBreak, iTween.Hash("stick", this));
	}
}
