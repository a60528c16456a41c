/*
 * Completes on a perfect-score notification when the tool's remaining count is at least
 * targetAmount. It fails as soon as the count drops below that target while the task is active.
 * The tool type, feature and target form both the code and the saved data.
 */
using UnityEngine;
using System.Xml;

public class TaskToolUse : TaskBase {
	
	public ToolInfo toolInfo;

	public int totalAvailable;

	public int targetAmount = 1;
	
	void Start()
	{
		totalAvailable = toolInfo.count;
		NotificationCenter.DefaultCenter.AddObserver(this, "OnPerfectScore");
	}
	
	void OnPerfectScore(NotificationCenter.Notification n)
	{
		if(toolInfo.count >= targetAmount && isActive)
		{
			completion = 1.0f;
			NotifyTaskCompletionChange();
		}
	}
	
	public override void WriteXmlData(XmlWriter w)
	{
		w.WriteElementString("targetAmount", targetAmount.ToString());
		w.WriteElementString("toolType", toolInfo.tooltype);
		w.WriteElementString("feature", toolInfo.feature);
	}

	#region implemented abstract members of TaskBase

	public override string CodeString {
		get {
			return "TaskToolUse_" + toolInfo.tooltype + "_" + toolInfo.feature + "_" + targetAmount;
		}
	}

	#endregion
	
	void Update()
	{
		if(toolInfo.count < targetAmount && isActive && !failed)
		{
			failed = true;
			NotifyTaskFailed();
		}
	}
}
