using UnityEngine;

/// <summary>
/// The anvil tool. Dragged, it is a dummy; dropped (OnPlant), it falls and each stick it lands on
/// breaks: the stick loses its hinges and no longer stands.
/// </summary>
public class Anvil : MonoBehaviour {
	
	public ToolName toolname = ToolName.Anvil;
	public bool moved;
	public bool dummy;
	/// <summary>
	/// The anvil's sharp underside, shown on a dropped anvil only.
	/// </summary>
	public GameObject cutter;
	public float mass = 100;
	
	protected GameManager gameManager;
	bool isPlanted;
	
	public void Initialize (GameManager gameManager) {
		this.gameManager = gameManager;
	}
	
	public void OnPlant () {
		isPlanted = true;
	}
	
	void OnCollisionEnter (Collision c) {
		Stick stick = c.gameObject.GetComponent<Stick>();
		if(!isPlanted || stick == null) return;
		stick.isInvalid = true;
		foreach(HingeJoint j in stick.GetComponents<HingeJoint>()) {
			Destroy(j);
		}
	}
}
