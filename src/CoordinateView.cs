using UnityEngine;

public class CoordinateView : MonoBehaviour {
	
	public UILabel label;
	public GameManagerGrid manager;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        // The label shows the extent of the area (end minus start on each axis), not a position.
        double extentX = manager.endX - manager.startX;
        double extentY = manager.endY - manager.startY;
        label.text = extentX + ", " + extentY;
	}
}
