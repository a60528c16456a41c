using UnityEngine;

/// <summary>
/// Single hint shown at level start and hidden on the first tool selection.
/// </summary>
public class lev_special_joints : MonoBehaviour {

    public SpeechBubble bubble;
	// Use this for initialization
	void Start () {
        NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
        bubble.Show();
	}

    void OnToolSelect(NotificationCenter.Notification n) {
        bubble.Hide();
    }

	// Update is called once per frame
	void Update () {
	}
}
