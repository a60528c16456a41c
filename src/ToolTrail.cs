using UnityEngine;

public class ToolTrail : MonoBehaviour {
	
	/// <summary>
	/// An empty constructor; Unity itself creates MonoBehaviour instances.
	/// </summary>
	public ToolTrail() {
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
