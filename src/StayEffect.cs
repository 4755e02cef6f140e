/*
 * Pins the object to the world position it had at Start, undoing any movement every frame.
 */
using UnityEngine;

public class StayEffect : MonoBehaviour
{
    private Transform m_Transform;
    private Vector3 m_Positon;

    void Start()
    {
        m_Transform = this.transform;
        m_Positon = m_Transform.position;
    }

    void Update()
    {
        m_Transform.position = m_Positon;
    }
}
