/*
 * Picks the level-completed tutorial phase each frame from the task list while the complete view
 * is shown, and suppresses it once the current level number exceeds 3.
 */
using UnityEngine;

public class Tutorial_LevelCompleted : TutorialBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        int ph = -1;

        if (GameStateHelper.State == GameStateHelper.GameViewComplete) {

            bool levelFinished = true;

            TaskBase activeTask = GameManager.Instance.GetTaskManager().GetActiveTask();
            foreach (TaskBase task in GameManager.Instance.GetTaskManager().tasks) {
                // A task counts as done only at a completion of exactly 1f; one unfinished task
                // makes levelFinished false.
                if (task.completion != 1f) {
                    levelFinished = false;
                    break;
                }
            }

            if (levelFinished) {
                ph = 1; //show level completed continue click
            } else {
                if (LevelCompletedDialog.Instance.isActiveTaskCompleted) {
                    ph = 0;
                } else {
                    ph = 2;
                }
            }

            // A failed active task overrides both earlier choices with phase 2.
            if (activeTask.failed) {
                ph = 2;
            }

        }
        // This check also runs outside the complete view, so any level above 3 gets phase -1.
        if (MapManager.Instance.currentLevel > 3) {
            ph = -1;
        }

        SetPhase(ph);
    }
    
}
