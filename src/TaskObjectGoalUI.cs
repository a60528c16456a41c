using UnityEngine;

/// <summary>
/// Goal icon that listens for completion and failure notifications.
/// </summary>
public class TaskObjectGoalUI : TaskButton {
	
	public UISprite iconComplSprite; // progressCircle

	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
