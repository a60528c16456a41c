/*
 * Completes the achievement when a notification arrives for a timed task that still has enough
 * time left.
 */
using UnityEngine;

public class AchievementSpeedyGonzales : AchievementBase
{
	public float timeLeftFactor;
	
	private void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
	}
	
	private void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		if(n.data != null && n.data.Contains("task"))
		{
			TaskBase task = n.data["task"] as TaskBase;
			if(task != null && task.timeLimit > 0)
			{
				float timeLeft = task.GetTimeLeft();
				bool isComplete = false;
				// A positive timeLeftFactor is a fixed threshold in GetTimeLeft's units. Zero
				// falls back to half the limit, so a limit of 60 needs at least 30 left.
				if(timeLeftFactor > 0 && timeLeft >= timeLeftFactor)
				{
					isComplete = true;
				}
				else if(timeLeftFactor == 0 && timeLeft >= task.timeLimit/2f) // default
				{
					isComplete = true;
				}
				
				if(isComplete)
					Complete();
			}
		}
	}
	
	private void Update()
	{
	}
}
