/*
 * Fades the tint alpha of the child renderers' materials along an animation curve over m_Duration
 * seconds, then loops or stops. Awake caches each material that has _TintColor, with its colour
 * and starting alpha. Each Update, the curve value scales those starting alphas through SetAlpha.
 * Disabling the component restores the starting alphas.
 */
using UnityEngine;

public class MaterialAlphaFadeEffect : MonoBehaviour
{
    public AnimationCurve m_Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float m_Duration = 5f;
    public bool m_Repeat = true;

    private bool m_IsWorking;
    private float m_Time;
    private Color[] m_Colors;
    private Material[] m_Materials;
	private float[] m_OriginalAlpha;

    void Awake()
    {
        var renders = GetComponentsInChildren<Renderer>();
        int count = renders.Length;

        m_Materials = new Material[count];
        m_Colors = new Color[count];
		m_OriginalAlpha = new float[count];

        for (int i = 0; i < renders.Length; i++)
        {
            // Reading .material gives this renderer its own material instance, so the fade does
            // not change shared materials.
            Material mtrl = renders[i].material;
            if (mtrl.HasProperty("_TintColor"))
            {
                Color color = mtrl.GetColor("_TintColor");
                m_Materials[i] = mtrl;
                m_Colors[i] = color;
				m_OriginalAlpha[i] = color.a;
            }
            else
            {
                // Null marks a renderer without _TintColor, and SetAlpha skips it.
                m_Materials[i] = null;
            }
        }
    }

    void OnEnable()
    {
        m_Time = 0;
        m_IsWorking = true;
    }

    void OnDisable()
    {
        // A factor of 1 puts each material back to its cached starting alpha.
        SetAlpha(1);
    }

    void Update()
    {
        if (!m_IsWorking)
            return;

        m_Time += Time.deltaTime;

        // Get AnimationCurve's value
        float alpha = m_Curve.Evaluate(m_Time / m_Duration);
        SetAlpha(alpha);

        // If time out, need repeat or stop work
        if (m_Time > m_Duration)
        {
            // The check comes after the curve is sampled, so the last sample is slightly past 1,
            // for example 5.01/5.
            if (m_Repeat)
                m_Time = 0;
            else
                m_IsWorking = false;
        }
    }

    private void SetAlpha(float value)
    {
        Material mtrl;
        Color color;
        int count = m_Materials.Length;

        for (int i = 0; i < count; i++)
        {
            mtrl = m_Materials[i];
            if (mtrl == null)
                continue;

            color = m_Colors[i];
			// For example, a starting alpha of 0.8 and a curve value of 0.5 give 0.4.
			color.a = value * m_OriginalAlpha [i];
            mtrl.SetColor("_TintColor", color);
        }
    }
}
