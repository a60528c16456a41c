/*
 * Keeps the game's current phase as one static integer shared by all callers, with named constants
 * for each phase. Setting State logs the old and new value, then stores it.
 */
using System;
using System.Linq;

/// <summary>
/// Flags used throughout the game, exposes State as an int property that can be consumed anywhere
/// </summary>
public class GameStateHelper
{
	
	public const int BluePrintLoading = 2;
	
	public const int BluePrintLoaded = 3;
	
	public const int MapViewActive = 4;
	
	public const int GameViewActive = 5;
	
    public const int GameViewLoading = 6;

    public const int GameViewHint = 7;

    public const int GameViewHintEnd = 9;

    public const int GameViewPaused = 12;

    public const int GameViewComplete = 11;

    public const int MapViewLoading = 14;

    public const int StartUpSceneActive = 10;

    public const int LevelCompletedActivating = 17;

    public const int LevelCompletedActivated = 8;
    
    public const int WheelOFortuneActive = 13;
	
    public const int ShutterOn = 15;
	
    public const int LevelEditor = 16;
	
    /// <summary>
    /// Starts at MapViewActive. The values are not in flow order: LevelCompletedActivating is 17
    /// while LevelCompletedActivated is 8.
    /// </summary>
    static int _State = MapViewActive;

    public static int State
    {
        set
        {
            // Logs on every assignment, even when the value does not change.
            UnityEngine.Debug.Log("Changing from " + _State + " to " + value);
            _State = value;
        }
        get
        {
            return _State;
        }
    }


}
