/*
 * Posts an OnToolDeselected notification with its toolname and the parent's Bomb, then deactivates
 * the parent object; the other methods are empty.
 */
using UnityEngine;

public class ToolDeselector : MonoBehaviour {

    public ToolName toolname;

	// Use this for initialization
	void Start () {

    }

    void OnEnable()
    {
    }

    public void Initialize(GameObject go)
    {
    }

	// Update is called once per frame
	void Update () {
	}

    public void ToolDeselected()
    {
        Bomb b = this.transform.parent.gameObject.GetComponent<Bomb>();       
        NotificationCenter.DefaultCenter.PostNotification(this, "OnToolDeselected", iTween.Hash("toolname",toolname, "bomb", b));
       
        transform.parent.gameObject.SetActive(false);
    }
}
