/*
 * Keeps one list row in step with its achievement every frame, and copies the texts and icon only
 * when they differ.
 */
using UnityEngine;

public class AchievementPanelObject : MonoBehaviour
{
	public UILabel desc;
	public UILabel nameLabel;
	public UISprite icon;
	public UISprite iconGhost;
	
	public AchievementBase achievement;
	
	private void Start()
	{
	}
	
	private void Update()
	{	
		if(achievement != null)
		{
			if(desc.text != achievement.description)
			{
				desc.text = achievement.description;
			}
			
			if(nameLabel.text != achievement.achname)
			{
				nameLabel.text = achievement.achname;
			}
			
			if(achievement.iconName != string.Empty && icon.spriteName != achievement.iconName)
			{
				icon.spriteName = achievement.iconName;
				iconGhost.spriteName = achievement.iconName;
			}
			
			// The fill shows progress: full when completed, otherwise currentStep/steps, so 2 of 5
			// steps gives 0.4. With zero steps an incomplete icon is emptied, which also avoids
			// dividing by zero.
			if(achievement.completed && icon.fillAmount < 1)
			{
				icon.fillAmount = 1;
			}
			else if(!achievement.completed && achievement.steps > 0)
			{
				float fillAmount = (float)achievement.currentStep / achievement.steps;
				if(icon.fillAmount != fillAmount)
					icon.fillAmount = fillAmount;
			}
			else if(!achievement.completed && achievement.steps == 0 && icon.fillAmount > 0)
			{
				icon.fillAmount = 0;
			}
		}
	}

}
