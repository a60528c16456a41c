/*
 * Holds the task icon, label and explanation logic for a tool tutorial; its Update does nothing
 * and it never calls SetPhase. GeticonSprite picks a sprite name from the task. UpdateSprite uses
 * that name to choose the explanation text, sets the label, and shows the star sprite when the
 * task's completion is exactly 1. Bomb explosions only set bombPlanted.
 */
using UnityEngine;

public class Tutorial_Tools : TutorialBase
{
	public const int PhaseWelcome = 5;
	public const int PhaseBriefing = 6;
	public const int PhaseBriefing2 = 7;

	// Tasks & Stars
	public const int PhaseTasks = 0;
	// TNT usage
	public const int PhaseTntUsage = 1;
	// Restocking
	public const int PhaseRestocking = 2;
	// Upgrading
	public const int PhaseUpgrading = 3;
	// Hints
	public const int PhaseHints = 4;

	public UISprite taskSprite;
	public GameObject starSprite;
	public UILabel taskLabel;
	public UILabel explText;
	public GameObject StartScene;

	PlayInfoStored firstLvlPlayInfo;
	PlayInfoStored sndLvlPlayInfo;
	/// <summary>
	/// Set true on any explosion, with no check of the game state, and reset only in Start.
	/// </summary>
	bool bombPlanted;

	public string explTimed;
	public string explBask;
	public string explRag;
	public string explDemol;
	public string explTool;

	// Use this for initialization
	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");

		bombPlanted = false;
	}

	void OnBombExplode(NotificationCenter.Notification n)
	{
		bombPlanted = true;
	}

	// Update is called once per frame
	void Update()
	{
	}

	public string GeticonSprite(TaskBase tk)
	{
		string result = "taskIcon_star";

		if (tk.toolname == ToolName.None)
		{
			if (tk is TaskObjectGoal)
			{
				TaskObjectGoal task = tk as TaskObjectGoal;
				if (task.objectTaskPrefabName == "RagDoll")
				{
					result = "toolIcon_ragdoll";
				}
				if (task.objectTaskPrefabName == "Basketball")
				{
					result = "toolIcon_basketball";
				}
			}
			else if (tk.percentLimit > 0)
			{
				result = "toolIcon_star";
			}
		}
		else
		{
			ToolStatus ts = ToolStatus.GetToolStatus(tk.toolname);

			result = ToolStatus.GetIconName(ts);
		}

		if (tk.timeLimit > 0)
		{
			result = "toolIcon_watch";
		}

		return result;
	}

	/// <summary>
	/// The label ends as the time text if there is a time limit, otherwise xN for a tool count,
	/// otherwise a percentage such as 80% for a percent task.
	/// </summary>
	public void UpdateSprite(TaskBase tb)
	{
		string spritename = GeticonSprite(tb);

		if (spritename == "toolIcon_watch")
		{
			explText.text = explTimed;
		}
		else if (spritename == "toolIcon_star")
		{
			explText.text = explDemol;
		}
		else if (spritename == "toolIcon_ragdoll")
		{
			explText.text = explRag;
		}
		else if (spritename == "toolIcon_basketball")
		{
			explText.text = explBask;
		}
		else
		{
			explText.text = explTool;
		}

		taskSprite.spriteName = spritename;

		// Reset before the optional nudge below, so repeated calls don't move the sprite further
		// each time.
		taskSprite.gameObject.transform.localPosition = new Vector3(-1.64f, 6.8f, 0.0f);
		if (tb.toolname == ToolName.None)
		{
			if (tb is TaskObjectGoal)
			{
				taskLabel.text = string.Empty;
			}
			else if (tb.percentLimit > 0)
			{
				taskLabel.text = tb.percentLimit + "%";
			}
		}

		// Tool count overrides the percent label set above; a tool task with a count of 0 is cleared.
		if (tb.toolcount > 0)
		{
			taskLabel.text = "x" + tb.toolcount;
		}
		else if (tb.toolname != ToolName.None)
		{
			taskLabel.text = string.Empty;
		}

		if (tb.timeLimit > 0)
		{
			taskLabel.text = tb.GetFullTimeText();
		}

		if (taskLabel.text == string.Empty)
		{
			taskSprite.gameObject.transform.Translate(0.0f, -0.01f, 0.0f);
		}

		// Only a completion of exactly 1.0 shows the star; any smaller value hides it.
		if (tb.completion == 1.0f)
		{
			starSprite.SetActive(true);
		}
		else
		{
			starSprite.SetActive(false);
		}
	}
}
