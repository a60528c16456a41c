using UnityEngine;

/// <summary>
/// In-app purchases. The store is a stand-in that sells nothing: it is ready once the manager has
/// started, and no purchase is ever paid.
/// </summary>
public class InAppManager : MonoBehaviour {
	
	public static InAppManager Instance;
	bool ready;
	
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		ready = true;
	}
	
	public bool IsReady () {
		return ready;
	}
}
