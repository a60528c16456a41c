/*
 * Drives the Everyplay buttons each frame from game state and recorder readiness. On the completed
 * view it shows the replay group, labels it, and pulses it with SinScale only when a clip exists.
 * During active play it shows the record group, with the camera icon while idle and the rec
 * indicator while recording. In every other case both groups are hidden. CamPressed toggles
 * recording through EveryplayManager, and ReplayPressed opens its Show.
 */
using UnityEngine;

public class EveryplayReplayButton : MonoBehaviour 
{
	public GameObject recordedRoot;
	public GameObject recRoot;
	public GameObject videoCam;
	public GameObject rec;
	public UILabel replayLabel;
	
	void Start ()
	{
		// Both groups stay hidden until Update decides.
		recordedRoot.SetActive(false);
		recRoot.SetActive(false);
	}
	
	void Update () 
	{
		// Any branch that sets this hides both groups at the end.
		bool hide = false;
		if(EveryplayManager.Instance != null && EveryplayManager.Instance.IsReady())
		{
			if(GameStateHelper.State == GameStateHelper.GameViewComplete)
			{
				if(recordedRoot.activeSelf == false)
				{
					recordedRoot.SetActive(true);
				}
				if(recRoot.activeSelf == true)
				{
					recRoot.SetActive(false);
				}
				
				if(EveryplayManager.Instance.HasRecorded())
				{
					replayLabel.text = "replay!";
					// Turns the pulse on only when a clip exists.
					if(recordedRoot.GetComponent<SinScale>().enabled == false)
					{
						recordedRoot.GetComponent<SinScale>().enabled = true;
					}
				}
				else
				{
					replayLabel.text = "replays!";
					if(recordedRoot.GetComponent<SinScale>().enabled == true)
					{
						recordedRoot.GetComponent<SinScale>().enabled = false;
					}
					// Resets the size so the button does not keep the scale it had when the pulse
					// stopped.
					recordedRoot.transform.localScale = Vector3.one;
				}
			}
			else if(GameStateHelper.State == GameStateHelper.GameViewActive)
			{
				if(EveryplayManager.Instance.IsReady() == true)
				{
					if(recordedRoot.activeSelf == true)
					{
						recordedRoot.SetActive(false);
					}
					if(recRoot.activeSelf == false)
					{
						recRoot.SetActive(true);
					}
					
					// The camera icon and rec indicator are never shown together.
					if(Everyplay.IsRecording() == false)
					{
						if(rec.activeSelf == true)
						{
							rec.SetActive(false);
						}
						if(videoCam.activeSelf == false)
						{
							videoCam.SetActive(true);
						}
					}
					else
					{
						if(rec.activeSelf == false)
						{
							rec.SetActive(true);
						}
						if(videoCam.activeSelf == true)
						{
							videoCam.SetActive(false);
						}
					}
				}
				else
				{
					hide = true;
				}
			}
			else
			{
				hide = true;
			}
		}
		else
		{
			hide = true;
		}
		
		if(hide == true)
		{
			if(recordedRoot.activeSelf == true)
			{
				recordedRoot.SetActive(false);
			}
			if(recRoot.activeSelf == true)
			{
				recRoot.SetActive(false);
			}
		}
	}
	
	void CamPressed()
	{
		// Stopping through the manager is what marks the clip for replay.
		if(Everyplay.IsRecording() == false)
		{
			EveryplayManager.Instance.StartRecording();
		}
		else
		{
			EveryplayManager.Instance.StopRecording();
		}
	}
	
	void ReplayPressed()
	{
		EveryplayManager.Instance.Show();
	}
}
