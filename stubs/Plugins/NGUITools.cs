// Stand-in for NGUI's NGUITools helpers: SetActive and the UI sound volume.
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;

	/// <summary>
	/// Volume of NGUI's UI sounds, 0 (muted) to 1.
	/// </summary>
	public static float soundVolume
	{
		get { return mSoundVolume; }
		set { mSoundVolume = Mathf.Clamp01(value); }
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
