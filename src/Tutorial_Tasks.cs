/*
 * Chooses, every frame, which step of the in-game tutorial to show and passes that phase number to
 * SetPhase, with -1 meaning none. Update runs a chain of checks on game state, level number,
 * completed tutorial names, TNT stock and bills. Each later match overwrites the earlier one, so
 * the order of the checks sets their priority. For the first few levels it also fills in the task
 * icon, label and explanation text through GeticonSprite and UpdateSprite. A bomb explosion during
 * gameplay sets a flag that ends the TNT usage step, and a completed level calls OnTutorialEnd on
 * duke.
 */
using UnityEngine;

public class Tutorial_Tasks : TutorialBase
{
	public const int PhaseWelcome = 5;
	public const int PhaseBriefing = 6;
	public const int PhaseBriefing2 = 7;
	public const int PhaseCoinstore = 8;
	public const int PhaseAchievements = 9;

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
	// Sandbox
	public const int PhaseSandbox = 10;
	// Nodes
	public const int PhaseNodes = 11;
	// Level completed
	public const int PhaseLevelCompleted = 12;
	// Level failed
	public const int PhaseLevelFailed = 13;

	public UISprite taskSprite;
	public GameObject starSprite;
	public UILabel taskLabel;
	public UILabel explText;
	public GameObject StartScene;


	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static Tutorial_Tasks Instance;

	/// <summary>
	/// Play infos of the first two map levels, looked up lazily in Update and retried each frame
	/// while still null.
	/// </summary>
	PlayInfoStored firstLvlPlayInfo;
	PlayInfoStored sndLvlPlayInfo;
	/// <summary>
	/// Becomes true on the first explosion during gameplay and is reset only in Start; while it is
	/// false, level 0 shows the TNT usage step.
	/// </summary>
	bool endTaskTutorial;
	ToolStatus restockTS;

