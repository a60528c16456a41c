// Stand-in for NGUI's NGUITools helpers: SetActive and the UI sound volume.
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;
	static bool mLoaded;

	/// <summary>
	/// Volume of NGUI's UI sounds, 0 (muted) to 1: the player prefs' "Sound" (1 if unset) until set.
	/// </summary>
	public static float soundVolume
	{
		get
		{
			if (!mLoaded)
			{
				mLoaded = true;
				mSoundVolume = PlayerPrefs.GetFloat("Sound", 1f);
			}
			return mSoundVolume;
		}
		set { mLoaded = true; mSoundVolume = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Activates or deactivates the object (and so everything under it).
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}
}
