/*
 * Fades a full-screen image. StartFadeIn raises alpha to 1 and sets FadingInDone, which the scene
 * coroutines poll. StartFadeOut lowers alpha to 0, sets FadingOutDone and hides the image. The
 * component stays disabled outside a fade, so Update runs only while fading.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{

    public float FadeSpeed = 0.1f;
    public Image Fader;
    Color FC;
    public bool FadingIn, FadingOut, StartWithFadeOut = true, StartFadedIn = false;
    public bool FadingInDone, FadingOutDone, ShowAds = true;
    void Start()
    {
        enabled = false;
        FC = Fader.color;
        FC.a = 0;
        if (StartWithFadeOut == true) { FC.a = 0.99f; Fader.color = FC; StartFadeOut(); }
        if (StartFadedIn == true) { FC.a = 0.99f; Fader.color = FC;}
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
        // Steps are per frame, not per second: at the default 0.1, fading in adds 0.05 a frame,
        // about 20 frames, while fading out removes 0.2, so starting from 0.99 it takes five
        // frames.
        if (FadingIn == true)
        {
            FC.a += FadeSpeed / 2;
        }
        if (FadingOut == true)
        {
            FC.a -= FadeSpeed * 2;
        }
        Fader.color = FC;

        if (FC.a <= 0 && FadingOut == true)
        {
            FadingOutDone = true;
            FadingIn = false;
            FadingOut = false;
            Fader.enabled = false;
            this.enabled = false;
        }
        // The image stays enabled after a fade-in, keeping the screen covered until a fade-out.
        if (FC.a >= 1 && FadingIn == true)
        {
            FadingInDone = true;
            FadingIn = false;
            FadingOut = false;
            this.enabled = false;
        }
    }
    public void ShowAdvertisement()
    {
        if (AdsHandler.Instance != null)
        {
            AdsHandler.Instance.LoadAd();
            if (GoogleAnalyticsV4.instance != null) GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "Called" , 1);
        }
    }
}
