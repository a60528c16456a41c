using UnityEngine;

/// <summary>
/// A shell fired from a cannon. A plain shell has nothing to trigger; triggered kinds override
/// TriggerBullet.
/// </summary>
public class CannonBullet : MonoBehaviour {
	
	public virtual void TriggerBullet () {
	}
}
