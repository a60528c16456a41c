using UnityEngine;

public class EntryPoint : MonoBehaviour
{
	public static EntryPoint _instance;
	
	private bool FlurryEnded;

	void Awake()
	{
		_instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void StartStuff()
	{
		// Keeps this object alive across scene reloads, so the quit handler below still runs after
		// the editor reloads its level.
		DontDestroyOnLoad(gameObject);
		
		FlurryEnded = false;
	}
		
	void EndFlurry()
	{
		if (!FlurryEnded)
		{
				
		}
			
		FlurryEnded = true;
	}
	
	void OnApplicationQuit()
	{
		// Buffered preference writes, such as the last editor mode, are kept only if flushed
		// before the app exits.
		PreviewLabs.PlayerPrefs.Flush();
		
		EndFlurry();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
