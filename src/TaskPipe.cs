/*
 * Builds one task icon per managed task from a template and shows a smiley or frowney when a task
 * completes or fails. Initialize destroys earlier icons before cloning new ones, and OnResetLevel
 * destroys them too. Both faces are hidden again on enable, disable and reset. The GameManager
 * property finds the scene's first GameManager once and caches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskPipe : MonoBehaviour {

	public UISprite pipeFill;

	public UISprite pipeInd;

	public GameObject taskUITemplate;

	public GameObject percentTaskTemplate;

	public UIGrid taskGrid;

	public GameObject meterContainer;

	GameManager m_gameManager;

	public GameObject smiley;
	public GameObject frowney;

	float currentScore;

	public List<GameObject> generatedIcons = new List<GameObject>();
	public float heightFactor = 393f;

	public void CreateObjectTaskUI(TaskBase t, int index)
	{
		// Each clone is parented here at zero local position and unit scale. The template is
		// hidden afterwards, and the clone is activated explicitly so it shows even though the
		// template is now inactive.
		GameObject uiObject = (GameObject)Instantiate(taskUITemplate, Vector3.zero, Quaternion.identity);
		TaskButton taskView = uiObject.GetComponent<TaskButton>();
		taskView.star.SetActive(false);
		taskView.task = t;
		taskView.taskIndex = index;
		uiObject.SetActive(true);
		
		uiObject.GetComponent<BoxCollider>().enabled = false;
		
		generatedIcons.Add(uiObject);

		uiObject.transform.parent = this.transform;
		uiObject.transform.localPosition = Vector3.zero;
		uiObject.transform.localScale = new Vector3(1f,1f,1f);

		taskView.task = t;

		taskUITemplate.gameObject.SetActive(false);
	}

	public void ActivateTaskButtons()
	{
		if(generatedIcons != null)
		{
			foreach(GameObject g in generatedIcons)
			{
				g.SetActive(true);
			}
		}
	}

	public void Initialize(TaskManager taskManager)
	{
		foreach(GameObject generated in generatedIcons)
		{
			Destroy(generated);
		}
		generatedIcons = new List<GameObject>();

		int i = 0;
		foreach(TaskBase t in taskManager.tasks)
		{
			t.isActive = false;
			// Only tasks with no completion yet are marked active, and each icon's index is its
			// position in taskManager.tasks.
			if(t.completion == 0)
			{
				t.isActive = true;
			}
			CreateObjectTaskUI(t, i);
			i++;

		}
	}

	public void RepositionGrid()
	{
	}

	protected GameManager GameManager
	{
		get
		{
			if(m_gameManager == null)
			{
				Object[] gameManagers = FindSceneObjectsOfType (typeof(GameManager));
				if (gameManagers.Length > 0 && gameManagers [0] is GameManager) {
					m_gameManager = gameManagers [0] as GameManager;
				}
			}
			return m_gameManager;
		}
	}

	public void OnTaskFailed(NotificationCenter.Notification n)
	{
		// Hint mode suppresses the face; this reads the static GameManager.Instance rather than
		// the cached property.
		if(GameManager.Instance.HintMode)
		{
			return;
		}

		frowney.SetActive(true);
	}

	public void OnTaskCompletionChange(NotificationCenter.Notification n)
	{
		if(GameManager.Instance.HintMode)
		{
			return;
		}

		smiley.SetActive(true);
	}

	void OnDisable()
	{
		smiley.SetActive(false);
		frowney.SetActive(false);
	}

	void OnEnable()
	{
		smiley.SetActive(false);
		frowney.SetActive(false);
	}

	void Start ()
	{
		currentScore = 0;
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTaskFailed");

		// Calling Update here performs the cached GameManager lookup right away.
		Update();
	}

	void OnResetLevel(NotificationCenter.Notification n)
	{
		smiley.SetActive(false);
		frowney.SetActive(false);
		currentScore = 0;
		foreach( GameObject generated in generatedIcons)
		{
			Destroy(generated);
		}
		generatedIcons.Clear();
	}
	
	void Update()
	{
		if(GameManager == null) return;
	}
}
