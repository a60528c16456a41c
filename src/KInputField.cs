using UnityEngine;

/// <summary>
/// This is a demo script showing how an input group could be used to get user input.
/// </summary>
public class KInputField : MonoBehaviour 
{
	private BrinotraManager _manager;
	public string valueKey;		// Key identified for the inputted value
	public UILabel label;			// Shows what this input field expects
	
	/// <summary>
	/// Walks up from this transform to the nearest BrinotraManager and caches it. Returns null when
	/// no ancestor has one.
	/// </summary>
	public BrinotraManager GetManager () {
		if (_manager == null) {
			Transform current = this.transform;
			while (current != null) {
				BrinotraManager newManager = current.gameObject.GetComponent<BrinotraManager>();
				if (newManager != null) {
					_manager = newManager;
					break;
				} else {
					current = current.parent;
				}
			}
		}
		return _manager;
	}
	
	/// <summary>
	/// A manager must exist above this field, or the call fails.
	/// </summary>
	private void OnSubmit(string input) {
		BrinotraManager manager = GetManager();
		manager.ValueEntered(valueKey, input);
	}
	
	void Start () {
	}
	
	void Update () 
	{
	}
}
