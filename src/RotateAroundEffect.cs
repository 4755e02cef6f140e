/*
 * Each time the object is enabled, this restores the rotation captured in Start, then rotates by
 * m_Rotate degrees per second for m_Duration seconds.
 */
using UnityEngine;

public class RotateAroundEffect : MonoBehaviour
{
    public Vector3 m_Rotate = Vector3.forward;
    public float m_Duration = 1;

    Transform m_Transform;
    Quaternion m_Rotation;
    float m_CurrTime = 0f;

    void Start()
    {
        m_Transform = transform;
        m_Rotation = m_Transform.rotation;
    }

    void OnEnable()
    {
        m_CurrTime = 0f;
        // This is null on the first enable, because OnEnable runs before Start.
        if (m_Transform != null)
            m_Transform.rotation = m_Rotation;
    }

    void Update()
    {
        // A duration at or below 0.0001 never stops the rotation.
        if (m_CurrTime >= m_Duration && m_Duration > 0.0001f)
            return;

        float time = Time.deltaTime;
        m_CurrTime += time;
        m_Transform.Rotate(m_Rotate * time);
    }
}
