/*
 * Menu button handlers: two forward to shared singleton managers for a more-games screen and a
 * rating prompt, two open external web pages, and one quits the application.
 */
using WelbeVel.Common;
using WelbeVel.Rateme;
using UnityEngine;

public class Socials : MonoBehaviour
{
    public void MoreGames()
    {
        Singleton<MoreGamesManager>.Instance.Show();
    }
    public void RateGame()
    {
        Singleton<RatemeHandler>.Instance.ShowNow();
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio");

    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

}
