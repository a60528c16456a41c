/*
 * Rebuilds stick–node links and the manager's stick and node lists from the scene's sticks;
 * setting doCleanUp, also in the editor, runs it once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelCleanUp : MonoBehaviour {

	public GameManager manager;
	public bool doCleanUp = false;

	// Use this for initialization
	void Start () {
		
	}
	
	public void CleanUp(){
		Object[] sticks = Object.FindSceneObjectsOfType (typeof(Stick));
		Debug.Log (sticks.Length + " sticks");
		Object[] nodes = Object.FindSceneObjectsOfType (typeof(Node));
		Debug.Log (nodes.Length + " nodes");
		
		foreach (Object o in nodes){
			Node n = o as Node;
			n.connectedSticks.Clear();
		}
		
		manager.sticks.Clear ();
		manager.nodes.Clear ();
		// Each stick adds both its nodes, so a node on three sticks appears three times in
		// manager.nodes.
		foreach (Object o in sticks){
			Stick s = o as Stick;
			s.node1.AddConnectedStick (s);
			s.node2.AddConnectedStick (s);
			manager.sticks.Add (s);
			manager.nodes.Add (s.node1);
			manager.nodes.Add (s.node2);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if (doCleanUp){
			doCleanUp = false;
			CleanUp();
		}
	}
}
