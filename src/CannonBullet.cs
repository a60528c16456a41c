using UnityEngine;

/// <summary>
/// A shell fired from a cannon. A plain shell has nothing to trigger; triggered kinds override
/// TriggerBullet. The kinds go off when explodeNow is set: at the shell's first hit, unless its
/// cannon is a triggered one, whose shells wait for the trigger button.
/// </summary>
public class CannonBullet : MonoBehaviour {
	
	public Cannon parentCannon;
	public GameObject sprite;
	public bool explodeNow;
	bool hit;
	
	/// <summary>
	/// The shell becomes the level's last placed tool, followed in place of its cannon.
	/// </summary>
	public void SetBulletFollow () {
		parentCannon.gameManager.activeToolGO = gameObject;
	}
	
	void OnCollisionEnter (Collision c) {
		if(hit || parentCannon.toolname.ToString().ToLower().Contains("triggered")) return;
		hit = true;
		explodeNow = true;
	}
	
	public virtual void TriggerBullet () {
	}
}
