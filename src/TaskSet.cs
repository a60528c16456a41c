using UnityEngine;

/// <summary>
/// Shows a goal's icon; the check mark follows whether the goal is active.
/// </summary>
public class TaskSet : MonoBehaviour {
	public TaskBase task;
	public UISprite checkedSprite;
	public UISprite bg;
	public UISprite iconsprite;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Without a goal the background and check are hidden.
		if(task == null)
		{
			bg.enabled = false;
			checkedSprite.enabled = false;
			return;
		}
		iconsprite.spriteName = task.GeticonSprite();
		
		bg.enabled = true;
		checkedSprite.enabled = task.isActive;
	}
}
