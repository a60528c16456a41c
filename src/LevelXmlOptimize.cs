using UnityEngine;

public class LevelXmlOptimize : MonoBehaviour 
{
	public bool createXml = false;
	
	void Start () {
	}
	
	void CreateXml(){
		
	}
	
	// Update is called once per frame
	void Update () {
		if(createXml)
		{
			// Cleared first so one inspector toggle triggers a single export.
			createXml = false;
			CreateXml();
		}
	}
}
