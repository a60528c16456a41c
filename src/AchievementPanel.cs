/*
 * Builds and shows the achievement list. ShowAchievements waits on Initialize, which destroys the
 * old rows, clones the template once per managed achievement, names each clone by state and
 * updates the completed count label. It then hides the template and asks the grid to reposition
 * before the root is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementPanel : MonoBehaviour
{
	private List<AchievementPanelObject> objects = new List<AchievementPanelObject>();
	public GameObject root;
	public AchievementPanelObject template;
	public UILabel openLabel;
	
	public static AchievementPanel Instance;
	
	private void Awake()
	{
		Instance = this;
	}
	
	private void Start()
	{
		gameObject.SetActive(false);
		root.SetActive(false);
	}
	
	private IEnumerator Initialize()
	{
		if(AchievementManager.Instance == null)
			yield break;
		
		
		foreach(AchievementPanelObject apo in objects)
		{
			Destroy(apo.gameObject);
		}
		objects.Clear();

		// Destroy takes effect at the end of the frame, so waiting one frame clears the old rows
		// before the new ones are created.
		yield return null;

		int i = 0;
		int complete = 0;
		foreach(AchievementBase ach in AchievementManager.Instance.achievements)
		{
			AchievementPanelObject panelObject = Instantiate(template) as AchievementPanelObject;
			panelObject.achievement = ach;
			panelObject.gameObject.SetActive(true);
			panelObject.transform.parent = template.transform.parent;
			panelObject.transform.position = template.transform.position;
			panelObject.transform.localScale = Vector3.one;
			
			// The name prefix encodes state: completed rows get "000", in-progress rows get "00"
			// plus 1000 minus the step, and others get "0". For example, currentStep 3 yields
			// "00997" followed by the name.
			string newName = "0" + i + ach.name;
			if(ach.completed)
			{
				newName = "000" + i + ach.name;
				complete++;
			}
			else if(ach.currentStep > 0)
			{
				newName = "00" + (1000-ach.currentStep) + ach.name;
			}
			
			panelObject.gameObject.name = newName;
			
			objects.Add(panelObject);
			i++;
		}
		
		openLabel.text = complete + "/" + i;
		
		yield return null;

		template.gameObject.SetActive(false);
		template.transform.parent.GetComponent<UIGrid>().repositionNow = true;

		yield return null;
	}
	
	private void Update()
	{
	}
	
	public void ShowAchievements()
	{
		StartCoroutine(ShowRoutine());
	}
	
	private IEnumerator ShowRoutine()
	{
		yield return StartCoroutine(Initialize());
		root.SetActive(true);
	}
	
	private void ClosePressed()
	{
		root.SetActive(false);
	}
}
