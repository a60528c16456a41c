using UnityEngine;

public class LevelClient : MonoBehaviour {

	public LevelCreator levelCreator;

	/// <summary>
	/// The submit and query service names are appended to this base address, so it ends with a
	/// slash.
	/// </summary>
	public string serverUrl = "http://levels.example/jod_levels/";
	public string submitService = "submitLevel.php";
	public string queryService = "queryLevel.php";

 	public string levelData;

	// Update is called once per frame
	void Update () {
	
	}
}
