/*
 * Explodes once, on its first collision: it deactivates itself, strips hinge joints from sticks in
 * range, pushes every qualifying rigidbody outward and posts OnFireNodeExplode for effects and
 * sound. A collider qualifies only if no ground-tagged or Cluster collider lies on the ray between
 * it and the centre and its rigidbody mass is above 0.001.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireNode  : Node {

	public float radius;
	public float force;
	public float time;
	
	bool isUsed = false;
	
	// Use this for initialization
	void Start () {
		isUsed = false;
	}
	
	// Update is called once per frame
	void Update () {
	
		if ( GameManager.Instance!=null && GameManager.Instance.HintMode && transform.GetChild(0).gameObject.layer != gameObject.layer) { // in hint mode
			Debug.Log("Change Firenode layer");
			transform.GetChild(0).gameObject.layer = gameObject.layer; // set the first child to the same layer as the parent
		}
	}
	
	void OnCollisionEnter(Collision c) {
		
		// isUsed makes sure later collisions cause no further explosions.
		if	(isUsed == false)	{
			isUsed = true ;
			Explode();
			
			NotificationCenter.DefaultCenter.PostNotification(this, "OnFireNodeExplode", iTween.Hash("node", this, "collision", c));
			
		}
		
	}

	public static Collider[] ObjectsInRange(Vector3 pos, float radius)
	{
		List<Collider> toRet = new List<Collider>();
		Collider[] sphereCast = Physics.OverlapSphere(pos, radius);
		
		foreach (Collider c in sphereCast) 
		{
			Vector3 point = c.transform.position;
			Vector3 direction = pos - point;
			
			// Each ray starts at the collider's own position and runs toward the centre for
			// exactly the distance between them.
			RaycastHit[] rayCasts = 
				Physics.RaycastAll(
				c.transform.position, 
				pos - c.transform.position, 
				Vector3.Distance(pos, c.transform.position)
				);
			bool valid = true;
			
			foreach (RaycastHit r in rayCasts)
			{
				if (r.collider.CompareTag("ground")) { valid = false; }
				if (r.collider.gameObject.GetComponent<Cluster>()!=null) { valid = false; }
			}
			
			if (valid) 
			{
				if (c.gameObject.rigidbody != null && c.gameObject.rigidbody.mass > 0.001)
				{
					toRet.Add(c);
				}
			}
		}
		return toRet.ToArray();
	}
	
	public void Explode() {
		
		gameObject.SetActiveRecursively(false) ;
		
		Collider[] objects = ObjectsInRange(transform.position, radius);
		
		foreach (Collider c in objects) {
			
			Stick st = c.gameObject.GetComponent(typeof(Stick)) as Stick ;
			
			if (st != null)
			{
				// Sticks are marked invalid and lose all their hinge joints before any force is
				// applied, so they come loose from the structure.
				st.isInvalid = true;
				Component[] hinges = c.gameObject.GetComponents(typeof(HingeJoint));
				for (int i = 0; i < hinges.Length; i++) { Destroy(hinges[i]); }
			}
		}
		
		foreach (Collider c in objects) {
			
			if (c.rigidbody != null)
			{
				// Force is scaled by the global force factor, so a force of 10 with a factor of 2
				// applies 20.
				c.rigidbody.AddExplosionForce(
				force * XmlValues.Instance.forceFactor, 
				transform.position, 
				radius
				);
			}
		}
	}	
}
