/*
 * Buffers cannon shots and bomb plants that match the configured tool. The buffer is flushed into
 * the achievement's progress when a task fails or its completion changes.
 */
using UnityEngine;

public class AchievementToolCount : AchievementBase
{
	public ToolName tool;
	public int bufferedCount;
	
	private void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonShot");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombPlanted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
	}
	
	public void ApplyIncrement()
	{
		if(bufferedCount > 0)
		{
			IncremenetAchievement(bufferedCount);
			bufferedCount = 0;
		}
	}
	
	public void OnTaskFailed(NotificationCenter.Notification n)
	{
		ApplyIncrement();
	}
	
	public void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		ApplyIncrement();
	}
	
	private void OnCannonShot(NotificationCenter.Notification n)
	{
		// Matches by enum name prefix, so any ToolName whose name starts with "canno" counts.
		if(tool.ToString().ToLower().StartsWith("canno")) // its a cannon of some sort
		{
			bufferedCount++;
		}
	}
	
	private void OnBombPlanted(NotificationCenter.Notification n)
	{
		// Relies on enum order: every ToolName declared up to RemoteCutterTnt counts as a bomb
		// tool.
		if( tool <= ToolName.RemoteCutterTnt )
		{
			bufferedCount++;
		}
	}
	
	private void Update()
	{
	}
}
