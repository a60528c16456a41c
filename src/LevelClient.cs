using System.Collections;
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

	/// <summary>
	/// Posts levelData to the submit service; the server answers the id the level is stored under.
	/// </summary>
	public IEnumerator SubmitLevel() {
		WWWForm form = new WWWForm();
		form.AddField("levelData", levelData);
		WWW www = new WWW(serverUrl + submitService, form);
		yield return www;
		Debug.Log(www.error == null ? "Level uploaded, id " + www.text : "Level upload failed: " + www.error);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
