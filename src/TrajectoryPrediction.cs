/*
 * Predicts and launches a projectile's flight for a drag-to-aim control. While enablePrediction is
 * set, Update calls GetVelocity to turn the distance to the bomb or mouse point into a launch
 * velocity that points away from that point. UpdatePredictionLine then steps that velocity through
 * GetTrajectoryPoint and lights pooled dot objects along the path. FireProjectile uses the same
 * GetVelocity for the real launch, so the shot follows the dots, and it switches prediction off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class TrajectoryPrediction : MonoBehaviour 
{
	public Rigidbody projectile;
	public Transform spawnTarget;
	public float distance = 1.0f;
	public float lob = 0.05f;
	public LineRenderer predictionLine;
	public bool enablePrediction;
	public Vector3 startingVelocity;

	private Vector3 targetPos;
	private Vector3 projectilePos;
	private float power;
	private Vector3 aimVec;
	public Transform bomb;
	private float bombLevel = 1;
	public float factor = 15;
	public int dotCount = 40;
	public List<GameObject> dots = new List<GameObject>();
	private float ft;
	public float maxDistance = 15;
	public float distanceFactor = 30;
	public GameObject aimSphere;
	private List<GameObject> spheres = new List<GameObject>();
	public bool makeDots;
	
	void Awake()
	{
		dots = new List<GameObject> ();
		if(aimSphere != null)
		{
			// Fills a pool of 39 hidden clones under the template's parent; UpdatePredictionLine
			// reuses these and adds more when it runs out.
			for(int i = 1 ; i < 40 ; i++)
			{
				GameObject go = Instantiate(aimSphere) as GameObject;
				go.transform.parent =aimSphere.transform.parent;
				dots.Add(go);
				go.SetActive(false);
			}
	
			aimSphere.SetActive(false);
		}
	}
	
	// Use this for initialization
	void Start () {

	}

	void OnEnable()
	{
		ClearSpheres ();
		// Resets the path-length cap; UpdatePredictionLine recomputes it from bombLevel every time
		// it draws.
		distanceFactor = 15;
		if (transform.parent != null) {
			Bomb b = transform.parent.GetComponent<Bomb>();
			if(b != null && GameStateHelper.State != GameStateHelper.LevelEditor)
			{
				// Outside the level editor, bombLevel follows the owning bomb's tool level, which
				// lengthens the drawn path and raises its point count.
				bombLevel = ToolStatus.GetToolStatus(b.toolname).level;			
			}
			if(b != null && b.gameObject.GetComponent<BombRemote>() != null) {
				b = null;
			}
		}
		enablePrediction = false;
	}

	float snap(float f)
	{
		// Rounds to one decimal, e.g. 3.14 becomes 3.1, so small pointer jitter does not change
		// the aim.
		return Mathf.Round(f * 10.0f)/10.0f;
	}
	
	Vector3 GetVelocity()
	{
		Vector3 targetPosition = Vector3.zero;
		if ( bomb != null ) {
			targetPosition = bomb.position;
		} else {
			targetPosition = GameManager.Instance.GetMousePoint(Input.mousePosition);
		}
		float pow = 50; // speed
		targetPosition.x = snap(targetPosition.x);
		targetPosition.y = snap(targetPosition.y);
		targetPosition.z = 0;
		Vector3 startingPos = projectile.transform.position;
		startingPos.z = 0;

		float d = Vector3.Distance(targetPosition, startingPos);
		
		float fd = 1f;
		float t = .25f;
		// fd grows by 0.25 for each of the 36 values 1, 1.25 ... 9.75 that exceed d: d = 5 gives
		// 19 values and fd = 5.75, while d ≥ 9.75 leaves fd = 1.
		for(float i = 1f ; i < 10f ; i += t)
		{
			if(d < i)
			{
				fd += t;
			}
		}


		if(d > 10 || d > 8f && projectile.gameObject.name == "Armature")
		{
			enablePrediction = false;
		}
		aimVec = new Vector3(targetPosition.x - projectile.transform.position.x, targetPosition.y - projectile.transform.position.y, 0);
		// The launch direction points away from the target, like pulling back a slingshot.
		Vector3 vec = -aimVec.normalized;
		ft = pow * factor;
		// Scales speed by fd * 0.24: fd = 5.75 gives 1.38 times pow * factor and fd = 1 gives
		// 0.24. For d < 1, fd reaches 10, which this loop never hits, so ft stays unscaled. Both
		// values are multiples of 0.25, so the float equality is exact.
		for(float i = 1f ; i < 10f ; i += t)
		{
			if(i == fd)
			{
				ft *= (i * 0.24f);
			}
		}
		vec *= ft;

		// this is hack to make forward only bombs :
		if (bomb != null && bomb.gameObject.GetComponent<BombRemote>()) {
			enablePrediction = false; 
		}

		// Very short drags keep the previous vertical speed instead of the one just computed.
		if (d < 1.0f) {
			vec.y = startingVelocity.y;
		}
		startingVelocity = vec;
		return vec;
	}

	void Update () 
	{
	
		// The path is rebuilt every frame from the current aim, and with prediction off all dots
		// stay hidden.
		if(enablePrediction)
		{
			targetPos = spawnTarget.position;
	
			projectilePos = projectile.transform.position;
	
			targetPos.z = projectilePos.z = 0;
	
			startingVelocity = GetVelocity();
			UpdatePredictionLine();
		}
		else
		{
			ClearSpheres();
		}
	}
	
	public void ClearSpheres()
	{
		for(int i = 0 ; i < dots.Count ; i++)
		{
			if(dots[i].activeSelf)
			dots[i].SetActive(false);
		}
	}

	float t = 0;
	void UpdatePredictionLine()
	{
		ClearSpheres();
		float extraMaxBounce = 4; // variable to use for extra selected levels
		// Each bomb level above 1 adds 4 units of path length and 4 points.
		distanceFactor = 15 + ((bombLevel-1) * extraMaxBounce);

		// The point count follows launch speed: ft = 750 gives 1500, which is capped to 220, and
		// anything under 50 becomes 40.
		float max = ((int)ft * 2) +  (extraMaxBounce * (bombLevel-1));
		if(max>220)
		{
			max = 220;
		}
		else if(max<50)
		{
			max = 40;
		}
		Vector3 startPosition = projectilePos;
		List<Vector3> trajectory = new List<Vector3>() ;

		float d = 0;
		// While a level-editor level is loaded, the distance check below is skipped, so all 200
		// points are kept.
		if(GameEvents.GetData("levelEditorLoadLevel") != null || GameManager.Instance.debug) {
			distanceFactor = 200;
			max = 200;
		} 
		for(int i = 0; i < (int)max; i++)
		{
			// i counts fixed physics steps from launch, so each point is where the body would be
			// after i fixed updates.
			var trajectoryPoint = GetTrajectoryPoint(projectilePos, startingVelocity, i , 1.0f, Physics.gravity);  
			var dir = trajectoryPoint - startPosition;
			dir.Normalize();
			d+= Vector3.Distance(trajectoryPoint,startPosition);
			if(d >= distanceFactor && GameEvents.GetData("levelEditorLoadLevel") == null) {
				break;
			}

			trajectory.Add(trajectoryPoint);
			
			startPosition = trajectoryPoint;
		}

		float bounce = 0.75f;
		float firstDotOffset = 1.1f;
		float totalDist = (d/100) * distanceFactor;
		d=0;
		startPosition = projectilePos;
		int dotIndex = 0;
		float distSum=0;
		for(int i = 0 ; i < trajectory.Count; i++)
		{
			if(i>0)
			{
				distSum+= Vector3.Distance(trajectory[i],trajectory[i-1]);
				// A dot is placed each time the path has run more than 0.75 units since the last
				// dot, which keeps spacing even at any speed.
				if(distSum>bounce)
				{
					GameObject go = null;

				// Pooled dots are reused first; past the pool, new clones are made and kept in
				// dots for later frames.
				if(dotIndex < dots.Count-1)
				{
					go = dots[dotIndex];
					go.transform.position = trajectory[i];
				}
				else
				{
			
					go = Instantiate(aimSphere, trajectory[i], Quaternion.identity) as GameObject;
					go.transform.parent = dots[0].transform.parent;
					dots.Add(go);
				}
				go.SetActive(true);
				distSum=0;
				dotIndex++;
				}
			}

			startPosition = trajectory[i];
		}
	}

	/// <summary>
	/// Returns the point of the first entry in RaycastAll's results for the mouse ray, or
	/// Vector3.zero when nothing is hit or GameManager.UICheck returns true.
	/// </summary>
	Vector3 GetMousePosition()
	{
		Ray ray = GameManager.Instance.cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] pHits = Physics.RaycastAll (ray);
		if (pHits.Length > 0 && !GameManager.Instance.UICheck()) {
			return pHits [0].point;
		}	
		return Vector3.zero;
	}

	/// <summary>
	/// Gives the position after timestep fixed updates when each step adds gravity to velocity
	/// before moving. Gravity therefore contributes g·dt²·(1 + 2 + ... + n), which equals (n² +
	/// n)/2.
	/// </summary>
	Vector3 GetTrajectoryPoint(Vector3 startingPosition, Vector3 initialVelocity, float timestep, float lob, Vector3 gravity)
	{
		float physicsTimestep = Time.fixedDeltaTime;
		Vector3 stepVelocity = initialVelocity * physicsTimestep ;
		Vector3 stepGravity = gravity * physicsTimestep * physicsTimestep;
		
		return startingPosition + timestep * stepVelocity + (timestep * timestep + timestep) * stepGravity/2.0f;

	}

	/// <summary>
	/// Solves GetTrajectoryPoint's formula for the velocity that reaches targetPosition after lob *
	/// ceil(1 / fixedDeltaTime) steps; with a fixedDeltaTime of 0.02 and lob 0.05, that is 2.5
	/// steps.
	/// </summary>
	public static Vector3 GetTrajectoryVelocity(Vector3 startingPosition, Vector3 targetPosition, float lob,Vector3 gravity)
	{
		float physicsTimestep = Time.fixedDeltaTime; 
		float steps = Mathf.Ceil(1/physicsTimestep);
		float timestep = lob * steps;
		Vector3 gravOffset = physicsTimestep * physicsTimestep * gravity;
		Vector3 endPos = targetPosition;
		Vector3 startPos = startingPosition;
		Vector3 v = (startPos + (timestep * timestep + timestep) * gravOffset/2.0f - endPos) * -1.0f / timestep;
		v /= physicsTimestep;
		return v;
	}

	IEnumerator GetStartVelocity()
	{
		startingVelocity = GetVelocity();
		yield return null;
	}

	public void FireProjectile(Rigidbody projectile, Transform target)
	{
		if (projectile != null) {
			this.projectile = projectile;
			spawnTarget = target;
			startingVelocity = GetVelocity();
			projectile.isKinematic = false;
			// Basketballs get a spin about z of minus one third of the horizontal speed; ragdolls
			// are flagged as flying and set to mass 1 before the push.
			if (projectile.gameObject.GetComponent<BasketballBall>() != null) {
				projectile.AddTorque (new Vector3 (0, 0, -startingVelocity.x / 3), ForceMode.Impulse);
			} else if(projectile.gameObject.GetComponent<RagdollBody>() != null) {
				projectile.gameObject.GetComponent<RagdollBody>().mainDoll.flying = true;
				projectile.mass = 1;
			}
			// VelocityChange ignores mass, so the body starts at exactly startingVelocity and
			// matches the drawn path.
			projectile.AddForce(startingVelocity, ForceMode.VelocityChange);
			
			enablePrediction = false;
		} 
		ClearSpheres();
	}
} 
