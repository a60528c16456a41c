using UnityEngine;

/// <summary>
/// The ball breaker tool: a wrecking ball hung on its hinge under a helicopter. While in the air,
/// dragged as a dummy or placed, OnBallBreakerInTheAir is posted, for the helicopter's sound. A
/// placed one is pushed sideways so it swings, and each stick it hits breaks: the stick loses its
/// hinges and OnBallBreakerHitStick is posted.
/// </summary>
public class Ballbreaker : MonoBehaviour {
	
	public float groundY;
	public bool isDummy;
	public AudioObject helicopterSound;
	public float push = 10;
	
	void Start () {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnBallBreakerInTheAir, iTween.Hash("ballbreaker", this));
		if(!isDummy) {
			rigidbody.AddForce(new Vector3(push, 0, 0), ForceMode.VelocityChange);
		}
	}
	
	public void StopHelicopterSound (float fadeOut) {
		if(helicopterSound != null) {
			helicopterSound.Stop(fadeOut);
		}
	}
	
	void OnCollisionEnter (Collision c) {
		Stick stick = c.gameObject.GetComponent<Stick>();
		if(isDummy || stick == null) return;
		stick.isInvalid = true;
		foreach(HingeJoint j in stick.GetComponents<HingeJoint>()) {
			Destroy(j);
		}
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnBallBreakerHitStick, iTween.Hash("ballbreaker", this, "stick", stick));
	}
}
