using UnityEngine;

public class RewardIcon : MonoBehaviour {
	public UILabel label;
	public float timeToShow = 2f;
	public float ySpeed = -0.05f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// The icon moves by ySpeed every frame, not scaled by time, and is destroyed after
		// timeToShow seconds.
		timeToShow -= Time.deltaTime;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - ySpeed, transform.localPosition.z);
		if(timeToShow < 0f){
			Destroy(gameObject);
		}
	}
}
