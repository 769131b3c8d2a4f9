using UnityEngine;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour {
    Image IMG;
    Transform TR;
    Vector3 ls;
    bool S;
	// Use this for initialization
	void Start () {
        TR = transform;
        IMG = GetComponent<Image>();
        ls = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        // The scale grows by up to 0.1 above its start and back, with a period of 1.2 seconds.
        TR.localScale = new Vector3(Mathf.PingPong(Time.time / 6, 0.1f) + ls.x, Mathf.PingPong(Time.time / 6, 0.1f) + ls.y, Mathf.PingPong(Time.time / 6, 0.1f) + ls.z);
	}
}
