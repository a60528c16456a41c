using UnityEngine;

/// <summary>
/// The basketball goal object: the ball and the goal that waits for it.
/// </summary>
public class Basketball : MonoBehaviour {
	
	public GameObject ball;
	public TaskObjectGoal taskObjectGoal;
}
