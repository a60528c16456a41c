/*
 * Keeps root hidden on enable and shows it when an OnTaskCompletionChange notification carries
 * this component's own task.
 */
using UnityEngine;

public class TaskCompletedEffect : MonoBehaviour {
	public GameObject root;
	public TaskBase task;
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this,"OnTaskCompletionChange");
	}
	
	
	void OnEnable () {
		// Runs on every enable, so a shown effect is hidden again each time the object is
		// re-enabled.
		root.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTaskCompletionChange(NotificationCenter.Notification n){ 		
		if(n.data != null && n.data.Contains("task")){
			TaskBase data = n.data["task"] as TaskBase;
			if(data != null && data == task){
				root.SetActive(true);
			}
		}
	}
}
