using UnityEngine;

/// <summary>
/// One achievement: its texts and icon, and its progress in steps. Progress is kept in
/// PreviewLabs.PlayerPrefs under the object's name, read back in Awake and written (and flushed)
/// on every change. Completing posts OnAchievementCompleted once.
/// </summary>
public class AchievementBase : MonoBehaviour
{
	public string achname = string.Empty;
	public string description = string.Empty;
	public string iconName = string.Empty;
	public int steps;
	public int currentStep;
	public bool completed;
	
	private void Awake()
	{
		currentStep = PreviewLabs.PlayerPrefs.GetInt("achievement_" + name + "_step", 0);
		completed = PreviewLabs.PlayerPrefs.GetInt("achievement_" + name + "_completed", 0) == 1;
	}
	
	private void Save()
	{
		PreviewLabs.PlayerPrefs.SetInt("achievement_" + name + "_step", currentStep);
		PreviewLabs.PlayerPrefs.SetInt("achievement_" + name + "_completed", completed ? 1 : 0);
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	public void Complete()
	{
		if(completed)
			return;
		
		completed = true;
		Save();
		Debug.Log("Achievement completed: " + achname);
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnAchievementCompleted, iTween.Hash("achievement", this));
	}
	
	/// <summary>
	/// Adds n steps; reaching steps completes it. A completed achievement takes no more steps.
	/// </summary>
	public void IncremenetAchievement(int n)
	{
		if(completed)
			return;
		
		currentStep += n;
		Save();
		if(currentStep >= steps)
			Complete();
	}
}
