using UnityEngine;

public class Tutorial_StartGeneral : TutorialBase {

    // Use this for initialization
    void Start()
    {

	}

    // Update is called once per frame
    void Update()
    {
        // Phase 0 while ready to play, 1 while playing, otherwise -1.
        int ph = -1;
        if (GameStateHelper.State == GameStateHelper.BluePrintLoaded)
        {
            ph = 0;
        }
        else if (GameStateHelper.State == GameStateHelper.GameViewActive)
        {
            ph = 1;
        }
        SetPhase(ph);
	}
}
