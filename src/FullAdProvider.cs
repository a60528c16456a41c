using UnityEngine;

/// <summary>
/// A source of full-screen ads for AdManagerMelterio. The base has no ads: it never has one
/// cached, so the manager passes it by; providers override what their service does.
/// </summary>
public class FullAdProvider : MonoBehaviour
{
	public virtual void Start()
	{
	}
	
	public virtual void ShowAd()
	{
		Debug.Log(GetType().Name + " ShowAd");
	}
	
	public virtual void CacheAd()
	{
		Debug.Log(GetType().Name + " CacheAd");
	}
	
	public virtual bool HasCachedAd()
	{
		return false;
	}
	
	protected void AdClosed()
	{
		Debug.Log(GetType().Name + " ad closed");
	}
	
	protected void AdClicked()
	{
		Debug.Log(GetType().Name + " ad clicked");
	}
}
