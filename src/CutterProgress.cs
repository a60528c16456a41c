/*
 * Shrinks a green sprite's x-scale from its starting width toward zero as cutter.dist grows toward
 * maxDistance, both of which are read once in Start.
 */
using UnityEngine;

public class CutterProgress : MonoBehaviour {
	
	public Cutter cutter;
	public UISprite green;
	float wMax;
	float maxDistance;
	// Use this for initialization
	void Start () {
	
		wMax = green.transform.localScale.x;
		maxDistance = cutter.maxDistance;
	
		Debug.Log("cutter.dist " + cutter.dist + " maxDistance " + maxDistance + " vMax " + wMax);
	}
	
	// Update is called once per frame
	void Update () {
	
		// With maxDistance 10 and dist 4, width is 0.6 of wMax.
		float width = ((maxDistance - cutter.dist ) / maxDistance) * wMax;
		Vector3 scale = green.transform.localScale;
		if (float.IsNaN(width) || width < 0) width = 0;
		scale.x = width; 
		green.transform.localScale = scale;
	}
}
