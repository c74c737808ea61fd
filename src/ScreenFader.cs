/*
 * Fades a full-screen image in or out by changing its alpha. Start disables the component, so
 * Update runs only after StartFadeIn or StartFadeOut re-enables it, and it disables itself again
 * when the fade ends. Callers poll FadingInDone to know the screen is covered.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{

    public Image Fader;
    private Color FC;
    public float FadeSpeed = 0.1f;
    public bool FadingIn, FadingOut;
    public bool StartFadedIn;
    public bool StartWithFadeOut = true;
    public bool FadingInDone, FadingOutDone = false;
    public bool ShowAds = true;



    void Start()
    {
        // Disabling here means a fade starts only when StartFadeOut (called below) or another
        // caller turns the component on.
        enabled = false;

        FC = Fader.color;

        FC.a = 0;

        if(StartWithFadeOut)
        {
            // Starting at 0.99 rather than 1 leaves the image just short of fully covering the
            // screen before the fade-out begins.
            FC.a = 0.99f;
            Fader.color = FC;
            StartFadeOut();
        }

        if(StartFadedIn)
        {
            FC.a = 0.99f;
            Fader.color = FC;

        }

        Fader.color = FC;
    }

    public void StartFadeIn()
    {
        FadingIn = true;
        FadingOut = false;
        FadingInDone = false;
        FadingOutDone = false;
        Fader.enabled = true;
        enabled = true;

    }

    public void StartFadeOut()
    {
        FadingIn = false;
        FadingOut = true;
        FadingInDone = false;
        FadingOutDone = false;
        Fader.enabled = true;
        enabled = true;
    }

    public void SetAlphaZero()
    {
        FC = Fader.color;
        FC.a = 0;
        Fader.color = FC;
        FadingOutDone = true;
        FadingIn = false;
        FadingOut = false;
        Fader.enabled = false;
        enabled = false;
    }

    void Update()
    {

        FC = Fader.color;

        if (FadingIn)
        {
            // Steps are per frame, not per second: with FadeSpeed 0.1, fading in adds 0.05 a frame
            // (20 frames from 0 to 1) and fading out removes 0.2 a frame (5 frames from 0.99).
            FC.a += FadeSpeed / 2;
        }

        if (FadingOut)
        {
            FC.a -= FadeSpeed * 2;
        }

        Fader.color = FC;

        if (FC.a <= 0 && FadingOut)
        {
            FadingOutDone = true;
            FadingIn = false;
            FadingOut = false;
            Fader.enabled = false;
            enabled = false;

        }
        // Unlike fade-out, finishing a fade-in keeps the image enabled, so the screen stays
        // covered until a fade-out or SetAlphaZero.
        if (FC.a >= 1 && FadingIn)
        {
            FadingInDone = true;
            FadingIn = false;
            FadingOut = false;
            enabled = false;
        }
    }

    /// <summary>
    /// Passes the ad request to AdsHandler and logs an analytics event when that singleton exists.
    /// </summary>
    public void ShowAdvertisement()
    {
        Debug.Log("SHOW ADS");
        AdsHandler.Instance.LoadAd();

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "Called", 1);
        }
    }
}
