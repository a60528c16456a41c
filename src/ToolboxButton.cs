using UnityEngine;

public class ToolboxButton : MonoBehaviour {
	public GameObject root;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// The button is visible only while playing or paused, and this is checked every frame.
		if(GameStateHelper.State == GameStateHelper.GameViewActive || GameStateHelper.State == GameStateHelper.GameViewPaused){
			root.SetActive(true);
		}else{
			root.SetActive(false);
		}
	}
}
