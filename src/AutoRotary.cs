/*
 * Spins its object every frame about local axes at vector degrees per second.
 */
using UnityEngine;

public class AutoRotary : MonoBehaviour
{
    public Vector3 vector;

    void Start()
    {

    }

    void Update()
    {
        transform.Rotate(vector * Time.deltaTime, Space.Self);
    }
}
