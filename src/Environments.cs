using UnityEngine;

public class Environments : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Environment objects persist across scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
