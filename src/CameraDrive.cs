using UnityEngine;

public class CameraDrive : MonoBehaviour {
    private Camera cam;
	// Use this for initialization
	void Start () {
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();    
	}
	
	// Update is called once per frame
	void Update () {
        // Holding or tapping the primary button anywhere stops the camera animation, ending the
        // intro motion.
        if (Input.GetMouseButton(0))
        {
            if (cam != null && cam.animation != null)
            {
                StopAnim();
            }
        }
	}

    private void StopAnim()
    {
        cam.animation.Stop();
    }
}
