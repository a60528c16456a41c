/*
 * Completes once the score reaches percentLimit while the task is active, and fails once
 * GameManager.time reaches timeLimit. Progress shows the share of time left, and timeLimit is
 * saved and read with the shared XML culture.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Xml;

public class TaskTimeLimit : TaskBase {
	
	bool completed;
	
	void Start()
	{
		SlideToPosition();
		SetCompleted(false);
	}

	public override void ReadXmlData(XElement n)
	{
		timeLimit = float.Parse(n.Element("timeLimit").Value, XmlHelpers.culture);
	}
	
	public override void WriteXmlData(XmlWriter w)
	{
		w.WriteElementString("timeLimit", timeLimit.ToString(XmlHelpers.culture));
	}
	
	public float GetTimeLeft()
	{
		// Before completion the remaining time is live: a limit of 60 at time 45 gives 15.
		// Afterwards the value stored at completion is returned.
		if(completionTime < 0)
		{
			return timeLimit - GameManager.time;
		}
		
		return completionTime;
	}
	
	void Update()
	{
		if(GameManager == null || !isActive || GameManager.Instance.HintMode) return;

		if(isActive && !failed && !completed && GameManager.score >= percentLimit)
		{
			completion = 1;
			// GetTimeLeft still returns live time here, because completionTime is only assigned
			// from its result.
			completionTime = GetTimeLeft();
			NotifyTaskCompletionChange();
		}

		if(completion < 1)
		{
			if(GameManager.time < timeLimit)
			{
				// With a limit of 60 at time 15, progress is 1 - 15/60 = 0.75.
				progress = 1 - (GameManager.time / timeLimit);
			}
			else
			{
				progress = 0;
				if(!failed)
				{
					failed = true;
				}
				NotifyTaskFailed();
			}
			
		}
		
		UpdateColor();
	}
	
	void OnLevelCompleted(NotificationCenter.Notification n)
	{
		if(GameManager.time < timeLimit)
		{
			completion = 1;
			NotifyTaskCompletionChange();
		}
		completed = true;
	}

	#region implemented abstract members of TaskBase

	public override string CodeString {
		get {
			return "TaskTimeLimit_" + timeLimit;
		}
	}

	#endregion
}
