using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goals panel: a TaskPanelTask row per goal under root, from the top down. It reports each
/// goal as it completes or fails, and ends the level with the last one.
/// </summary>
public class TaskPanel : MonoBehaviour {
	
	public static TaskPanel Instance;
	public GameObject root;
	public TaskPanelTask taskTemplate;
	public float rowHeight = 60f;
	public List<TaskPanelTask> rows = new List<TaskPanelTask>();
	
	void Awake () {
		Instance = this;
	}
	
	/// <summary>
	/// Takes the task manager's goals in its order, once that has been initialized, and builds
	/// their rows anew.
	/// </summary>
	public IEnumerator Initialize () {
		List<TaskBase> tasks = GameManager.Instance.GetTaskManager().tasks;
		foreach(TaskPanelTask row in rows) {
			Destroy(row.gameObject);
		}
		rows.Clear();
		for(int i = 0; i < tasks.Count; i++) {
			TaskPanelTask row = Instantiate(taskTemplate) as TaskPanelTask;
			row.transform.parent = root.transform;
			row.transform.localPosition = new Vector3(0, -i * rowHeight, 0);
			row.gameObject.SetActive(true);
			row.Initialize(tasks[i]);
			rows.Add(row);
		}
		yield return null;
	}
	
	/// <summary>
	/// The goal's code joins the level's completed goals, so it comes back pre-completed and pays
	/// no second reward, and its icon leaves the pipe for the task bar.
	/// </summary>
	public void CompleteTask (TaskBase task, bool levelCompleted) {
		PlayInfos.Instance.GetOrCreatePlayInfo(GameManager.Instance.levelName).completedTasks.Add(task.CodeString);
		foreach(GameObject icon in GameManager.Instance.taskPipe.generatedIcons) {
			TaskButton tb = icon.GetComponent<TaskButton>();
			if(tb.task == task) {
				NotificationCenter.DefaultCenter.PostNotification(tb, GameEvents.OnTaskIconDetached);
			}
		}
		if(levelCompleted) {
			GameManager.Instance.LevelCompleted();
		}
	}
	
	public void FailTask (TaskBase task, bool levelCompleted) {
		if(levelCompleted) {
			GameManager.Instance.LevelCompleted();
		}
	}
}
