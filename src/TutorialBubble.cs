using UnityEngine;

/// <summary>
/// Holds the tutorial bubble's widgets; Tutorial fills both labels with identical text.
/// </summary>
public class TutorialBubble : MonoBehaviour {

	public UILabel label;
	public UISprite bg;
	public UILabel ghostLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
