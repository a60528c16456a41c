/*
 * Serializable tutorial steps; none is last, so the default is showingUpgrade1.
 */
using System;

[Serializable]
public enum TutorialState {
	showingUpgrade1, 
	showingUpgrade2,
	showingCutter,
	showingLasercutter,
	showingTask,
	detonator,
	showTaskNext,
	dragTutorial,
	none,
}
