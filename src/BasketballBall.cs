using UnityEngine;

/// <summary>
/// The ball of a basketball goal: the goal object it belongs to and the point a blast throws it
/// toward. Each hit posts OnBasketballCollision with the ball and the name of what it hit (the
/// hoop's parts are named Ground, BackWall, Net and Rim).
/// </summary>
public class BasketballBall : MonoBehaviour {
	
	public Basketball basketballParent;
	public Transform target;
	
	void OnCollisionEnter (Collision c) {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnBasketballCollision, iTween.Hash("ball", this, "collision", c.gameObject.name));
	}
}
