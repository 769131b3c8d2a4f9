/*
 * Waits three seconds after the scene starts, fades the screen to cover, and once the fade is done
 * loads the scene at build index 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveToGameScene : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        StartCoroutine(go());
    }

    IEnumerator go()
    {
        yield return new WaitForSeconds(3);
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (Sf.FadingInDone == false)
        {
            yield return null;
        }
        SceneManager.LoadScene(1);
    }
}
