/*
 * Holds the stick material and task tool list and exposes itself through the static Instance that
 * Awake sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreatorManager : MonoBehaviour {

	public StickMaterial stickMaterial;

	public static CreatorManager Instance;
	
	public List<ToolName> taskTools = new List<ToolName>();
	
	void Awake () {
		Instance = this;
	}
	
	void Start () {
	}
	
	void Update () {
	}
}
