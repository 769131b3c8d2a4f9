/*
 * Hands the RateURL string to Application.OpenURL whenever RateGame is called.
 */
using UnityEngine;

public class Socials : MonoBehaviour
{
    public string RateURL;

    public void RateGame()
    {
        Application.OpenURL(RateURL);
    }
}
