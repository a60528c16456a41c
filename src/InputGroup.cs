using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a demo script showing how you could instantiate a group of KInputFields without having to set them up manually each time.
/// </summary>

[ExecuteInEditMode]
public class InputGroup : MonoBehaviour {
	public string keyPrefix = string.Empty;
	public string labelPrefix = string.Empty;
	public bool createGroup = false;
	public int count = 0;
	public GameObject inputTemplate = null;
	public List<GameObject> createdObjects = null;
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Rebuilds the group: destroys the earlier instances, then makes count copies of the template
	/// under this object. createdObjects must not be null.
	/// </summary>
	void CreateGroup() {
		// first delete any groups we already made
		foreach (GameObject go in createdObjects) {
			DestroyImmediate(go);
		}
		createdObjects.Clear();

		for (int i = 0; i < count; i++) {
			GameObject obj = Instantiate(inputTemplate) as GameObject;
			obj.SetActive(true);
			obj.transform.parent = transform;
			obj.transform.localScale = Vector3.one;
			KInputField input = obj.GetComponent<KInputField>();
			// Keys count from zero and labels from one, so prefixes "k" and "Q" give key "k0" with
			// label "Q1".
			input.valueKey = keyPrefix + string.Empty + i.ToString();
			input.label.text = labelPrefix + string.Empty + (i + 1).ToString();
			createdObjects.Add(obj);
		}
	}

	// Update is called once per frame
	void Update () {
		// Ticking createGroup in the inspector runs one rebuild and clears the flag.
		// ExecuteInEditMode lets this happen in the editor too.
		if (createGroup) {
			createGroup = false;
			CreateGroup();
		}
	}
}
