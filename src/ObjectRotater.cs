/*
 * Spins the object at Speed degrees per second about each enabled axis. DeactivateOnStart disables
 * it, so spinning starts only when something re-enables it.
 */
using UnityEngine;

public class ObjectRotater : MonoBehaviour
{

    public float Speed = 350;
    public bool Yaxis = true, Xaxis, Zaxis, DeactivateOnStart = true;
    Transform Tr;

    private void Start()
    {
        Tr = transform;
        if (DeactivateOnStart) enabled = false;
    }

    void Update()
    {
        if (Yaxis) Tr.Rotate(0, Speed * Time.deltaTime, 0);
        if (Xaxis) Tr.Rotate(Speed * Time.deltaTime, 0, 0);
        if (Zaxis) Tr.Rotate(0, 0, Speed * Time.deltaTime);

    }
}
