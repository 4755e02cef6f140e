/*
 * Each time the object is enabled, its local scale grows from zero as the starting scale times the
 * curve value times m_GraphIntensityMultiplier. One pass over the curve's 0–1 range lasts
 * m_GraphTimeMultiplier seconds. After that pass, the curve restarts when m_IsLoop is set, or
 * holds its last value. A Projector on the object gets the same value as its orthographic size.
 */
using UnityEngine;

public class ScaleCurvesEffect : MonoBehaviour
{
    public bool m_IsLoop;
    public AnimationCurve m_FloatCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float m_GraphTimeMultiplier = 1;
    public float m_GraphIntensityMultiplier = 1;

    private bool m_CanUpdate = false;
    private float m_StartTime;
    private int m_NameId;
    private Transform m_Transform;
    private Projector m_Projector;
    private Vector3 m_StartScale;

    void Awake()
    {
        m_Transform = transform;
        m_StartScale = m_Transform.localScale;
        // The object stays hidden until the first Update applies a curve value.
        m_Transform.localScale = Vector3.zero;

        m_Projector = GetComponent<Projector>();
    }

    void OnEnable()
    {
        m_StartTime = Time.time;
        m_CanUpdate = true;
        m_Transform.localScale = Vector3.zero;
    }

    void Update()
    {
        float curTime = Time.time - m_StartTime;

        if (m_CanUpdate)
        {
            float graphX = m_FloatCurve.Evaluate(curTime / m_GraphTimeMultiplier) * m_GraphIntensityMultiplier;
            m_Transform.localScale = graphX * m_StartScale;

            if (m_Projector != null)
            {
                m_Projector.orthographicSize = graphX;
            }
        }

        // For example, with a multiplier of 2, the frame at 2.0 s samples the curve at 1 before it
        // restarts or stops.
        if (curTime >= m_GraphTimeMultiplier)
        {
            if (m_IsLoop)
            {
                m_StartTime = Time.time;
            }
            else
            {
                m_CanUpdate = false;
            }
        }
    }
}
