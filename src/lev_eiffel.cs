using UnityEngine;

/// <summary>
/// Script for the eiffel level, with no tutorial steps.
/// </summary>
public class lev_eiffel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
