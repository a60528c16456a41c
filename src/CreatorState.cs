/*
 * Gives access to the scene's LevelCreator, which is searched for on use and cached once found.
 */
using UnityEngine;

public class CreatorState : MonoBehaviour {
	
	LevelCreator c;
	
	public LevelCreator creator {
		get {
			if (c == null) c = FindObjectOfType(typeof(LevelCreator)) as LevelCreator;
			return c;
		}
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
}
