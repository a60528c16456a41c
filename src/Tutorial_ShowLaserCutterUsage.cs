/*
 * Alternates the hand between two fixed positions to show tapping: each time tapTime runs out,
 * ToggleTaps snaps the sprite to the other position, resets the hand to full alpha and the tool to
 * unit scale, then fades the hand over half a second and shrinks the tool. The inherited speed
 * field serves as the interval in seconds between taps. The second click ends the speech.
 */
using UnityEngine;

public class Tutorial_ShowLaserCutterUsage : Tutorial_ShowBombUsage
{
    public Transform firstPosition;
    public Transform secondPosition;
    public GameObject tapEffect;
    int taps;
    float tapTime;

    bool firstTap = true;

    // Use this for initialization
    void Start()
    {
        sprite.transform.position = firstPosition.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (tapTime > 0)
        {
            tapTime -= Time.deltaTime;
        }
        else
        {
            ToggleTaps();
            tapTime = speed;

        }

        // Clicks after the second are ignored, so OnTutorialEnd runs at most once.
        if (Input.GetMouseButtonDown(0) && taps < 2)
        {
            taps++;
            if (taps == 2 && duke != null)
            {
                duke.OnTutorialEnd(null);
            }
        }
    }

    void ToggleTaps()
    {
        Color c = handSprite.color;
        c.a = 1;
        handSprite.color = c;
        toolObject.transform.localScale = Vector3.one;
        Vector3 pos = Vector3.zero;
        if (firstTap)
        {
            pos = firstPosition.position;
            firstTap = false;
        }
        else
        {
            pos = secondPosition.position;
            firstTap = true;
        }

        sprite.transform.position = pos;

        c = handSprite.color;
        c.a = 0;
        TweenColor.Begin(handSprite.gameObject, .5f, c);
        iTween.ScaleTo(toolObject, iTween.Hash("scale", new Vector3(0.8f, 0.8f, 0.8f), "time", 0.5f, "isLocal", true));
    }

    void StopTutorial()
    {

    }
}