	public string explTimed;
	public string explBask;
	public string explRag;
	public string explDemol;
	public string explTool;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLevelCompleted");
		endTaskTutorial = false;
	}

	void OnBombExplode(NotificationCenter.Notification n)
	{
		if (GameStateHelper.State == GameStateHelper.GameViewActive)
			endTaskTutorial = true;
	}

	void OnLevelCompleted()
	{
		duke.OnTutorialEnd(null);
	}

	// Update is called once per frame
	void Update()
	{
		int newPhase = -1;
		// No play data, a level loaded from the editor, or a sandbox level hides the tutorial at
		// once.
		if (PlayInfos.Instance == null ||
			GameEvents.GetData("levelEditorLoadLevel") != null ||
			GameManager.Instance.IsSandboxLevel())
		{
			SetPhase(newPhase);
			return;
		}

		if (GameStateHelper.State == GameStateHelper.GameViewActive)
		{
			if (TutorialHelper.GetLevelNum() <= 3 && MapManager.Instance.GetCurrentLevel().starCount == 0)
			{
				TaskBase task = GameManager.Instance.GetTaskManager().GetTutorialTask(TutorialHelper.GetLevelNum());
				newPhase = PhaseTasks;

				// Level 0 shows TNT usage until a bomb has exploded, then falls back to the tasks
				// step.
				if (TutorialHelper.GetLevelNum() == 0 && endTaskTutorial == false)
					newPhase = PhaseTntUsage;

				if (TutorialHelper.GetLevelNum() == 1)
				{
					if (!TutorialManager.Instance.IsCompleted("nodes"))
						newPhase = PhaseNodes;
					else
						newPhase = -1; // disable this tutorial
					// Clearing the task skips the sprite update, because level 1 shows only the
					// nodes step or nothing.
					task = null;
				}

				if (task != null)
				{
					UpdateSprite(task);
				}
			}


			if (!TutorialManager.Instance.IsCompleted("restock"))
			{
				if (restockTS == null)
				{
					restockTS = ToolStatus.GetToolStatus(ToolName.Tnt);
				}

				// Restocking overrides the task steps when the TNT stock is used up, its toolbar
				// button exists and the player has bills to spend.
				if (restockTS != null &&
					restockTS.available <= 0 &&
					ToolPanel.Instance.GetButton(restockTS) != null &&
					PlayInfos.Instance.GetBills() > 0)
				{
					newPhase = PhaseRestocking;
				}
			}

			// Upgrading on level 4 and the coin store on level 6 are checked later, so they win
			// over restocking when both match.
			if (MapManager.Instance.currentLevel == 4 &&
				TutorialManager.Instance.IsCompleted("upgradeTnt") == false &&
				PlayInfos.Instance.GetBills() > 0)
			{
				newPhase = PhaseUpgrading;
			}

			if (MapManager.Instance.currentLevel == 6 &&
				TutorialManager.Instance.IsCompleted("coinstore") == false &&
				InAppManager.Instance != null &&
				InAppManager.Instance.IsReady())
			{
				newPhase = PhaseCoinstore;
			}
		}

		if (firstLvlPlayInfo == null)
		{
			string lvlName = MapManager.Instance.mapLevels[0].levelName;
			firstLvlPlayInfo = PlayInfos.Instance.GetPlayInfo(lvlName);
		}

		if (sndLvlPlayInfo == null)
		{
			string lvlName = MapManager.Instance.mapLevels[1].levelName;
			sndLvlPlayInfo = PlayInfos.Instance.GetPlayInfo(lvlName);
		}

		// Welcome on the map until the first level has completed tasks
		if (firstLvlPlayInfo == null || firstLvlPlayInfo.completedTasks.Count == 0)
		{
			if (GameStateHelper.State == GameStateHelper.MapViewActive)
			{
				newPhase = PhaseWelcome;
			}
		}
		// Achievements override Welcome, but only once the map character's x position exactly
		// equals that of the third map level.
		if (GameStateHelper.State == GameStateHelper.MapViewActive &&
			MapManager.Instance.waitForTutorial)
		{
			if (MapManager.Instance.currentLevel >= 1 && !TutorialManager.Instance.IsCompleted("achievements"))
			{
				if (MapManager.Instance.IsLevelPlayable(MapManager.Instance.GetCurrentLevel()))
				{
					if (MapManager.Instance.duke.transform.position.x == MapManager.Instance.mapLevels[2].transform.position.x)
					{
						newPhase = PhaseAchievements;
					}
				}
			}
		}

		// Recomputed each frame, so the inherited flag is true only while restocking is the chosen
		// phase.
		isRestockTutorialShowing = false;
		if (newPhase == PhaseRestocking)
		{
			isRestockTutorialShowing = true;
		}

		SetPhase(newPhase);
	}

	/// <summary>
	/// A time limit wins over everything else; otherwise tool tasks use the tool's icon, and goal
	/// tasks use the ragdoll or basketball icon. For example, a TNT task with timeLimit 30 gives
	/// toolIcon_watch.
	/// </summary>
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



	public void UpdateSprite(TaskBase tb)
	{
		string spritename = GeticonSprite(tb);

		if (spritename == "toolIcon_watch")
		{
			explText.text = explTimed + " ";
		}
		else if (spritename == "toolIcon_star")
		{
			explText.text = explDemol + "\n";
		}
		else if (spritename == "toolIcon_ragdoll")
		{
			explText.text = explRag;
		}
		else if (spritename == "toolIcon_basketball")
		{
			explText.text = explBask + "\n";
		}
		else
		{
			explText.text = explTool;
		}
		explText.text = explText.text + " Tap to continue.";

		taskSprite.spriteName = spritename;

		// Resetting the position first stops the downward nudge for an empty label from piling up,
		// since Update calls this every frame.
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

		// A tool count overrides the percent label set above; a tool task without one is cleared.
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
	}
}
