/*
 * Shows one random child and hides the others, sets a random Y rotation, and shifts X and Z by -1
 * or 0 from the start position.
 */
using UnityEngine;

public class RandomRotation : MonoBehaviour {
    public Transform[] TreeList;
    Vector3 StartPos;
    // Use this for initialization
    private void Awake()
    {
        StartPos = this.transform.localPosition;
        TreeList = this.GetComponentsInChildren<Transform>();
        Rot();
    }
    public void Rot () {
        // Index 0 of GetComponentsInChildren is this object's own transform, so it is skipped.
        for (int i = 1; i < TreeList.Length; i++)
        {
            TreeList[i].gameObject.SetActive(false);
        }
        TreeList[Random.Range(1, TreeList.Length)].gameObject.SetActive(true);
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, Random.Range(0, 360), transform.eulerAngles.z);
        transform.localPosition = new Vector3(StartPos.x + Random.Range(-1, 1), StartPos.y, StartPos.z + Random.Range(-1, 1));
    }
}
