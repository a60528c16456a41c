// Stand-in for NGUI's UIButtonMessage: a click on the button's collider sends functionName to the
// target, with the button's own GameObject as the argument. The player's `click BUTTON OnClick`
// is that click.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
