/*
 * Scales a sprite's width by the bomb's remaining time over its starting time, and hides itself
 * when that bomb's explode notification arrives.
 */
using UnityEngine;

public class TimedProgress : MonoBehaviour {
	
	public Bomb bomb;
	
	public UISprite green;
	
	bool paused;
	float maxTime;
	float time;
	
	float wMax;
	void Start () {
		
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
		
		this.maxTime = bomb.time;
		
		this.wMax = green.transform.localScale.x;
		
	}
	
	void OnEnable () {
		
	}
	
	void OnBombExplode (NotificationCenter.Notification n) {
		Bomb eb = n.data["bomb"] as Bomb;
		if(eb == bomb) {
			gameObject.SetActive(false);
		}
	}
	
	
	
	void Update () {
		if(!paused) {
			
			float w = (bomb.time / maxTime) * wMax;
			
			Vector3 v = green.transform.localScale;
			
			// When both times are zero the division gives NaN, so the width falls back to 0.
			if(float.IsNaN(w)) {
				w = 0;
			}
			
			v.x = w;
			
			green.transform.localScale = v;
		}
	}
}
