// Stand-in for the audio toolkit (AudioController, AudioObject, AudioCategory, AudioItem, AudioSubItem): nothing sounds, but every play is logged and kept in AudioController.PlayLog, and each AudioObject runs for its clip's length in real time.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of audio items sharing a volume, e.g. "Music" and "SFX".
/// </summary>
public class AudioCategory
{
	public string Name;
	public float Volume = 1f;

	public AudioCategory(string name)
	{
		Name = name;
	}
}

/// <summary>
/// One clip variant of an audio item. Without a Clip the item lasts
/// AudioController.DefaultClipLength seconds.
/// </summary>
public class AudioSubItem
{
	public AudioClip Clip;
	public bool RandomStartPosition;
	public float Volume = 1f;
}

/// <summary>
/// What an audio id names: its category, whether it loops, and its sub-items.
/// </summary>
public class AudioItem
{
	public string Name;
	public AudioCategory category;
	public bool Loop;
	public float Volume = 1f;
	public AudioSubItem[] subItems = new AudioSubItem[] { new AudioSubItem() };

	public AudioItem(string name, AudioCategory itemCategory)
	{
		Name = name;
		category = itemCategory;
	}
}

/// <summary>
/// One playing (or waiting, or paused) instance of an audio item, on its own GameObject named
/// after the audio id under the AudioController. It runs in real time, as sound does, and
/// removes itself when its clip ends (a looping item runs until stopped).
/// </summary>
public class AudioObject : MonoBehaviour
{
	public enum State
	{
		Waiting,
		Playing,
		Paused,
		Stopped,
	}

	public string audioID;
	public AudioItem audioItem;
	public AudioCategory category;
	public bool loop;
	/// <summary>
	/// Seconds played so far.
	/// </summary>
	public float playTime;
	public State state = State.Waiting;

	float mVolume = 1f;
	float mClipLength;
	float startDelay;
	float fadeOutLeft = -1f;
	float fadeOutLength;
	float volumeBeforeFade;
	float lastRealTime;

	public float volume
	{
		get { return mVolume; }
		set { mVolume = value; }
	}

	public float clipLength
	{
		get { return mClipLength; }
	}

	/// <summary>
	/// Seconds until this object has finished: what is left of its clip plus any wait before it
	/// starts (a looping object never finishes on its own).
	/// </summary>
	public float timeLeft
	{
		get
		{
			if (state == State.Stopped)
			{
				return 0f;
			}
			return (state == State.Waiting ? startDelay : 0f) + Mathf.Max(mClipLength - playTime, 0f);
		}
	}

