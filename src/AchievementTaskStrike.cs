/*
 * Counts task completion notifications in a row and completes at target, and any task failure
 * resets the count to zero.
 */
using UnityEngine;

public class AchievementTaskStrike : AchievementBase
{
	public int tasksCompleted = 0;
	public int target = 2;
	
	private void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
	}
	
	private void OnTaskFailed(NotificationCenter.Notification n)
	{
		tasksCompleted = 0;
	}
	
	private void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		// Every completion notification counts, whatever task its data carries.
		tasksCompleted++;
		if(tasksCompleted >= target)
		{
			Complete();
		}
	}
	
	private void Update()
	{
	}
}
