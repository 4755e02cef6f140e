/*
 * Slides the object each frame at fixed per-axis speeds, measured along its parent's axes, its own
 * axes or world axes. When m_Duration is positive, it snaps the object back to the local position
 * captured in Start each time that duration elapses, which makes the motion loop.
 */
using UnityEngine;

public class MoveEffect : MonoBehaviour
{
    public enum Relation
    {
        Parent,
        World,
        Self     
    }

    public float m_XSpeed;
    public float m_YSpeed;
    public float m_ZSpeed;
    public float m_Duration;
    public Relation m_Relation;
    Vector3 m_LocalPosition;
    Transform m_Transform;
    float m_LeftTime;
    void Awake()
    {
        m_Transform = this.transform;
    }
    void Start()
    {
        m_LocalPosition = m_Transform.localPosition;
    }

    void OnEnable()
    {
        // Restarts the countdown on every enable; a zero or negative duration leaves it unarmed,
        // so the object drifts without ever resetting.
        m_LeftTime = m_Duration;
    }
    void Update()
    {
        float lDeltaTime = Time.deltaTime;
        if (m_Relation == Relation.Parent)
        {
            m_Transform.Translate(m_XSpeed * lDeltaTime, m_YSpeed * lDeltaTime, m_ZSpeed * lDeltaTime, m_Transform.parent);
        }
        else if (m_Relation == Relation.Self)
        {
            m_Transform.Translate(m_XSpeed * lDeltaTime, m_YSpeed * lDeltaTime, m_ZSpeed * lDeltaTime, Space.Self);
        }
        else if (m_Relation == Relation.World)
        {
            m_Transform.Translate(m_XSpeed * lDeltaTime, m_YSpeed * lDeltaTime, m_ZSpeed * lDeltaTime, Space.World);
        }

        if (m_LeftTime > 0)
        {
            m_LeftTime -= lDeltaTime;
            if (m_LeftTime <= 0)
            {
                // Rearms with the full duration and drops any overshoot, then restores the
                // starting position.
                m_LeftTime = m_Duration;
                m_Transform.localPosition = m_LocalPosition;
            }
        }
    }
}
