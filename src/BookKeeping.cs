using UnityEngine;

public class BookKeeping : MonoBehaviour {
	
	public BookKeeping () {
	
	}
	
	// Use this for initialization
	void Start () {
		// Registers for the "OnNodesConnected" notification when the scene starts.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnNodesConnected");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
