/*
 * Holds a Target GameObject reference; its Start and Update are empty.
 */
using UnityEngine;

public class CreatorToolButton : MonoBehaviour {

	public GameObject Target;
	
	void Start () {
	}
	
	void Update () {
	}
}
