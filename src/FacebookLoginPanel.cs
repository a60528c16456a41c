/*
 * Shows a Facebook login prompt and its blocker while the user is not logged in and AzureManager
 * reports internet, and hides both whenever the rate or wheel panel is open. Update checks this
 * every frame. Once show is cleared by login, close or another panel opening, the prompt does not
 * reappear.
 */
using UnityEngine;

public class FacebookLoginPanel : MonoBehaviour
{
    public GameObject root;
    public GameObject blocker;
    public RateUsPanel ratePanel;
    bool show = true;

    void Start()
    {
        root.SetActive(true);
        blocker.SetActive(true);
    }

    void Update()
    {
        // The other panels are checked before login state, so they override it.
        if (ratePanel.root.activeSelf)
        {
            if (root.activeSelf)
                root.SetActive(false);
            if (blocker.activeSelf)
                blocker.SetActive(false);
            // Clearing show keeps the prompt hidden after the rate panel closes.
            show = false;
            return;
        }

        if (WheelOfFortune.Instance != null && WheelOfFortune.Instance.root.activeSelf)
        {
            if (root.activeSelf)
                root.SetActive(false);
            if (blocker.activeSelf)
                blocker.SetActive(false);
            show = false;
            return;
        }

        if (FB.IsLoggedIn)
        {
            if (root.activeSelf)
                root.SetActive(false);
            if (blocker.activeSelf)
                blocker.SetActive(false);
        }
        else
        {
            if (AzureManager.Instance != null && AzureManager.Instance.thereWasInternet)
            {
                // The prompt is only reopened while show is still true.
                if (!root.activeSelf && show)
                {
                    root.SetActive(true);
                    blocker.SetActive(true);
                }
            }
            else
            {
                if (root.activeSelf)
                {
                    root.SetActive(false);
                    blocker.SetActive(false);
                }
            }
        }
    }

    void LoginPressed()
    {
        // FacebookManager gets this blocker before Login, and the blocker is not hidden here,
        // unlike the prompt.
        FacebookManager.Instance.blocker = blocker;
        FacebookManager.Instance.Login();
        show = false;
        root.SetActive(false);
    }

    void ClosePressed()
    {
        show = false;
        root.SetActive(false);
        blocker.SetActive(false);
    }
}
