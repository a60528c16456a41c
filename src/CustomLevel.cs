using System.Collections;
using System.IO;
using UnityEngine;

public class CustomLevel : MonoBehaviour
{
    public LevelRead levelRead;
    public GameManager gameManager;

    public string levelId;
    public string serverUrl = "http://levels.example/jod_levels/queryLevel.php";

    /// <summary>
    /// Posts the level id, saves a reply without an error as &lt;levelId&gt;.xml in persistent storage,
    /// then tells LevelRead to load that file.
    /// </summary>
    IEnumerator Start()
    {
        WWWForm wwf = new WWWForm();
        wwf.AddField("id", levelId);

        WWW www = new WWW(serverUrl, wwf);
        Debug.Log("alkaa");
        yield return www;

        //writes the level to local storage
        string filename = Application.persistentDataPath + "/" + levelId + ".xml";
        // Only a reply without an error is written, so a failed request keeps the level saved before.
        if (string.IsNullOrEmpty(www.error))
        using (StreamWriter sw = new StreamWriter(filename))
        {
            sw.WriteLine(www.text);
        }
        Debug.Log(www.text);
        levelRead.loadFromFile = true;
        levelRead.levelFilename = filename;
        levelRead.loadLevel = true;
        gameManager.enabled = true;
    }

    void Update()
    {
    }
}
