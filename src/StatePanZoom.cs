/*
 * Pans the camera by dragging with one touch, clamping the position to the camera's CameraLimits,
 * and springs it back inside the limits on release. Start takes the pointer anchor, finds the
 * limits, caps the top at 80 and fixes z to the camera's depth. Update ends the state at once when
 * the GameManager's UI check is true. Otherwise a drag longer than dragThreshold starts moving the
 * camera by the offset from the anchor.
 */
using UnityEngine;

public class StatePanZoom : StateBase {
	
public bool isDragging;
public float zoomNearLimit = 10;
public float zoomFarLimit = 30;
public Camera bgCam;
private float speed = 2;
public Vector3 mousePos;
	public float dragThreshold = 5;
	
	bool panned;
	bool firstCheck;


	void Start()
	{
		mousePos = GetMousePoint(Input.mousePosition);
		isDragging = false;
		cl = cam.gameObject.GetComponent<CameraLimits>();
		cl.max.y = 80;
		// Making min.z equal max.z keeps the camera's depth fixed.
		cl.max.z = cl.min.z = cam.transform.position.z;

	}


	void OnEnable()
	{
		// The anchor is taken again each time the state is enabled, so a new pan starts from the
		// pointer's current point.
		mousePos = GetMousePoint(Input.mousePosition);
	}
	void Update()
	{
		bool forcePan = false;

		if(gameManager != null){
			if(gameManager.UICheck()){
				EndState();
				return;
			}
		}


		// Two touches do nothing here; panning runs only while exactly one touch is reported.
		if(Input.touchCount == 2);
		else if(Input.touchCount == 1 || forcePan){
			Vector3 pos = GetMousePoint(Input.mousePosition);
			
			if(Input.GetMouseButtonDown(0))
			{
				if (!firstCheck) {
					mousePos = GetMousePoint(Input.mousePosition);
					firstCheck = true;
				}
			}
			// Releasing after a pan springs the camera to its clamped position if it is not there
			// already, then ends the state.
			if(Input.GetMouseButtonUp(0) && panned){
				Vector3 spring = CheckLimits(GetCurrPosition ());
				if (spring != cam.transform.position ) {
					SpringPosition.Begin(cam.gameObject,spring, 10f);
				}
				panned = false;
				EndState();
			}
			// A drag begins once the point is more than dragThreshold from the anchor, and panned
			// records that for the release branch.
			if(Vector3.Distance(pos, mousePos) > dragThreshold){
			
				isDragging = true;
				panned = true;
			}
			if(!Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
				isDragging = false;
			
			
			
			if(!isDragging)
				return;
			// While time is stopped the camera is set directly to the clamped position instead of
			// starting a spring.
			if (Time.timeScale > 0) {
				SpringPosition.Begin(cam.gameObject,GetCurrPosition (), 10f);
			} 
			else {
				cam.transform.position = CheckLimits (GetCurrPosition ());
			}
			}	
		}
		
	float distWeight;
	float zoomDistance;
	float zoomSpeed;
	float lastf0f1Dist;
	
	
	
	
	Vector3 GetCurrPosition(){
		Vector3 t_pos = mousePos;
		// Subtracting the current point from the anchor moves the camera opposite to the finger:
		// anchor x 10 and current x 12 move the camera 2 toward negative x.
		t_pos = t_pos - GetMousePoint(Input.mousePosition);
		Vector3 currPos = cam.transform.position;
		currPos.y += t_pos.y;
		currPos.x += t_pos.x;
		currPos = CheckLimits(currPos);

		if(cl != null){
			if(currPos.y < cl.min.y){
				currPos.y = cl.min.y;
			}
		}
		return currPos;
	}


	CameraLimits cl;
	/// <summary>
	/// Clamps x and y to the limits and leaves z alone; with no CameraLimits the position is
	/// returned unchanged.
	/// </summary>
	Vector3 CheckLimits(Vector3 currPos){
		if(cl != null){
			if(currPos.y > cl.max.y){
				currPos.y = cl.max.y;
			}
			if(currPos.y < cl.min.y){
				currPos.y = cl.min.y;
			}
			if(currPos.x > cl.max.x){
				currPos.x = cl.max.x;
			}
			if(currPos.x < cl.min.x){
				currPos.x = cl.min.x;
			}
		}
		return currPos;
	}
	
}
