using UnityEngine;

/// <summary>
/// Holds no fields or logic of its own.
/// </summary>
public class MapLevelPoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
