/*
 * Scrolls the renderer's main texture along y every physics step, with the offset set to elapsed
 * game time times the negated m_Speed.
 */
using UnityEngine;

public class AnimationScrollTexture : MonoBehaviour
{
    public float m_Speed;
    private Renderer m_Renderer;
    private Vector2 m_Offset = Vector2.zero;

    void Awake()
    {
        m_Renderer = GetComponent<Renderer>();

        m_Offset = Vector2.zero;
    }

    void FixedUpdate()
    {
        m_Offset.y = Time.time * -m_Speed;
        m_Renderer.material.mainTextureOffset = m_Offset;
    }
}
