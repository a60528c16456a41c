/*
 * Collects task icons into a grid bar. When a task icon posts OnTaskIconDetached, its icon flies
 * and shrinks toward the bar unless the task is pre-completed, then OnTweenComplete parents it
 * into the grid and scales it back up. Each detach moves startPos 60 to the right; OnResetLevel
 * restores startPos and clears the grid.
 */
using UnityEngine;

public class TaskBar : MonoBehaviour {

	public GameManager gameManager;
	public Transform startPos;
	
	public UIGrid grid;
	
	private Vector3 origStartPos;
	
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskIconDetached");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
		// The saved position is what OnResetLevel restores.
		origStartPos = startPos.transform.localPosition;
		
	}
	
	void OnResetLevel(NotificationCenter.Notification n){
		
		startPos.transform.localPosition = origStartPos;
		foreach(Transform child in grid.transform){
				
			if(child != grid.transform){
				// Destroy is deferred to the end of the frame, so the children being looped over
				// stay in place until the loop ends.
				Destroy(child.gameObject);
			}
		}
	}
	

	void OnTaskIconDetached(NotificationCenter.Notification n){
		
		// Get the sender, our TaskButton
		TaskButton tb = n.sender as TaskButton;

		
		// Pre-completed tasks are parked at once with no move or shrink.
		if(tb.task.isPreCompleted){
			OnTweenComplete(tb);
		}else{

		// add a delegate for a callback
		iTween.MoveTo(tb.gameObject,
				iTween.Hash(
				"position", new Vector3(130, 70f, 10),
				"easetype", iTween.EaseType.easeOutCirc, 
				"oncompletetarget", gameObject,
				"oncomplete", "OnTweenComplete",
				"oncompleteparams",tb,
				"time", 1f*0.5,
				"isLocal",true
				));

		iTween.ScaleTo(tb.objectToAnimate, 
			iTween.Hash(
				"scale",new Vector3(0.01f, 0.01f,1f),
				"easetype", iTween.EaseType.easeOutCirc, 
				"time", 1f*1, 
				"delay", 0f
				));
			
		}
		
		// startPos moves 60 for every detach, in both branches.
		Vector3 newPos = startPos.transform.localPosition;
		newPos.x += 60f;
		startPos.transform.localPosition = newPos;
	}
	
	void OnTweenComplete (object o){
		
		// park it on the taskbar
		TaskButton tb = o as TaskButton;
		// The button is moved under the grid and zeroed so that Reposition can lay it out among
		// the others.
		tb.transform.parent = grid.transform;
		tb.transform.localPosition = Vector3.zero;
		tb.objectToAnimate.transform.localPosition = Vector3.zero;
		grid.Reposition();
		grid.repositionNow = true;
		
		// Scales the icon back to full size from the 0.01 left by the shrink tween.
		iTween.ScaleTo(tb.objectToAnimate, 
			iTween.Hash(
				"scale",Vector3.one,
				"easetype", iTween.EaseType.easeOutCirc, 
				"time", 1f*1
				));
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
