using UnityEngine;

public class Tutorial_Nodes : TutorialBase
{
    int p;


    // Use this for initialization
    void Start()
    {
        p = 0;
        // Any bomb explosion after Start marks the "nodes" tutorial completed.
        NotificationCenter.DefaultCenter.AddObserver(this, "OnBombExplode");

    }

    void OnBombExplode()
    {
        TutorialManager.Instance.SetTutorialCompleted("nodes");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
