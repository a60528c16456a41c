/*
 * Lays a row of evenly spaced dots across a circle object's diameter and keeps this object at the
 * target's position with identity rotation. Because it runs in edit mode, ticking createInEditor
 * makes the next Update call CreateDots. CreateDots removes the circle's old children except
 * source, then instantiates NrOfPoints+1 copies of source.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class IndDistance : MonoBehaviour
{
	public GameObject source;
	public GameObject circle;
	public Transform target;
	
	public bool createInEditor;
	
	public int NrOfPoints = 18;
	
	public float radius = 9;
	
	public float rotateSpeed = 1;
	
	void Start ()
	{

	}
	
	public void CreateDots()
	{
		float xPos = -radius;
		// The spacing is the diameter divided by NrOfPoints, so NrOfPoints+1 dots reach from
		// -radius to +radius. With the defaults, that is 19 dots spaced 1 apart from -9 to 9.
		float addTo = ((radius*2f)/NrOfPoints);
		
	
		// Children go last first, so removing one does not shift the ones still to come.
		for (int i = circle.transform.childCount - 1; i >= 0; i--)
		{
			Transform t = circle.transform.GetChild(i);
			if (t == circle.transform)
				continue;
			if (t.gameObject == source)
				continue;
				
			DestroyImmediate(t.gameObject);
		}
				
				
		for(int i=0; i<NrOfPoints+1; i++)
		{
			
			float x = xPos;
			float y = 0;
			
			xPos += addTo;
			
			Vector3 pos = new Vector3(x,y,-1);
			
			GameObject p = Instantiate(source) as GameObject;
			p.transform.parent = circle.transform;
			p.transform.localPosition = pos;
			
		}

		circle.transform.localPosition = new Vector3(0,0,0);
		
		circle.transform.parent = transform;	
	}
	
	void Update ()
	{
		if(createInEditor)
		{
			createInEditor = false;
			
			CreateDots();
		}
		else
		{
			transform.position = target.position;
			transform.rotation = Quaternion.identity;
		}
	}
}
