/*
 * Reports whether the left button is held over this collider, raycast from the UI camera; with
 * timedSelecton, only after timeToSelect seconds.
 */
using UnityEngine;

public class ToolSelector : MonoBehaviour {
	public bool timedSelecton = false;	
	private float pressedTime = 0f;
	public float timeToSelect = 1f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	
	public bool IsPressed(){
		if(Input.GetMouseButton(0)){
			Ray r = GameManager.Instance.UICamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(collider.Raycast(r, out hit, Mathf.Infinity)){
				if(timedSelecton){
					pressedTime += Time.deltaTime;
				}else{
					return true;
				}
				if(pressedTime >= timeToSelect){
					return true;
				}
				return false;
			}
		}else{
			// The held time resets only on release.
			pressedTime = 0;
		}
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		if(IsPressed()){
			
		}
	}
}
