using UnityEngine;

public class TesterUI : Prime31.MonoBehaviourGUI
{
		
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void OnGUI()
	{
		beginColumn();

	
		// Each button calls AdManagerMelterio directly, so the tester only works once that
		// instance exists.
		if( GUILayout.Button( "Next Level" ) )
		{
			AdManagerMelterio.Instance.ShowAd();
		}
	
		if( GUILayout.Button( "OnStartup" ) )
		{
			AdManagerMelterio.Instance.OnStartUp();
		}
        
		if( GUILayout.Button( "Reset Interval" ) )
		{
			AdManagerMelterio.Instance.ResetInterval();
		}
        
		if( GUILayout.Button( "Increase Interval" ) )
		{
			// Adds 8 to the interval on every press.
			AdManagerMelterio.Instance.IncreaseInterval(8f);
		}
        
		endColumn(false);			
	}
	

}
