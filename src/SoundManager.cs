/*
 * Plays one of four clips through the shared Source with PlayOneShot, one method per clip, so
 * Source and each clip must be assigned before use, as Scenes.Game does.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource Source;
    public AudioClip ClickClip;
    public AudioClip ClearCashClip;
    public AudioClip GameOverClip;
    public AudioClip FinishClip;

    public void ClickSound()
    {
        Source.PlayOneShot(ClickClip);
    }

    public void ClearCashSound()
    {
        Source.PlayOneShot(ClearCashClip);
    }

    public void GameOverSound()
    {
        Source.PlayOneShot(GameOverClip);
    }

    public void FinishSound()
    {
        Source.PlayOneShot(FinishClip);
    }
}
