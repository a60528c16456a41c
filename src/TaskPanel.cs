using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goals panel: lists the level's goals and reports each one as it completes or fails.
/// </summary>
public class TaskPanel : MonoBehaviour {
	
	public static TaskPanel Instance;
	public List<TaskBase> tasks = new List<TaskBase>();
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// Takes the task manager's goals in its order, once that has been initialized.
	/// </summary>
	public IEnumerator Initialize () {
		tasks = new List<TaskBase>(GameManager.Instance.GetTaskManager().tasks);
		yield return null;
	}
	
	public void CompleteTask (TaskBase task, bool levelCompleted) {
		Debug.Log("TaskPanel goal completed: " + task.CodeString + (levelCompleted ? ", level completed" : ""));
	}
	
	public void FailTask (TaskBase task, bool levelCompleted) {
		Debug.Log("TaskPanel goal failed: " + task.CodeString + (levelCompleted ? ", level completed" : ""));
	}
}
