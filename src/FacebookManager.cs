using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Facebook sign-in. Once initialized, or once a login succeeds, the user's name is read and the
/// mobile service is logged into with the user's access token.
/// </summary>
public class FacebookManager : MonoBehaviour {
	
	public static FacebookManager Instance;
	public bool isInit;
	/// <summary>
	/// Set by the login buttons; it covers the screen until the login has answered.
	/// </summary>
	public GameObject blocker;
	/// <summary>
	/// The signed-in user's "id", "firstName" and "lastName".
	/// </summary>
	public Dictionary<string, string> playerInfo = new Dictionary<string, string>();
	
	void Awake () {
		Instance = this;
	}
	
	public void InitFB () {
		FB.Init(OnInitComplete);
	}
	
	/// <summary>
	/// A user still signed in from before goes on as after a login.
	/// </summary>
	void OnInitComplete () {
		isInit = true;
		if(FB.IsLoggedIn) OnLoggedIn();
	}
	
	public void Login () {
		FB.Login("email,publish_actions", LoginCallback);
	}
	
	void LoginCallback (FBResult result) {
		blocker.SetActive(false);
		if(FB.IsLoggedIn) OnLoggedIn();
	}
	
	void OnLoggedIn () {
		FB.API("/me?fields=id,first_name,last_name", HttpMethod.GET, MeCallback);
	}
	
	void MeCallback (FBResult result) {
		if(result.Error != null) return;
		Dictionary<string, object> me = Json.Deserialize(result.Text) as Dictionary<string, object>;
		playerInfo["id"] = (string)me["id"];
		playerInfo["firstName"] = (string)me["first_name"];
		playerInfo["lastName"] = (string)me["last_name"];
		AzureManager.Instance.Login(FB.AccessToken);
	}
	
	/// <summary>
	/// The user's profile picture, width x height, goes on the renderer of go once it has arrived.
	/// </summary>
	public IEnumerator GetUserPicture (string id, GameObject go, int width, int height) {
		FBResult picture = null;
		FB.API("/" + id + "/picture?width=" + width + "&height=" + height, HttpMethod.GET, result => picture = result);
		while(picture == null) yield return null;
		if(picture.Error == null) go.renderer.material.mainTexture = picture.Texture;
	}
}
