using UnityEngine;

/// <summary>
/// Sample script to receive input from KInputField.
/// </summary>
public class BrinotraManager : MonoBehaviour 
{
	public BrinotraManager () {
	}
	
	void Start () {
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// Only logs the pair; nothing is stored.
	/// </summary>
	public void ValueEntered (string key, string val)  {
		Debug.Log("ValueEntered key: " + key + ", value: " + val);
	}
}
