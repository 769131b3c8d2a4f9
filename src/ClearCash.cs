using System.Collections;
using UnityEngine;

/// <summary>
/// A machine button (clear cash or a number): pushed in when tapped, back out a moment later.
/// </summary>
public class ClearCash : MonoBehaviour
{
    public float PushDepth = 0.05f;
    public float PushTime = 0.2f;

    public void Pressed()
    {
        StartCoroutine(PushIE());
    }

    IEnumerator PushIE()
    {
        transform.localPosition += new Vector3(0, 0, PushDepth);
        yield return new WaitForSeconds(PushTime);
        transform.localPosition -= new Vector3(0, 0, PushDepth);
    }
}
