/*
 * Fades every child Image toward full opacity over one second after Launch, then sets them fully
 * opaque and hides the main menu's start panel. GoToSteam opens a store page in the browser and
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitSplashBehaviour : MonoBehaviour
{
    private bool isShowing = false;
    private float showedTS = 0f;

    public void FixedUpdate()
    {
        if (isShowing)
        {
            if (Time.time - showedTS < 1f)
            {
                foreach (Image image in GetComponentsInChildren<Image>())
                {
                    Color desiredColor = image.color;
                    desiredColor.a = 1f;
                    // The lerp factor is the elapsed time, rising from 0 to 1 over the second.
                    // Because each step starts from the colour already reached, the fade moves
                    // faster than a straight linear ramp.
                    image.color = Color.Lerp(image.color, desiredColor, Time.time - showedTS);
                }
            } else
            {
                foreach (Image image in GetComponentsInChildren<Image>())
                {
                    Color finalColor = image.color;
                    finalColor.a = 1f;
                    // Once the second has passed, this branch runs on every FixedUpdate while
                    // isShowing stays true.
                    image.color = finalColor;
                    Singleton<MainMenu>.Instance.StartMenuPanel.SetActive(false);
                }
            }
        }
    }

    public void GoToSteam()
    {
        Application.OpenURL("http://store.steampowered.com/app/375550");
        Application.Quit();
    }

    public void Launch()
    {
        isShowing = true;
        showedTS = Time.time;
    }
}
