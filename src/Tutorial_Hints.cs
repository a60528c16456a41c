/*
 * Shows the hints tutorial at phase 0 until the tutorial manager reports "hints" completed, then
 * ends the speech and deactivates its object; enabling announces the speech bubble, and disabling
 * clears the round gradient's pointer.
 */
using UnityEngine;

public class Tutorial_Hints : TutorialBase
{
    // Use this for initialization
    void Start()
    {

	}

    void OnEnable()
    {
        NotificationCenter.DefaultCenter.PostNotification(this, "OnTutorialStart",
            iTween.Hash("bubble", speechBubble));
    }

    void OnDisable()
    {
        if (roundGradient.pointedObject != null)
        {
            roundGradient.pointedObject = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        int ph = -1;

        if (!TutorialManager.Instance.IsCompleted("hints"))
        {
            ph = 0;
        }
        else
        {
            ph = -1;
            duke.OnTutorialEnd(null);
            gameObject.SetActive(false);
        }

        SetPhase(ph);
	}
}
