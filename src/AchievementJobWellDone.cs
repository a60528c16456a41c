/*
 * On each task notification, scans every task icon in the game manager's task pipe and completes
 * the achievement only when all their tasks report completion of exactly 1.
 */
using UnityEngine;

public class AchievementJobWellDone : AchievementBase
{
	private void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
	}
	
	private void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		if(n.data != null && n.data.Contains("task"))
		{
			TaskBase task = n.data["task"] as TaskBase;
			if(task != null && GameManager.Instance != null)
			{
				bool allTasksComplete = true;
				foreach(GameObject go in GameManager.Instance.taskPipe.generatedIcons)
				{
					TaskButton taskButton = go.GetComponent<TaskButton>();
					// Any value other than 1 ends the scan early, and an empty icon list counts as
					// all complete.
					if(taskButton.task.completion != 1)
					{
						allTasksComplete = false;
						break;
					}
				}
				
				if(allTasksComplete)
					Complete();
			}
		}
	}
	
	private void Update()
	{
	}
}
