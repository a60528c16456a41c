/*
 * Shows the leaderboard for the duke's current level. Show hides an open TaskPanel and remembers
 * it, then runs Initialize. Initialize destroys the old rows, sorts AzureManager's player list by
 * stars and clones the template for at most 20 players. It then asks the UIGrid to lay them out.
 * ClosePressed hides the panel and reopens TaskPanel only if Show hid it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HighScorePanel : MonoBehaviour 
{
	public GameObject root;
	public HighScoreObject scoreTemplate;
	public UILabel levelLabel;
	
	MapLevel currentLevel;
	
	List<HighScoreObject> scoreObjects = new List<HighScoreObject>();
	/// <summary>
	/// Set only when Show hid the task panel.
	/// </summary>
	bool showTaskPanel = false;
	public Transform topTrans;
	public GameObject bg;
	
	void Start () 
	{
		root.SetActive(false);
	}
	
	void Update () 
	{
	}
	
	void ClosePressed()
	{
		bg.SetActive(false);
		root.SetActive(false);
		if(showTaskPanel == true)
		{
			showTaskPanel = false;
			TaskPanel.Instance.root.SetActive(true);
		}
	}
	
	public void MapObjectPressed(GameObject go)
	{
		
	}
	
	void Show()
	{
		if(TaskPanel.Instance.root.activeSelf == true)
		{
			showTaskPanel = true;
			TaskPanel.Instance.root.SetActive(false);
		}
		
		currentLevel = MapManager.Instance.duke.currentLevel;
		StartCoroutine(Initialize());
	}
	
	IEnumerator Initialize()
	{
		levelLabel.text = "L" + (currentLevel.levelNum+1);
		// destroy old
		foreach(HighScoreObject hso in scoreObjects)
		{
			GameObject.Destroy(hso.gameObject);
		}
		// Cleared after destroying, so the list holds only live rows.
		scoreObjects.Clear();
		
		// show
		bg.SetActive(true);
		root.SetActive(true);
		
		// create new
		List<DukePlayerProfile> ldatas = AzureManager.Instance.allPlayers;
		// Sorts the shared list in place, highest stars first.
		AzureManager.Instance.allPlayers.Sort((l1,l2) => l2.stars.CompareTo(l1.stars));
		int i = 1;
		foreach(DukePlayerProfile dl in AzureManager.Instance.allPlayers)
		{
			HighScoreObject hso = GameObject.Instantiate(scoreTemplate) as HighScoreObject;
			// The clone is activated explicitly because the template is deactivated after the
			// first build.
			hso.gameObject.SetActive(true);
			hso.transform.parent = scoreTemplate.transform.parent;
			hso.transform.position = scoreTemplate.transform.position;
			
			// Zero-padded rank: i=7 gives "007" and i=12 gives "012", so names of equal length
			// compare in rank order.
			string n12 = "00" + i;
			if(i >= 10) n12 = "0" + i;
			hso.gameObject.name = "" + n12;
			
			// create it
			hso.Initialize(dl);
			
			scoreObjects.Add (hso);
			// Stops after the twentieth row; an empty list creates no rows.
			if(i == 20) break;
			i++;
		}
		scoreTemplate.gameObject.SetActive(false);
		// Makes the grid lay out the new children.
		scoreTemplate.transform.parent.GetComponent<UIGrid>().repositionNow = true;
		yield return null;
	}
}
