/*
 * Connects the Everyplay video recorder to the game's level flow. Awake registers the singleton
 * and subscribes to Everyplay's events, and Start subscribes to level notifications by name.
 * Recording starts and stops through StartRecording and StopRecording, and hasRecorded decides
 * whether Show replays the last clip or opens Everyplay's general view. Starting a recording
 * clears videoId and videoHintPossible. A finished upload stores the new videoId and, when hints
 * are enabled, asks AzureManager to save level data.
 */
using UnityEngine;

public class EveryplayManager : MonoBehaviour 
{
	/// <summary>
	/// Set only by a true ready callback and never cleared, so one ready event is enough for
	/// IsReady.
	/// </summary>
	bool initDone = false;
	public bool recordHints;
	public bool videoHintPossible;
	public static EveryplayManager Instance;
	/// <summary>
	/// True only after StopRecording ended a live recording; cleared on level start, level reset
	/// and upload completion.
	/// </summary>
	bool hasRecorded = false;
	/// <summary>
	/// -1 means the current recording has no uploaded video yet.
	/// </summary>
	public int videoId = -1;
	
	void Awake ()
	{
		Instance = this;
		Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.RecordingStarted += RecordingStartedDelegate;
		Everyplay.RecordingStopped += RecordingStoppedDelegate;
		Everyplay.UploadDidProgress += UploadDidProgressDelegate;
		Everyplay.UploadDidComplete += UploadDidCompleteDelegate;
	}
	
	void Start ()
	{
		// Each string matches the name of a handler below.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelStarted");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
	}
	
	void OnDestroy ()
	{
		try
		{
			Everyplay.ReadyForRecording -= OnReadyForRecording;
			Everyplay.RecordingStarted -= RecordingStartedDelegate;
			Everyplay.RecordingStopped -= RecordingStoppedDelegate;
			Everyplay.UploadDidProgress -= UploadDidProgressDelegate;
			Everyplay.UploadDidComplete -= UploadDidCompleteDelegate;
		}
		catch(System.Exception)
		{
		}
	}
	
	public void UploadDidProgressDelegate(int videoId, float progress)
	{
		Debug.Log("Everyplay UploadComplete " + videoId + " progress: " + progress);
	}
	
	public void UploadDidCompleteDelegate(int videoId)
	{
		Debug.Log("Everyplay UploadComplete " + videoId + " hintPossible " + videoHintPossible);
		// The id is stored before the recordHints check, so it is kept even when hints are off.
		this.videoId = videoId;
		hasRecorded = false;
		if(recordHints == false)
		{
			return;
		}
		// SetLevelData runs only when all three hold: a hint is allowed, AzureManager exists and
		// internet was seen.
		if(videoHintPossible && AzureManager.Instance != null && AzureManager.Instance.thereWasInternet)
		{
			AzureManager.Instance.SetLevelData();
		}
	}
	
	public void RecordingStartedDelegate()
	{
		Debug.Log("Recording was started");
		// Each new recording starts with no hint permission and no video id.
		videoHintPossible = false;
		videoId = -1;
	}
	
	public void RecordingStoppedDelegate()
	{
		Debug.Log("Recording ended");
		// Sends levelNum plus one: levelNum 4 is stored as "5".
		Everyplay.SetMetadata("level", (MapManager.Instance.GetCurrentLevel().levelNum + 1).ToString());
	}
	
	public void OnReadyForRecording(bool ready)
	{
		Debug.Log("OnReadyForRecording " + ready + "  " + gameObject);
		if(ready == true)
		{
			initDone = true;
		}
	}
	
	public bool IsReady()
	{
		// An unsupported device reports not ready even after the ready event.
		if(Everyplay.IsRecordingSupported() == false)
		{
			return false;
		}
		return initDone;
	}
	
	void Update ()
	{
	}
	
	void OnResetLevel()
	{
		if(Everyplay.IsRecording() == true)
		{
			// Stops without setting hasRecorded, so a reset level offers no replay.
			Everyplay.StopRecording();
		}
		hasRecorded = false;
	}
	
	public void StartRecording()
	{
		Debug.Log("EveryplayManager StartRecording isSupported: " + Everyplay.IsRecordingSupported());
		Everyplay.SetLowMemoryDevice(true);
		// Caps clips at two minutes.
		Everyplay.SetMaxRecordingMinutesLength(2);
		Everyplay.StartRecording();
	}
	
	public void Show()
	{
		if(HasRecorded())
		{
			Everyplay.PlayLastRecording();
		}
		else
		{
			Everyplay.Show();
		}
	}
	
	public void ShowHint(string videoId)
	{
		Debug.Log("ShowHint for videoId: " + videoId);
		// Id "123" opens the path "/videos/123".
		Everyplay.ShowWithPath("/videos/" + videoId);
	}
	
	void OnLevelCompleted()
	{
		StopRecording();
	}
	
	void OnLevelStarted()
	{
		hasRecorded = false;
	}
	
	public void StopRecording()
	{
		// hasRecorded changes only when a recording was running; calling this while idle does
		// nothing.
		if(Everyplay.IsRecording() == true)
		{
			Everyplay.StopRecording();
			hasRecorded = true;
		}
	}
	
	public bool HasRecorded()
	{
		return hasRecorded;
	}
}
