using UnityEngine;

/// <summary>
/// A cannon in the level: its tool, its type as the level file names it, and its bullets left.
/// While it aims, the pull from the pointer back to the cannon sets the shot, as a sling's: the
/// shell goes the other way, with the power in per cent of a pull of maxPull.
/// </summary>
public class Cannon : MonoBehaviour {
	
	public ToolName toolname;
	public string CannonType = "NORMAL";
	public int availBullets;
	public CannonAim cannonAim;
	/// <summary>
	/// The shell template a shot copies.
	/// </summary>
	public GameObject bullet;
	public GameManager gameManager;
	public bool isAiming;
	public float maxPull = 5;
	
	void Awake () {
		gameManager = GameManager.Instance;
	}
	
	public void StartAim () {
		isAiming = true;
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnCannonStartAim, iTween.Hash("cannon", this));
	}
	
	/// <summary>
	/// A pull of 2 to the left of the cannon, with maxPull 5, aims to the right at power 40.
	/// </summary>
	void Update () {
		if(!isAiming) return;
		Vector3 pull = transform.position - gameManager.GetMousePoint(Input.mousePosition);
		pull.z = 0;
		cannonAim.direction = pull.normalized;
		cannonAim.SetPower(Mathf.RoundToInt(100 * Mathf.Min(pull.magnitude, maxPull) / maxPull));
	}
	
	/// <summary>
	/// A shot spends one use of the cannon's tool; with none left nothing is fired. The shell
	/// leaves the aim with the aimed force as its speed, whatever its mass, then OnCannonShot
	/// is posted and the aim is cleared.
	/// </summary>
	public void Shoot () {
		ToolInfo toolInfo = gameManager.toolPanel.toolInfos.GetToolInfo(toolname);
		if(toolInfo.count <= 0) return;
		toolInfo.count--;
		GameObject go = Instantiate(bullet, cannonAim.transform.position, Quaternion.identity) as GameObject;
		go.SetActive(true);
		CannonBullet shell = go.GetComponent<CannonBullet>();
		shell.parentCannon = this;
		go.rigidbody.AddForce(cannonAim.force, ForceMode.VelocityChange);
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnCannonShot, iTween.Hash("cannon", this, "bullet", shell, "power", cannonAim.power, "force", cannonAim.force));
		cannonAim.SetPower(0);
	}
}
