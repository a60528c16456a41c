// Stand-in for the Everyplay recording SDK: it "records" when asked (IsRecording is true between StartRecording and StopRecording) and raises its events; nothing is captured, uploaded or shown.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public delegate void ReadyForRecordingDelegate(bool enabled);
	public delegate void RecordingStartedDelegate();
	public delegate void RecordingStoppedDelegate();
	public delegate void UploadDidProgressDelegate(int videoId, float progress);
	public delegate void UploadDidCompleteDelegate(int videoId);

	static ReadyForRecordingDelegate readyForRecording;
	static bool recording;
	static bool hasRecording;
	static float recordingStartedAt;

	/// <summary>
	/// Metadata given with SetMetadata, for the recording being made or just made.
	/// </summary>
	public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();

	/// <summary>
	/// The service is ready at once: a listener added here is told ready = true as it subscribes.
	/// </summary>
	public static event ReadyForRecordingDelegate ReadyForRecording
	{
		add
		{
			readyForRecording += value;
			if (value != null)
			{
				value(IsRecordingSupported());
			}
		}
		remove
		{
			readyForRecording -= value;
		}
	}

	public static event RecordingStartedDelegate RecordingStarted;
	public static event RecordingStoppedDelegate RecordingStopped;
	/// <summary>
	/// Never raised: nothing is uploaded.
	/// </summary>
	public static event UploadDidProgressDelegate UploadDidProgress;
	/// <summary>
	/// Never raised: nothing is uploaded.
	/// </summary>
	public static event UploadDidCompleteDelegate UploadDidComplete;

	public static bool IsRecordingSupported()
	{
		return true;
	}

	public static bool IsRecording()
	{
		return recording;
	}

	/// <summary>Nothing is recorded for real, so the memory setting changes nothing.</summary>
	public static void SetLowMemoryDevice(bool state)
	{
	}

	/// <summary>No length limit applies: recordings here are instant.</summary>
	public static void SetMaxRecordingMinutesLength(int minutes)
	{
	}

	public static void SetMetadata(string key, object value)
	{
		Metadata[key] = value;
	}

	/// <summary>
	/// Starts a recording (a new one clears the metadata) and raises RecordingStarted; does
	/// nothing while already recording.
	/// </summary>
	public static void StartRecording()
	{
		if (recording)
		{
			return;
		}
		recording = true;
		recordingStartedAt = Time.realtimeSinceStartup;
		Metadata.Clear();
		Debug.Log("Everyplay: recording started");
		RecordingStartedDelegate handler = RecordingStarted;
		if (handler != null)
		{
			handler();
		}
	}

	/// <summary>
	/// Ends the recording, keeps it as the last recording and raises RecordingStopped; does
	/// nothing when not recording.
	/// </summary>
	public static void StopRecording()
	{
		if (!recording)
		{
			return;
		}
		recording = false;
		hasRecording = true;
		Debug.Log("Everyplay: recording stopped after " + (Time.realtimeSinceStartup - recordingStartedAt) + " s");
		RecordingStoppedDelegate handler = RecordingStopped;
		if (handler != null)
		{
			handler();
		}
	}

	public static void PlayLastRecording()
	{
		Debug.Log(hasRecording ? "Everyplay: playing the last recording" : "Everyplay: no recording to play");
	}

	public static void Show()
	{
		Debug.Log("Everyplay: show");
	}

	public static void ShowWithPath(string path)
	{
		Debug.Log("Everyplay: show " + path);
	}
}
