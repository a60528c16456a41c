/*
 * Builds and animates the blueprint view's list of task buttons for a level. InitTasks is a
 * coroutine: it destroys the previous buttons and has the TaskManager load tasks from the level's
 * stored play info. It then makes one TaskButton per task, orders the buttons by name and scales
 * them in one after another. Finally it pulses the active button and reports it back to the
 * TaskManager. SetActiveTask moves the pulse to another button, and ClearTasks only destroys the
 * buttons. The private active index points into the sorted taskButtons list and is shared by these
 * methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlueprintTasks : MonoBehaviour {
	public BlueprintTask 		taskIcon;		// Used to generate the list
	public TaskButton			taskButton;		// Used to generate the list based on tasks
	
	public List<TaskButton>		taskButtons = new List<TaskButton>();
	
	public bool					anim = false;
	
	/// <summary>
	/// Index into the sorted taskButtons list. It is -1 until InitTasks picks one, and
	/// SetActiveTask and AnimateActive need it valid.
	/// </summary>
	private int active = -1;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
	
	public IEnumerator InitTasks(string levelName) {
		taskIcon.gameObject.SetActive(false);
		if (taskButtons.Count > 0) {
			for (int j = 0; j < taskButtons.Count; j++ ) {
				if (taskButtons[j] != null)
					Destroy(taskButtons[j].gameObject);
			}
			taskButtons.Clear();
		}
		PlayInfoStored ps 			= PlayInfos.Instance.GetOrCreatePlayInfo(levelName);
		TaskManager taskManager 	= GameManager.Instance.GetTaskManager();
		
		// Tasks must be loaded before SetActiveTask runs and before taskManager.tasks is read
		// below.
		yield return StartCoroutine( taskManager.SetTasks(ps));

		taskManager.SetActiveTask();

		Debug.Log ("Blueprint tasks for level: " + levelName + " taskCount " + taskManager.tasks.Count);
		
		int index = 0;
		foreach(TaskBase ts in taskManager.tasks) {
			TaskButton t	= Instantiate(taskButton, Vector3.zero, Quaternion.identity ) as TaskButton;
			t.gameObject.name = "0" + index + "_TaskButton";
			t.dontDestroy = t.blueprint = true;
			t.taskIndex = index;
			t.transform.parent = transform;
			t.transform.localPosition = Vector3.zero;
			// Buttons start at zero scale so the staggered tween below grows them into view.
			t.transform.localScale	  = Vector3.zero;
			t.task			= ts;
			
			ts.BuildTaskButton(t);
			
			if (ts.completion == 1.0f) {
				t.gameObject.name = "00" + index + "_TaskButton";
			}
			taskButtons.Add(t);
			t.GetComponent<TaskButton>().enabled = false;
			index++;
			Debug.Log("Task: " + ts + " completion " + ts.completion);
		}
		
		taskIcon.gameObject.SetActive(false);
		UIGrid grid 			= gameObject.GetComponent<UIGrid>();
		grid.repositionNow = true;
		// Completed tasks are renamed "00"+index, which sorts ahead of every incomplete "0"+index
		// name. For example, "002_TaskButton" comes before "00_TaskButton" because '2' is less
		// than '_', and before "01_TaskButton" because '0' is less than '1'.
		taskButtons.Sort(delegate(TaskButton i1, TaskButton i2) { 
			return string.CompareOrdinal(i1.gameObject.name, i2.gameObject.name); 
		} );
		
		// If several tasks are active, the last active button in sorted order wins.
		active = -1;
		int i = 0;
		float tweenTime = 0.2f;
		foreach( TaskButton tb in taskButtons) {
			if (tb.task.isActive) {
				active = i;
			}
			tb.gameObject.SetActive(true);
			// Each button starts after i*0.2s, so the third button begins at 0.4s.
			iTween.ScaleTo(tb.gameObject, iTween.Hash(
							"scale", new Vector3(0.7f,0.7f,0.7f),
			                "isLocal", true,
			                  "time", tweenTime,
				             "delay", i*tweenTime,
				         "easetype", iTween.EaseType.easeOutBack ));

			i++;
		}
		// Waits until every tween has ended: with 4 buttons this is 0.2*5 = 1.0s, past the last
		// tween's end at 0.6 + 0.2s.
		yield return new WaitForSeconds(tweenTime * (taskButtons.Count+1));
		if (active == -1) {
			active = 0;
		}
		AnimateActive();
		// Reports the task's original index, not its sorted position.
		GameManager.Instance.GetTaskManager().SetActiveTaskFromButton(taskButtons[active].taskIndex);
	}
	
	public void SetActiveTask(TaskButton task) {
		// Stops the old pulse and restores that button's 0.7 scale before pulsing the new one.
		if (taskButtons.IndexOf(task) != active) {
			iTween.Stop(taskButtons[active].gameObject);
			taskButtons[active].transform.localScale = new Vector3(0.7f,0.7f,0.7f);
			active = taskButtons.IndexOf(task);
			AnimateActive();
		}
	}
	
	public IEnumerator ClearTasks() {
		if (taskButtons.Count > 0) {
			for (int i = 0; i < taskButtons.Count; i++ ) {
				if (taskButtons[i] != null)
					Destroy(taskButtons[i].gameObject);
			}
			taskButtons.Clear();
		}
		// Yields once so the method can run as a coroutine.
		yield return 1;
	}
	
	/// <summary>
	/// Resets the button to 0.7, then loops it ping-pong toward 0.9 over 0.35s until iTween.Stop is
	/// called on it.
	/// </summary>
	private void AnimateActive() {
		taskButtons[active].transform.localScale = new Vector3(0.7f,0.7f,0.7f);
		iTween.ScaleTo(taskButtons[active].gameObject, iTween.Hash(
			                 "name", "activeButton",
							 "scale", new Vector3(0.9f,0.9f,0.9f),
			                "isLocal", true,
			                  "time", 0.35f,
			              "looptype", iTween.LoopType.pingPong,
				              "easetype", iTween.EaseType.easeInOutSine ));
	}
}
