/*
 * Completes the achievement when a task notification carries a TaskObjectGoal whose prefab name
 * contains "ball" and which was finished with exactly one tool.
 */
using UnityEngine;

public class AchievementHoleInOne : AchievementBase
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
			TaskObjectGoal task = n.data["task"] as TaskObjectGoal;
			// ToLower makes the "ball" match case-insensitive.
			if(task != null && task.objectTaskPrefabName.ToLower().Contains("ball"))
			{
				if(task.toolsUsed == 1)
					Complete();
			}
		}
	}
	
	private void Update()
	{
	}
}
