/*
 * Fills a small blueprint icon for one task with a sprite, a short label and a completion check,
 * taken either from a live TaskBase or from that task's XML node. The TaskBase overload picks the
 * sprite and label from the tool, time limit or percent limit, and when the task is incomplete it
 * adds a "1" or "2" to the front of the object's name. The XML overload reads the same limits as
 * text. It then ticks the check when the node's code is among the level's stored completed tasks.
 */
using UnityEngine;
using System.Xml;

public class BlueprintTask : TaskBase {
	public UILabel			label;
	public UISprite			icon;
	public GameObject		check;
	public GameObject		child;
	public int				baseIndex = 0;

	// Use this for initialization
	void Start () {
		// Uses the same 0.7 resting scale that BlueprintTasks tweens its buttons to.
		transform.localScale = new Vector3(0.7f,0.7f,0.7f);
	}
	
	// Update is called once per frame
	void Update () { 
	
	
	}
	
	public void SetIcon(TaskBase task) {
		label.text = string.Empty;
		if (task.toolname == ToolName.None) {
			if (task is TaskDemolPercent) {
				// A pure percent goal shows a star with a label such as "50%". Any time limit, or
				// a zero percent limit, falls to the watch branch instead, so timeLimit 3 shows
				// "3:00".
				if (task.timeLimit == 0 && task.percentLimit > 0.0f) {
					icon.spriteName = "toolIcon_star";
					label.text = task.percentLimit + "%";
				} else {
					icon.spriteName = "toolIcon_watch";
					label.text = task.timeLimit + ":00";
				}
			} else {
				// Tool-less tasks that are not percent tasks need a TaskObjectGoal. The prefab
				// name is compared case-insensitively, and any other name leaves the sprite
				// unchanged.
				TaskObjectGoal taskObjectGoal = task.GetComponent<TaskObjectGoal>();
				if (taskObjectGoal.objectTaskPrefabName.ToLower() == "ragdoll")
					icon.spriteName = "toolIcon_ragdoll";
				else if (taskObjectGoal.objectTaskPrefabName.ToLower() == "basketball")
					icon.spriteName = "toolIcon_basketball";
			}
		} else {
			icon.spriteName = ToolStatus.GetIconName(ToolStatus.GetToolStatus(task.toolname));
			if (task.timeLimit > 0) {
				label.text = task.timeLimit + ":00";
			}
			// A tool count overrides the time label, so timeLimit 2 with toolcount 3 ends as "X3".
			if (task.toolcount > 0) {
				label.text = "X" + task.toolcount;
			}
		}
		Debug.Log("TaskIcon completion " + task.completion);
		// An incomplete task gets "1" in front of its name if active and "2" if not. Every further
		// call adds another digit. A complete task keeps its check state.
		if (task.completion != 1.0f) {
			check.SetActive(false);
			if (task.isActive) 
				gameObject.name = "1" + gameObject.name;
			else 
				gameObject.name = "2" + gameObject.name;
		}
	}
	
	public void SetIcon(XmlNode node, string levelName) {
		// In this overload toolname and toolcount are this component's own inherited fields, not
		// values read from the node.
		if (toolname == ToolName.None) {
			icon.spriteName = "taskIcon_star";
			label.text = string.Empty;
			XmlNode objectTaskNode = node.SelectSingleNode("objectTaskPrefabName");
			if (objectTaskNode != null) {
				if (objectTaskNode.InnerText == "Basketball")
					icon.spriteName = "taskIcon_basketball";
				if (objectTaskNode.InnerText == "RagDoll")
					icon.spriteName = "taskIcon_ragdoll";
			} else {
				string percentLimit = node.SelectSingleNode("percentLimit").InnerText;
				// timeLimit must parse as an int. A nonzero time limit switches to the watch
				// sprite and replaces any percent label.
				int timeLimit		= int.Parse(node.SelectSingleNode("timeLimit").InnerText);
				if (percentLimit != "0" && timeLimit == 0) {
					label.text = percentLimit + "%";	
				}
				if (timeLimit > 0) {
					icon.spriteName = "taskIcon_watch";
					label.text = timeLimit + ":00";
				}
			}
		} else {
			label.text = string.Empty;
			icon.spriteName = ToolStatus.GetIconName(ToolStatus.GetToolStatus(toolname));
			if (node.SelectSingleNode("timeLimit").InnerText != "0") {
				label.text = node.SelectSingleNode("timeLimit").InnerText + ":00";
			} 
			if (toolcount > 0) {
				label.text = "X" + toolcount;
			}
		}
		PlayInfoStored ps = PlayInfos.Instance.GetOrCreatePlayInfo(levelName);
		check.SetActive(false);
		// The icon fades to half alpha at once, whether or not the task is complete.
		TweenColor.Begin(icon.gameObject, 0f, new Color(1f,1f,1f,0.5f));
		// The check is shown only when the node's code text equals an entry in completedTasks.
		if (ps != null) {
			string code = node.SelectSingleNode("code").InnerText;
			for (int i = 0; i < ps.completedTasks.Count; i++) {
				if (ps.completedTasks[i] == code) {
					check.SetActive (true);
					break;
				}
			}
		}
	}
}
