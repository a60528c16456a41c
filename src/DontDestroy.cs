using UnityEngine;

public class DontDestroy : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// This object persists across scene loads.
		DontDestroyOnLoad(gameObject);
		NotificationCenter.DefaultCenter.AddObserver(this, "OnGameReset");
	}
	
	void OnDestroy () {
		Destroy (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
