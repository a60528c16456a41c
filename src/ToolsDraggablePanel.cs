/*
 * Logs where the panel's two corner markers fall on screen, next to the panel's clip width.
 */
using UnityEngine;

public class ToolsDraggablePanel : MonoBehaviour {
	
	public Camera cam;
	public Transform bottomRight;
	public Transform topLeft;
	// Use this for initialization
	void Start () {
		UIPanel up = gameObject.GetComponent<UIPanel>();
		
		// A clip width of 800 on a 1000-pixel screen gives 0.8.
		float zScale =  up.clipRange.z/Screen.width;
		
		Vector3 topleftpos = cam.WorldToScreenPoint(topLeft.position);
		Vector3 bottomrightpos = cam.WorldToScreenPoint(bottomRight.position);
		
		// Screen y grows upward, so the bottom-right y is the rect's y. On a 1000x500 screen,
		// corners at (100,400) and (600,100) give (0.1, 0.2, 0.5, 0.6).
		Rect rect = new Rect(topleftpos.x/Screen.width, bottomrightpos.y/Screen.height, 
			(bottomrightpos.x-topleftpos.x)/Screen.width,
			(topleftpos.y - bottomrightpos.y)/Screen.height);
		
		Debug.Log("panel width: " + up.clipRange.z + " screen width " + Screen.width + " zScaleFactor " + zScale + " " + bottomrightpos + " " + rect);
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
