using UnityEngine;

/// <summary>
/// Keeps this object positioned over a world-space target as seen through the UI camera.
/// </summary>
public class Follow2Dcam : MonoBehaviour {

	public Camera worldCam;
	public Camera UICam;
	public Transform worldPosition;
	public Vector3 worldCamWorldToScreen;
	public Vector3 screenToWorldPt;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Mapping goes world to viewport to UI world; z is zeroed to keep the object on the UI
		// plane.
		worldCamWorldToScreen = worldCam.WorldToViewportPoint(worldPosition.position);
		screenToWorldPt = UICam.ViewportToWorldPoint(worldCamWorldToScreen);
		screenToWorldPt.z = 0;
		transform.position = screenToWorldPt;
	}
}
