using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the scene's achievements, in the order the achievements panel lists them.
/// </summary>
public class AchievementManager : MonoBehaviour
{
	public static AchievementManager Instance;
	
	public List<AchievementBase> achievements = new List<AchievementBase>();
	
	private void Awake()
	{
		Instance = this;
	}
}
