/*
 * Steps the player through upgrading one tool. Phase 0 shows while the toolbox is closed and the
 * tool is below level 2, 1 prompts pressing upgrade, 2 prompts hurrying an upgrade in progress,
 * and 3 shows once level 2 is reached. Reaching level 2 with the toolbox closed marks upgradeTnt
 * completed.
 */
using UnityEngine;

public class Tutorial_Upgrading : TutorialBase
{
	public PointingArrow3 arrowUpgrade;
	public PointingArrow3 arrowHurry;
	ToolboxItem tbItem;
	public Toolbox toolbox;
	public ToolName toolToUpgrade;
	ToolStatus toolStatus;
	bool coinStoreShown;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		int newPhase = -1;

		if (toolStatus == null)
		{
			toolStatus = ToolStatus.GetToolStatus(toolToUpgrade);
		}
		if (toolStatus == null)
		{
			// Without a tool status, the previous phase stays, because SetPhase is not called.
			return;
		}

		if (!toolbox.root.activeSelf)
		{
			if (toolStatus.level < 2)
			{
				newPhase = 0;
			}
			else
			{
				if (roundGradient != null)
				{
					roundGradient.pointedObject = null;
				}
				TutorialManager.Instance.SetTutorialCompleted("upgradeTnt");
			}
		}
		else
		{
			if (tbItem == null)
			{
				tbItem = toolbox.GetToolboxItem(toolStatus.tool);
			}

			if (tbItem != null)
			{
				if (toolStatus.level < 2)
				{
					if (!toolStatus.isUpgrading)
					{
						arrowUpgrade.pointedObject = tbItem.upgradeBtn.transform;
						newPhase = 1;
					}
					else
					{
						arrowHurry.pointedObject = tbItem.upgradeBtn.transform;
						newPhase = 2;
					}
				}
				else
				{
					newPhase = 3;
				}
			}
		}

		SetPhase(newPhase);
	}
}
