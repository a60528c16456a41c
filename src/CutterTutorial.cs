/*
 * Shows and plays an animated finger hint when an OnToolSelect notification arrives, and stops and
 * hides it on OnCutterCutStick; Start registers both observers and hides the finger until the
 * first selection.
 */
using UnityEngine;

public class CutterTutorial : MonoBehaviour {
	
	public GameObject finger;
	
	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnCutterCutStick");
	
		
		finger.gameObject.SetActiveRecursively(false);
	}
	
	void OnCutterCutStick(NotificationCenter.Notification n) {
		finger.animation.Stop();
		finger.gameObject.SetActiveRecursively(false);
	}
	
	void OnToolSelect(NotificationCenter.Notification n) {
		finger.animation.Play();
		finger.gameObject.SetActiveRecursively(true);
	}
	
	
	// Update is called once per frame
	void Update () {
	}
}
