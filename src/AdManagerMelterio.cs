using UnityEngine;

/// <summary>
/// Shows a full-screen ad every interval level ends, from the first of its providers that has one
/// cached. The interval starts at XmlValues' MinAdInterval, goes down by AdIntervalDecreasePerStartup
/// at each start-up and by AdIntervalDecreasePerShow after each ad shown, never below MinAdInterval.
/// The interval and the level ends since the last ad are kept in PlayerPrefs.
/// </summary>
public class AdManagerMelterio : MonoBehaviour
{
	public static AdManagerMelterio Instance;
	
	public bool isLandscape = true;
	public string gameCode = "jod";
	/// <summary>
	/// Asked in this order.
	/// </summary>
	public FullAdProvider[] providers;
	
	static bool startedUp;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// The first manager of a run of the app counts as the start-up, not each scene's.
	/// </summary>
	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
		if(!startedUp)
		{
			startedUp = true;
			OnStartUp();
		}
	}
	
	public float interval
	{
		get { return PlayerPrefs.GetFloat("adInterval", XmlValues.Instance.MinAdInterval); }
		set { PlayerPrefs.SetFloat("adInterval", Mathf.Max(value, XmlValues.Instance.MinAdInterval)); }
	}
	
	public int levelEnds
	{
		get { return PlayerPrefs.GetInt("adLevelEnds", 0); }
		set { PlayerPrefs.SetInt("adLevelEnds", value); }
	}
	
	void OnLevelCompleted()
	{
		ShowAd();
	}
	
	/// <summary>
	/// A level has ended. From the interval-th on, an ad shows if a provider has one; if none has,
	/// the next level end tries again.
	/// </summary>
	public void ShowAd()
	{
		levelEnds++;
		if(levelEnds < interval)
			return;
		foreach(FullAdProvider provider in providers)
		{
			if(provider.HasCachedAd())
			{
				provider.ShowAd();
				levelEnds = 0;
				interval -= XmlValues.Instance.AdIntervalDecreasePerShow;
				return;
			}
		}
	}
	
	public void OnStartUp()
	{
		interval -= XmlValues.Instance.AdIntervalDecreasePerStartup;
	}
	
	public void ResetInterval()
	{
		interval = XmlValues.Instance.MinAdInterval;
	}
	
	public void IncreaseInterval(float amount)
	{
		interval += amount;
	}
}
