// Stand-in for NGUI's UIButtonActivate: a click on the button sets its target active (state true)
// or inactive. The player's `click BUTTON OnClick` is that click.
using UnityEngine;

public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if (target != null) NGUITools.SetActive(target, state);
	}
}
