/*
 * Names the three environments a level can have: Green, Ice and Desert.
 */
using UnityEngine;

public enum LevelEnvironment{
	Green,
	Ice,
	Desert
}
