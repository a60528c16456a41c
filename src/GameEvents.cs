/*
 * Holds event names as string constants, each one's value equal to its own identifier, plus two
 * static flags and a static dictionary that any code can use to pass values to other objects by
 * string key. SetData creates the dictionary on its first write. Until then GetData returns null
 * and UnsetData does nothing, so the three methods can be called in any order.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameEvents
{
	public const string OnToolSelect = "OnToolSelect";
	public const string OnBombPlanted = "OnBombPlanted";
	public const string OnBombExplode = "OnBombExplode";
	public const string OnBallBreakerUsed = "OnBallBreakerUsed";
	public const string OnBallBreakerInTheAir = "OnBallBreakerInTheAir";
	public const string OnBallBreakerHitStick = "OnBallBreakerHitStick";
	public const string OnAnvilDropped = "OnAnvilDropped";
	public const string OnCannonStartAim = "OnCannonStartAim";
	public const string OnCannonShot = "OnCannonShot";
	public const string OnCannonPlanted = "OnCannonPlanted";
	public const string OnAchievementCompleted = "OnAchievementCompleted";
	public const string OnCutterStart = "OnCutterStart";
	public const string OnCutterCutStick = "OnCutterCutStick";
	public const string OnCutterEnd = "OnCutterEnd";
	public const string OnTntBombSelected = "OnTntBombSelected";
	public const string OnCoinsGained = "OnCoinsGained";
	public const string OnBulletExplode = "OnBulletExplode";
	public const string OnSticksDestroyed = "OnSticksDestroyed";
	public const string OnBombCutStick = "OnBombCutStick";
	public const string OnStickJointBreak = "OnStickJointBreak";
	public const string OnBasketballCollision = "OnBasketballCollision";
	public const string OnLevelCompleted = "OnLevelCompleted";
	public const string OnLevelStarted = "OnLevelStarted";
	public const string OnResetLevel = "OnResetLevel";
	public const string OnToolsUsed = "OnToolsUsed";
	public const string OnPerfectScore = "OnPerfectScore";
	public const string OnFireNodeExplode = "OnFireNodeExplode";
	public const string OnWeakNodeDestroyed = "OnWeakNodeDestroyed";
	public const string OnTaskCompletionChange = "OnTaskCompletionChange";
	public const string OnTaskFailed = "OnTaskFailed";
	public const string OnTaskIconDetached = "OnTaskIconDetached";
	public const string OnUpgradeReady = "OnUpgradeReady";
	public const string OnRestockReady = "OnRestockReady";
	public const string OnBillsPurchased = "OnBillsPurchased";
	public const string OnRequestFreeBills = "OnRequestFreeBills";
	public const string OnTapjoyPointsReceived = "OnTapjoyPointsReceived";
	public const string OnMapActive = "OnMapActive";
	public const string OnToolPickedUp = "OnToolPickedUp";
	public const string ConfirmboxOn = "ConfirmboxOn";
	public const string ConfirmboxOff = "ConfirmboxOff";
	public const string OnDukeRunning = "OnDukeRunning";
	public const string OnCutterStartEnd = "OnCutterStartEnd";
	public const string OnToolTutorialEnd = "OnToolTutorialEnd";
	public static bool IsTapJoyConnected;
	/// <summary>
	/// IsFocused starts true, while IsTapJoyConnected starts false as the default for a static
	/// bool.
	/// </summary>
	public static bool IsFocused = true;
	public const string OnLaserCutterUsed = "OnLaserCutterUsed";
	public const string OnBallStraightThroughHoop = "OnBallStraightThroughHoop";
	public const string OnRagdollBullsey = "OnRagdollBullsey";


	/// <summary>
	/// Shared data store for communication between objects
	/// </summary>
	public static Dictionary<string, object> staticData;
	/// <summary>
	/// Adds or overwrites the entry for k, so setting the same key twice keeps only the last value;
	/// a null k makes the dictionary indexer throw ArgumentNullException.
	/// </summary>
	public static void SetData(string k, object v)
	{
		// Creating the dictionary here means callers need no set-up call before storing data.
		if(staticData == null)
		{
			staticData = new Dictionary<string, object>();
		}
		staticData[k] = v;
	}
	public static void UnsetData(string key)
	{
		// Removing a key that was never set, or removing before any SetData call, is a no-op.
		if(staticData != null && staticData.ContainsKey(key))
			staticData.Remove(key);
	}

	/// <summary>
	/// Returns null both for a missing key and for a key stored with a null value, so callers
	/// cannot tell these apart. Callers must cast the result back to the type that was stored.
	/// </summary>
	public static object GetData(string k)
	{
		object o = null;
		if(staticData != null && staticData.ContainsKey(k))
		{
			o = staticData[k];
		}
		return o;
	}
}
