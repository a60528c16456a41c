/*
 * Shows one TaskBase as a button and keeps its label current. Start builds the icon, label and
 * star through TaskBase.BuildTaskButton and subscribes to task completion and failure. Update then
 * redraws the countdown every frame for time-limited tasks.
 */
using UnityEngine;

public class TaskButton : MonoBehaviour {
	public TaskBase task; // the task this button presents;
	public UISprite icon;
	public UISprite iconExtra;
	public UILabel label;
	public UISprite checkMark;
	public UISprite bg;
	public int taskIndex = 0;
	public bool dontDestroy = false;
	public bool blueprint = false;
	public bool levelCompleted = false;
	public Vector3 startPos;
	public bool bubbleTask = false;
	public PlayInfoStored playInfos;
	public GameObject star;
	
	// Use this for initialization
	protected void InitButtons () {
		// With no task nothing is built, and Update later destroys the button unless dontDestroy
		// is set.
		if(task == null) return;

		task.BuildTaskButton(this);
		
		
		if(!task.isActive && !dontDestroy) {
			gameObject.SetActive(false);	
			
		} else {
			gameObject.SetActive(true);
		}
	}
	
	void Start() {
		InitButtons();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");
		// Running Update once here fills the timer label before the first frame is drawn.
		Update();
		
		startPos = transform.localPosition;
		
	}
	
	protected bool animating = false;
	
	public virtual void SmileyEffect() {
		if(GameManager.Instance.HintMode) return; // NO STATE CHANGE IN HINT MODE
	
	}
	
	
	public virtual void FrownyEffect() {
		
		if(GameManager.Instance.HintMode) return; // NO STATE CHANGE IN HINT MODE
		if(bg != null) {	
			bg.color = new Color(255,0,0,1.0f);
		}
	}
	
	
	/// <summary>
	/// The sender is not checked, so a failure of any task turns this button red and stops its
	/// timer.
	/// </summary>
	public void OnTaskFailed(NotificationCenter.Notification n) {
		Debug.Log("TaskFailed in button " + n.sender);
		FrownyEffect();
		levelCompleted = true;
	}
	
	public void OnTaskCompletionChange(NotificationCenter.Notification n) {
		
		TaskBase t = n.sender as TaskBase;
		// Only the button's own task reacts; other tasks' completions are ignored.
		if(t == this.task) { 
			SmileyEffect();
			if(bg!=null && task!=null && task.isActive)
				bg.color = new Color(0f, 0.69f, 0.059f, 1f);
			levelCompleted = true;
		}
		
		
	}
	
	
	protected void DetachIcon(TaskBase t) {
	}
	
	// Update is called once per frame
	void Update () {
		// Bubble buttons hide their background again on every frame.
		if(bubbleTask) {
			bg.gameObject.SetActive(false);	
		}
		
		if(task != null && task.isActive) {
		
			// The running timer stops updating once levelCompleted is set by either notification
			// handler.
			if(task.timeLimit > 0 && !levelCompleted) {
				
				float f = task.GetTimeLeft();
				if(GameManager.Instance != null && GameManager.Instance.HintMode) {
					f = task.GetTimeLeftInHintMode();
				}
				
				// An unfinished task whose time has run out shows a red "00:00"; every other case
				// shows the remaining time in green.
				if(task.completion < 1) {
					if(f <= 0) {
						label.color = new Color(1, 0.5f, 0.5f);
						label.text = "00:00";
					} else {
						label.color = new Color(0.5f, 1, 0.5f);
						if(GameManager.Instance != null && GameManager.Instance.HintMode) {
							label.text = task.GetTimeTextInHintMode();
						} else {
							label.text = task.GetTimeText();
						}
					}
				} else {
					label.color = new Color(0.5f, 1, 0.5f);
					if(GameManager.Instance != null && GameManager.Instance.HintMode) {
						label.text = task.GetTimeTextInHintMode();
					} else {
						label.text = task.GetTimeText();
					}
				}
			}
			
			// Runs even after levelCompleted, so an expired limit still shows "00:00".
			if(GameManager.Instance != null && GameManager.Instance.HintMode) {
				if(task.GetTimeLeftInHintMode() <= 0 && task.timeLimit > 0) {
					label.text = "00:00";
				}
			} else {
				if(task.GetTimeLeft() <= 0 && task.timeLimit > 0) {
					label.text = "00:00";
				}
			
			}
		}
		// A button whose task is gone removes itself unless dontDestroy is set.
		if(task == null && !dontDestroy) {
			Destroy(gameObject);
		}
	}

	public GameObject objectToAnimate;
}
