using UnityEngine;

/// <summary>
/// The TNT bombs. The instant one (and any other bomb of this kind but the two below) goes off on
/// the first frame after it is planted, TimedTnt when its time has run out, RemoteTnt when the
/// detonate button calls Detonate. Going off is a blast as a fire node's: the sticks in reach lose
/// their hinges and turn invalid, and every body in reach is pushed away.
/// </summary>
public class BombTimed : Bomb {
	
	public float reach;
	public float force;
	public GameObject fuseParticle;
	public AudioObject fuseAudio;
	public TimedProgress progress;
	
	/// <summary>
	/// A bomb taken again from the pool shows its time bar again; going off hid it.
	/// </summary>
	void OnEnable () {
		if(progress != null) {
			progress.gameObject.SetActive(true);
		}
	}
	
	void Update () {
		// Dummies being dragged never go off.
		if(!isPlanted || dummy) {
			return;
		}
		if(toolname == ToolName.RemoteTnt) {
			return;
		}
		if(toolname == ToolName.TimedTnt) {
			time -= Time.deltaTime;
			if(time > 0) {
				return;
			}
		}
		Detonate();
	}
	
	/// <summary>
	/// The blast, then OnBombExplode with this bomb; the bomb is hidden last, so the listeners still
	/// see it where it went off.
	/// </summary>
	public override void Detonate () {
		Collider[] objects = FireNode.ObjectsInRange(transform.position, reach);
		
		// All hinges go before any force is applied, as in a fire node's blast.
		foreach(Collider c in objects) {
			Stick st = c.GetComponent<Stick>();
			if(st != null) {
				st.isInvalid = true;
				foreach(HingeJoint j in c.gameObject.GetComponents(typeof(HingeJoint))) {
					Destroy(j);
				}
			}
		}
		foreach(Collider c in objects) {
			c.rigidbody.AddExplosionForce(force * XmlValues.Instance.forceFactor, transform.position, reach);
		}
		
		if(fuseAudio != null) {
			fuseAudio.Stop();
		}
		fuseParticle.SetActive(false);
		NotificationCenter.DefaultCenter.PostNotification(this, "OnBombExplode", iTween.Hash("bomb", this));
		gameObject.SetActive(false);
	}
}