	internal void Setup(string id, AudioItem item, AudioCategory itemCategory, bool looping, float itemVolume, float delay, float startTime)
	{
		audioID = id;
		audioItem = item;
		category = itemCategory;
		loop = looping;
		mVolume = itemVolume;
		AudioSubItem sub = item.subItems != null && item.subItems.Length > 0 ? item.subItems[Random.Range(0, item.subItems.Length)] : null;
		mClipLength = sub != null && sub.Clip != null && sub.Clip.length > 0f ? sub.Clip.length : AudioController.DefaultClipLength;
		playTime = Mathf.Clamp(startTime, 0f, mClipLength);
		if (sub != null && sub.RandomStartPosition)
		{
			playTime = Random.Range(0f, mClipLength);
		}
		startDelay = Mathf.Max(delay, 0f);
		state = startDelay > 0f ? State.Waiting : State.Playing;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public bool IsPlaying()
	{
		return state == State.Playing || state == State.Waiting;
	}

	public bool IsPaused()
	{
		return state == State.Paused;
	}

	public void Pause()
	{
		if (state == State.Playing || state == State.Waiting)
		{
			state = State.Paused;
		}
	}

	public void Play()
	{
		Play(0f);
	}

	/// <summary>
	/// Starts (or resumes, if paused) after delay seconds.
	/// </summary>
	public void Play(float delay)
	{
		if (state == State.Stopped)
		{
			return;
		}
		startDelay = Mathf.Max(delay, 0f);
		state = startDelay > 0f ? State.Waiting : State.Playing;
		lastRealTime = Time.realtimeSinceStartup;
	}

	public void Stop()
	{
		if (state == State.Stopped)
		{
			return;
		}
		state = State.Stopped;
		AudioController.Forget(this);
		if (this != null)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Fades the volume to nothing over fadeOutLength seconds, then stops.
	/// </summary>
	public void Stop(float fadeOutLength)
	{
		if (fadeOutLength <= 0f || state != State.Playing)
		{
			Stop();
			return;
		}
		this.fadeOutLength = fadeOutLength;
		fadeOutLeft = fadeOutLength;
		volumeBeforeFade = mVolume;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = now - lastRealTime;
		lastRealTime = now;
		if (state == State.Waiting)
		{
			startDelay -= delta;
			if (startDelay > 0f)
			{
				return;
			}
			delta = -startDelay;
			startDelay = 0f;
			state = State.Playing;
		}
		if (state != State.Playing)
		{
			return;
		}
		playTime += delta;
		if (fadeOutLeft >= 0f)
		{
			fadeOutLeft -= delta;
			mVolume = volumeBeforeFade * Mathf.Clamp01(fadeOutLeft / fadeOutLength);
			if (fadeOutLeft <= 0f)
			{
				Stop();
				return;
			}
		}
		if (playTime >= mClipLength)
		{
			if (loop && mClipLength > 0f)
			{
				playTime %= mClipLength;
			}
			else
			{
				Stop();
			}
		}
	}
}

/// <summary>
/// Plays audio items by id. The items and categories are made on first mention (an id played
/// with Play lands in "SFX", one played with PlayMusic in "Music" and loops); a scene can set an
/// item's Loop, Clip or category through GetAudioItem before playing it. Each play writes a
/// Debug.Log line and is added to PlayLog.
/// </summary>
public class AudioController : MonoBehaviour
{
	/// <summary>
	/// How long an item without a clip plays, in seconds.
	/// </summary>
	public static float DefaultClipLength = 1f;

	/// <summary>
	/// Every audio id played (Play, PlayAfter, PlayMusic), in order.
	/// </summary>
	public static readonly List<string> PlayLog = new List<string>();

	static AudioController instance;
	static float globalVolume = 1f;
	static readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
	static readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
	static readonly List<AudioObject> playing = new List<AudioObject>();
	static AudioObject currentMusic;

	static AudioController()
	{
		categories["Music"] = new AudioCategory("Music");
		categories["SFX"] = new AudioCategory("SFX");
	}

	static AudioController Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AudioController");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AudioController>();
			}
			return instance;
		}
	}

	public static AudioObject Play(string audioID)
	{
		return Play(audioID, 1f, 0f, 0f);
	}

	public static AudioObject Play(string audioID, float volume)
	{
		return Play(audioID, volume, 0f, 0f);
	}

	public static AudioObject Play(string audioID, float volume, float delay, float startTime)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null)
		{
			return null;
		}
		return Launch(audioID, item, item.category, item.Loop, volume, delay, startTime, "");
	}

	/// <summary>
	/// Plays audioID once playsAfter has finished (plus deltaDspTime seconds); if playsAfter is
	/// gone or loops, after deltaDspTime only.
	/// </summary>
	public static AudioObject PlayAfter(string audioID, AudioObject playsAfter, double deltaDspTime, float volume, float startTime)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null)
		{
			return null;
		}
		float wait = (float)deltaDspTime;
		if (playsAfter != null && !playsAfter.loop)
		{
			wait += playsAfter.timeLeft;
		}
		return Launch(audioID, item, item.category, item.Loop, volume, wait, startTime, " after " + (playsAfter != null ? playsAfter.audioID : "nothing"));
	}

	/// <summary>
	/// Plays audioID as the music (category "Music", looping), stopping the music playing before.
	/// </summary>
	public static AudioObject PlayMusic(string audioID)
	{
		AudioItem item;
		if (!items.TryGetValue(audioID, out item))
		{
			item = new AudioItem(audioID, categories["Music"]);
			item.Loop = true;
			items[audioID] = item;
		}
		StopMusic();
		currentMusic = Launch(audioID, item, categories["Music"], true, 1f, 0f, 0f, " as music");
		return currentMusic;
	}

	public static void StopMusic()
	{
		if (currentMusic != null)
		{
			currentMusic.Stop();
		}
		currentMusic = null;
	}

	public static void Stop(string audioID)
	{
		foreach (AudioObject ao in playing.ToArray())
		{
			if (ao != null && ao.audioID == audioID)
			{
				ao.Stop();
			}
		}
	}

	public static void StopAll()
	{
		foreach (AudioObject ao in playing.ToArray())
		{
			if (ao != null)
			{
				ao.Stop();
			}
		}
		playing.Clear();
		currentMusic = null;
	}

	/// <summary>
	/// True while an object of audioID is playing or waiting to start (not when paused).
	/// </summary>
	public static bool IsPlaying(string audioID)
	{
		Prune();
		foreach (AudioObject ao in playing)
		{
			if (ao.audioID == audioID && ao.IsPlaying())
			{
				return true;
			}
		}
		return false;
	}

	public static AudioObject[] GetPlayingAudioObjects(bool includePausedAudio)
	{
		Prune();
		List<AudioObject> result = new List<AudioObject>();
		foreach (AudioObject ao in playing)
		{
			if (ao.IsPlaying() || (includePausedAudio && ao.IsPaused()))
			{
				result.Add(ao);
			}
		}
		return result.ToArray();
	}

	public static AudioObject[] GetPlayingAudioObjects()
	{
		return GetPlayingAudioObjects(false);
	}

	public static float GetGlobalVolume()
	{
		return globalVolume;
	}

	public static void SetGlobalVolume(float volume)
	{
		globalVolume = volume;
	}

	/// <summary>
	/// The category of that name, or null if there is none ("Music" and "SFX" always exist).
	/// </summary>
	public static AudioCategory GetCategory(string name)
	{
		AudioCategory c;
		return name != null && categories.TryGetValue(name, out c) ? c : null;
	}

	/// <summary>
	/// The item of that id, made in "SFX" (not looping, one sub-item without a clip) the first
	/// time the id is named.
	/// </summary>
	public static AudioItem GetAudioItem(string audioID)
	{
		if (string.IsNullOrEmpty(audioID))
		{
			Debug.LogWarning("AudioController: no audio id given");
			return null;
		}
		AudioItem item;
		if (!items.TryGetValue(audioID, out item))
		{
			item = new AudioItem(audioID, categories["SFX"]);
			items[audioID] = item;
		}
		return item;
	}

	static AudioObject Launch(string audioID, AudioItem item, AudioCategory category, bool loop, float volume, float delay, float startTime, string how)
	{
		AudioController host = Instance;
		GameObject go = new GameObject(audioID);
		go.transform.parent = host.transform;
		AudioObject ao = go.AddComponent<AudioObject>();
		ao.Setup(audioID, item, category, loop, volume * item.Volume, delay, startTime);
		playing.Add(ao);
		PlayLog.Add(audioID);
		Debug.Log("AudioController: play " + audioID + how + (delay > 0f ? " in " + delay + " s" : "") + " (" + (category != null ? category.Name : "no category") + (loop ? ", looping" : ", " + ao.clipLength + " s") + ")");
		return ao;
	}

	internal static void Forget(AudioObject ao)
	{
		playing.Remove(ao);
		if (currentMusic == ao)
		{
			currentMusic = null;
		}
	}

	static void Prune()
	{
		playing.RemoveAll(ao => ao == null || ao.state == AudioObject.State.Stopped);
	}
}
