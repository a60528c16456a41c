/*
 * Shows root, blocking touches, while a Chartboost impression is visible, and hides it otherwise,
 * checked every frame.
 */
using UnityEngine;
using ChartboostSDK;

public class TouchBlocker : MonoBehaviour {
	public GameObject root;
	void Start () {
		root.SetActive(false);
	}
	
	void Update () {
		if(Chartboost.isImpressionVisible()){
			if(!root.activeSelf){
				root.SetActive(true);
			}
		}else if(root.activeSelf){
			root.SetActive(false);
		}
	}
}
