using UnityEngine;

public class DebugManager : MonoBehaviour {
	
	
	public static DebugManager Instance = null;
	// Use this for initialization
	void Start () {
		// Fix singleton error
		if (DebugManager.Instance != null) {
			// A newer instance replaces the older one, destroying the old object.
			Destroy(DebugManager.Instance.gameObject);	
		}
		Instance = this;
		// Keeps this instance alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
