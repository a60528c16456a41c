/*
 * Fills one leaderboard row from a player profile with the player's name and total stars. It maps
 * the profile's clientId to a user id through AzureManager and starts a coroutine that loads that
 * user's picture into pic. Update switches pic on and off as the row moves past topLimit and
 * downLimit.
 */
using UnityEngine;

public class HighScoreObject : MonoBehaviour 
{
	public GameObject root;
	public GameObject pic;
	public UILabel nameLabel;
	public UILabel starsLevel;
	public UILabel starsLevelAll;
	public Transform topLimit;
	public Transform downLimit;
	
	void Start () {
	}
	
	void Update () {
		if(transform.position.y < topLimit.position.y && pic.activeSelf)
		{
			pic.SetActive(false);
		}
		if(transform.position.y > downLimit.position.y && pic.activeSelf)
		{
			pic.SetActive(false);
		}
		
		if(!pic.activeSelf)
		{
			if(transform.position.y <= topLimit.position.y)
			{
				if(transform.position.y >= downLimit.position.y)
				{
					pic.SetActive(true);
				}
			}
		}
	}
	
	
	public void Initialize(DukePlayerProfile profile)
	{
		// show
		transform.localScale = Vector3.one;
		 
		// image, namen, stars
		nameLabel.text = profile.playerName;
		starsLevelAll.text = profile.stars + "";
		
		string id = AzureManager.Instance.GetUserId(profile.clientId);
		
		// Only OutOfMemoryException is caught here; any other exception propagates.
		try
		{
			StartCoroutine(FacebookManager.Instance.GetUserPicture(id, pic, 50, 50));
		}
		catch(System.OutOfMemoryException ex)
		{
			Debug.Log ("OutOfMemoryException: " + ex);
		}
	}
}
