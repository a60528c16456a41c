/*
 * Shows the Facebook login button only while the player is logged out and AzureManager's probe
 * found a connection, checking both every frame and switching the root object together with this
 * object's collider. LoginPressed gives the blocker object to FacebookManager before starting its
 * login.
 */
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour {

    public GameObject root;
    public GameObject blocker;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (FB.IsLoggedIn){

            if (root.activeSelf){
                root.SetActive(false);
            }

            if (collider.enabled){
                collider.enabled = false;
            }

        }
        else {

            if (AzureManager.Instance != null && AzureManager.Instance.thereWasInternet){

                if (!root.activeSelf){
                    root.SetActive(true);
                    collider.enabled = true;
                }
            }

            else {

                if (root.activeSelf){
                    root.SetActive(false);
                    collider.enabled = false;
                }

            }
        }
	}

    void LoginPressed(){
        FacebookManager.Instance.blocker = blocker;
        FacebookManager.Instance.Login();
    }
}
