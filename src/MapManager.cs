using UnityEngine;

/// <summary>
/// The level map; currentLevel is the number of the level being played.
/// </summary>
public class MapManager : MonoBehaviour {
	
	public static MapManager Instance;
	public int currentLevel;
	
	void Awake () {
		Instance = this;
	}
}
