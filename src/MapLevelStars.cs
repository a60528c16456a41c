using UnityEngine;

/// <summary>
/// Holds the star sprites as an inspector-set array.
/// </summary>
public class MapLevelStars : MonoBehaviour {

	public UISprite[] sprites;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
