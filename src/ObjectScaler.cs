using UnityEngine;

public class ObjectScaler : MonoBehaviour
{
    Transform Tr;
    Vector3 ls;
    // Use this for initialization
    void Start()
    {
        Tr = transform;
        ls = Tr.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Each axis adds 0 to 0.2 to the starting scale, with a period of 0.4 seconds.
        Tr.localScale = new Vector3(Mathf.PingPong(Time.time, 0.2f) + ls.x, Mathf.PingPong(Time.time, 0.2f) + ls.y, Mathf.PingPong(Time.time, 0.2f) + ls.z);
    }
}
