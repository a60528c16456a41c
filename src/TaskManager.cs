/*
 * Gathers the scene's TaskBase components into an ordered list and records each task as completed
 * or failed when task notifications arrive. Once completed plus failed tasks reach the task count,
 * it opens the level-completed dialog, and only once per Initialize. Initialize creates the three
 * lists, so it must run before the other methods; setting updateTasks makes Update run it on the
 * next frame. SetTasks marks saved task codes as completed before starting the task panel, and
 * WriteXml writes each task inside a tasks element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.Linq;

public class TaskManager : MonoBehaviour {

	public List<TaskBase> tasks;

	public List<TaskBase> completedTasks;

	public List <TaskBase> failedTasks;

	public int activeTask;
	public bool updateTasks = false;

	/// <summary>
	/// Set by Initialize from the TaskDemolPercent tasks found. When several qualify, the last one
	/// found wins, and a task can be picked even if an orderNumber of -1 leaves it out of tasks.
	/// </summary>
	TaskBase demolTask;
	TaskBase toolTask;

	public bool levelCompleted = false;

	/// <summary>
	/// Matches codes case-insensitively and skips completed tasks, so two saved entries with one
	/// code resolve to two different tasks that share that code.
	/// </summary>
	public TaskBase GetTaskByCode(string codeString)
	{
		foreach(TaskBase task in tasks)
		{
			if(task.CodeString.ToUpper() == codeString.ToUpper() && !completedTasks.Contains(task))
			{
				return task;
			}
		}//foreach
		return null;
	}
	
	/// <summary>
	/// Adds every tool a task needs that is not already in the caller's list to that list, and
	/// returns the same list.
	/// </summary>
	public List<ToolName> CheckTaskTools(List<ToolName> gameTools)
	{
		
		foreach(TaskBase task in tasks)
		{
			if(task.toolcount > 0 && task.toolname != ToolName.None && !gameTools.Contains(task.toolname))
				gameTools.Add(task.toolname);
		}
		
		return gameTools;
	}
	
	public void WriteXml(XmlWriter w)
	{
		Debug.Log("Kirjotetaan " + tasks.Count + " taskia");
		w.WriteStartElement("tasks");
		foreach(TaskBase t in tasks)
		{
			t.WriteXml(w);
		}
		w.WriteEndElement();
	}

	public IEnumerator SetTasks(PlayInfoStored ps)
	{
		// In sandbox levels no saved completions are restored. Otherwise each code found is marked
		// fully complete and pre-completed, and one frame passes before the panel initializes.
		if (GameManager.Instance.IsSandboxLevel() == false)
		{
			foreach(string s in ps.completedTasks)
			{
				TaskBase t = GetTaskByCode(s);
				Debug.Log("TaskCode " + s);
				if(t != null)
				{
					Debug.Log("TaskCode " + s + " TaskBase = " + t);
					t.completion = 1.0f;
					t.isPreCompleted = true;
					CompleteTask(t);
				}
			}
			yield return null;
		}
		
		
		yield return StartCoroutine( TaskPanel.Instance.Initialize() );
	}
	
	public void SetActiveTask()
	{
		foreach(TaskBase t in tasks)
		{
			t.isActive = false;
		}

		activeTask = -1;
		for(int i = 0; i < tasks.Count; i++)
		{
			Debug.Log("SetActiveTask task: " + tasks[i].CodeString + " completetion " + tasks[i].completion);
			tasks[i].isActive = true;
			activeTask = i;
		}

		if( activeTask == -1 && tasks.Count > 0 && tasks[0] != null)
		{
			tasks[0].isActive = true;

			activeTask = 0;
		}
	}

	public void SetActiveTaskFromButton(int taskIndex)
	{
	
	}
	
	public TaskBase GetActiveTask()
	{
		TaskBase activeTask = null;
		if(tasks != null)
		{
			for(int i = 0; i < tasks.Count; i++)
			{
				if(tasks[i].isActive)
				{
					activeTask = tasks[i];
				}
			}
		}
		
		return activeTask;
	}

	/// <summary>
	/// A task counts as last when it is neither completed nor failed and at least two tasks are
	/// finished; with 2 completed and 0 failed, every open task qualifies.
	/// </summary>
	public bool IsLastTask(TaskBase task)
	{
		bool isCompleted = completedTasks.Contains(task);
		bool isFailed = failedTasks.Contains(task);
		if(CompletedTasksCount() + failedTasks.Count  >= 2 && !isCompleted && !isFailed)
		{
			return true;
		}		
		return false;
	}
	
	public TaskBase GetLastActiveTask()
	{

		foreach(TaskBase task in tasks)
		{
			if(IsLastTask(task))
			{
				return task;
			}
		}

		return null;
	}

	public TaskBase GetDemolitionTask()
	{
		return demolTask;
	}

	public TaskBase GetTutorialTask(int level)
	{
		if(tasks == null || tasks.Count == 0 || tasks[0] == null) return null;

		TaskBase mainTask = tasks[0];

		if(level == 3)
			mainTask = tasks[1];
		
		return mainTask;
	}
		
	public void Initialize()
	{
		if(tasks == null)
		{
			tasks = new List<TaskBase>();
		}
		else
		{
			tasks.Clear();
		}

		demolTask = null;
		toolTask = null;
		
		UnityEngine.Object[] ts = FindSceneObjectsOfType(typeof(TaskBase));
		for(int i = 0; i < ts.Length; i++)
		{
			TaskBase t = ts[i] as TaskBase;

			if(t is TaskDemolPercent)
			{

				if( t.timeLimit == 0 && t.toolname == ToolName.None) 
				{
					demolTask = t;
				}
				else if( t.toolname != ToolName.None)
				{
					toolTask = t; 
				}
				t.gameObject.name =  "0" + t.orderNumber + t.CodeString +t.toolcount;
			}

			if(t.orderNumber > -1)
				tasks.Add(t);
		}

		// Tasks whose orderNumber is 0 take their 1-based position in this name order, and every
		// name gets that position prefixed; for three tasks where the second has orderNumber 0,
		// that task gets orderNumber 2.
		tasks.Sort((i1, i2) => i1.gameObject.name.CompareTo(i2.gameObject.name));
		int to = 1;
		foreach(TaskBase tb in tasks)
		{
			if(tb.orderNumber == 0) tb.orderNumber = to;

			tb.gameObject.name = to + tb.gameObject.name;
			to++;
		}
		

		tasks.Sort((i1, i2) => i1.orderNumber.CompareTo(i2.orderNumber));


		if(failedTasks == null)
		{
			failedTasks = new List<TaskBase>();
		}
		else
		{
			failedTasks.Clear();
		}



		if(completedTasks == null)
		{
			completedTasks = new List<TaskBase>();
		}
		else
		{
			completedTasks.Clear();
		}
	
		levelCompleted = false;
	}
	
	void Start () {
		
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
	}
	
	/// <summary>
	/// Only empties the lists; tasks stays empty until Initialize runs again.
	/// </summary>
	void OnResetLevel()
	{
		tasks.Clear();
		completedTasks.Clear();
		failedTasks.Clear();
		 
	}

	public TaskBase GetToolTask()
	{
		return toolTask;
	}

	void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		TaskBase completedTask = n.sender as TaskBase;
		CompleteTask(completedTask);
		// isActive is cleared before counting because CompletedTasksCount ignores active tasks.
		// With 3 tasks and 1 failed, this second completion brings the sum to 3 and the level
		// ends.
		completedTask.isActive = false;
		Debug.Log("TaskManager OnTaskCompletionChange " + completedTask + " completedTasks.Count: " + CompletedTasksCount() + " failedTasks.Count: " + failedTasks.Count + "  " + completedTasks.Count);

		// This local decides only this call. The field of the same name is set in
		// ShowLevelCompleted and keeps the dialog from opening twice.
		bool levelCompleted = (CompletedTasksCount() + failedTasks.Count) >= tasks.Count;
		TaskPanel.Instance.CompleteTask(completedTask, levelCompleted);
		if(levelCompleted) StartCoroutine(ShowLevelCompleted(true, completedTask));
	}

	private int CompletedTasksCount()
	{
		int completedCount = 0;
		foreach(TaskBase item in completedTasks)
		{
			if(!item.isActive && !item.failed)
			{
				completedCount++;
			}
		}
		return completedCount;
	}

	void OnTaskFailed(NotificationCenter.Notification n)
	{
		TaskBase failedTask = n.sender as TaskBase;
		FailTask(failedTask);
		failedTask.isActive = false;

		Debug.Log("TaskManager OnTaskFailed for " + failedTask + " completedTasks.Count: " + CompletedTasksCount() + " failedTasks.Count: " + failedTasks.Count);
		bool levelCompleted = (CompletedTasksCount() + failedTasks.Count) >= tasks.Count;

		TaskPanel.Instance.FailTask(failedTask, levelCompleted);
		if(levelCompleted) StartCoroutine(ShowLevelCompleted(false, failedTask));
	}

	void FailTask(TaskBase task)
	{
		if(!failedTasks.Contains(task))
		{
			failedTasks.Add(task);
		}
	}

	/// <summary>
	/// Returns true only for a task not seen before. In that case it plays the completion sound if
	/// the sound is not already playing and the game view is active.
	/// </summary>
	bool CompleteTask(TaskBase task)
	{
		if(!completedTasks.Contains(task))
		{
			if(!AudioController.IsPlaying("levelCompleted") && GameStateHelper.State == GameStateHelper.GameViewActive)
				AudioController.Play("levelCompleted");
			completedTasks.Add(task);

			return true;
		}

		return false;
	}

	IEnumerator WriteData()
	{
		base.StopAllCoroutines();
		yield return new WaitForSeconds(2f);
		PlayInfos.Instance.WritePlayinfos();
	}
	
	
	/// <summary>
	/// Does nothing if the dialog is already open or the level was already finished. Otherwise it
	/// records the final task in the matching list, waits 1.4 seconds and opens the dialog for a
	/// completed or failed level.
	/// </summary>
	IEnumerator ShowLevelCompleted(bool completion, TaskBase task)
	{
		if(GameManager.Instance.levelCompletedDialog.gameObject.activeSelf || levelCompleted)
		{
			yield return null;
		}
		else
		{
			levelCompleted = true;
				
			string levelName = "unknown";
			if(GameManager.Instance != null)
			{
				levelName = GameManager.Instance.levelName;
			}
			
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("task", task.CodeString);
			dict.Add("levelName", levelName);
			
			string eventName = "taskFailed";
			if(completion)
			{
				eventName = "taskCompleted";

				if(!completedTasks.Contains(task))
				{
					completedTasks.Add(task);
				}
			}
			else
			{
				if(!failedTasks.Contains(task))
				{
					failedTasks.Add(task);
				}
			}

			yield return new WaitForSeconds(1.4f);
		
			GameManager.Instance.levelCompletedDialog.gameObject.SetActive(true);
			StartCoroutine(GameManager.Instance.levelCompletedDialog.AnimateIn(GameManager.Instance.levelName, completion));
		}
	}
	
	/// <summary>
	/// The flag defers reinitializing to the next frame and is reset first, so Initialize runs once
	/// per request.
	/// </summary>
	void Update()
	{
		if(updateTasks)
		{
			updateTasks = false;
			Initialize();
		}
	}
}    
