using UnityEngine;

/// <summary>
/// The ball of a basketball goal: the goal object it belongs to and the point a blast throws it
/// toward.
/// </summary>
public class BasketballBall : MonoBehaviour {
	
	public Basketball basketballParent;
	public Transform target;
}
