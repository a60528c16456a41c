using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it holds no data and reacts to nothing.
/// </summary>
public class DataManager : MonoBehaviour {

// Use this for initialization
void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
