/*
 * Completes when the game's score reaches percentLimit, with an optional required tool and time
 * limit. Start subscribes to several tool-usage notifications. Each handler reduces its
 * notification to a ToolName and passes it to OnToolTaskCheck, which can fail the task or post
 * OnToolTaskLocked. Update checks the time limit and the score on every frame until a notify
 * method disables the component.
 */
using UnityEngine;

// A task for destroying a certain percentage of the house.
public class TaskDemolPercent : TaskBase {
	public UILabel percentLabel;
	public UISprite iconSprite;
	private bool completed = false;
	// Use this for initialization
	void Start () {
		if(percentLabel != null) percentLabel.text = percentLimit + "%";
		if(rewardLabel != null ) rewardLabel.text = "$" +reward;
		
		SlideToPosition();
		SetCompleted(false);
		
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolCountChanged"); // for example demolition mallet 

		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode"); // for explosives
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBallBreakerUsed"); // for ballBreaker
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonShot");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolsUsed");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnAnvilDropped");
	}

	private void OnAnvilDropped(NotificationCenter.Notification n) {
		Anvil anvil = n.data["anvil"] as Anvil;
		if(anvil != null) {
			OnToolTaskCheck(anvil.toolname);
		}
	}

	private void OnToolsUsed(NotificationCenter.Notification n){
			ToolInfo p = n.data["ToolInfo"] as ToolInfo;
			OnToolTaskCheck(p.toolname);
	}


	
	private void OnCannonShot(NotificationCenter.Notification n) {
		Cannon m = n.data["cannon"] as Cannon;
		if(m != null) {
			OnToolTaskCheck (m.toolname);
		}
		
	}
	
	private void OnBallBreakerUsed() {
		OnToolTaskCheck(ToolName.Ballbreaker);
	}
	
	/// <summary>
	/// A bomb is looked up first, then a cannon in the same data; if neither is found, the check
	/// runs with ToolName.None.
	/// </summary>
	private void OnBombExplode(NotificationCenter.Notification n) {
		Bomb b = n.data["bomb"] as Bomb;
		ToolName t = ToolName.None;
		if(b != null) {
			t = b.toolname;
		} else {
			Cannon c = n.data["cannon"] as Cannon;
			if(c != null) {
				t = c.toolname;
			}
		}
		OnToolTaskCheck(t);
		// check for tool usability
	}
	
	/// <summary>
	/// The matching tool only matters when no uses and no time are left. On the last task it posts
	/// OnToolTaskLocked; otherwise it fails only when the count has gone below zero.
	/// </summary>
	private void OnToolTaskCheck(ToolName t) {
		Debug.Log("OnToolTaskCheck t: " + t + " toolname: " + toolname);
		if(t == toolname) { 
			if(toolcount <= 0 && timeLimit == 0) {
				
				if(GameManager.Instance.GetTaskManager().IsLastTask(this)) {
					NotificationCenter.DefaultCenter.PostNotification(this, "OnToolTaskLocked", iTween.Hash("toolname", toolname));
				} else {
					if(toolcount < 0) {
						NotifyTaskFailed(null);
					}
				}
				
			}
		} else {
			// Using another tool fails a tool task, but only while the manager's tool task is
			// still active and this task has not already failed.
			TaskBase tb = GameManager.Instance.GetTaskManager().GetToolTask();
			if(toolname != ToolName.None && tb != null && tb.isActive&&!failed) {
				NotifyTaskFailed(null);
				failed = true;
			}
		}
	}
	
	/// <summary>
	/// change is added as given, so a negative value spends uses and a count can drop below zero.
	/// </summary>
	void OnToolCountChanged(NotificationCenter.Notification n) {
		ToolName tn = (ToolName)n.data["toolname"];
		int change = (int)n.data["change"];
		Debug.Log("Toolname used "+tn + ", tämä oottas : " + toolname + " " + change);
		if(tn == toolname) {
			
			toolcount += change;
			Debug.Log("toolcount " + toolcount);
		}
			
	}

	// Update is called once per frame
	void Update () {
		// Returns early in the "LevelCreator" scene, so that scene neither counts down nor
		// completes.
		if(!isActive || Application.loadedLevelName == "LevelCreator") return;
		if(isActive) {
			if(timeLimit > 0) {
				if(GameManager.Instance.time < timeLimit) {
					// progress is the share of time left, so a limit of 60 at time 15 gives 0.75;
					// reaching the limit fails the task once.
					progress = 1 - (GameManager.time / timeLimit);
				} else {
					progress = 0;
					if(!failed) {
						NotifyTaskFailed(null);
						failed = true;
					}
				}
			}
			
		}
		// While the cutter tool is active, completion is put off to a later frame, even after the
		// score is reached.
		if(GameManager.Instance.score >= percentLimit && !failed) {
			if(GameManager.Instance.activeTool != null && GameManager.Instance.activeTool.toolname == ToolName.CutterTool) {
				return;
			}
			this.completion = 1.0f;
			completed = true;
			this.NotifyTaskCompletionChange();
		}
		
		
	}

	public override string CodeString {
		
			get {
			string tool = string.Empty;
			if(toolname != ToolName.None) {
				tool = toolname.ToString();
			}
			string time = string.Empty;
			if(timeLimit > 0) {
				time = timeLimit.ToString();
			}
			
			// For example, toolname Ballbreaker with no time limit gives
			// "TaskDemolPercent_100_Ballbreaker_", because percentLimit always reads as 100.
			return string.Format("TaskDemolPercent_{0}_{1}_{2}", percentLimit, tool, time);
		}
	}
}
