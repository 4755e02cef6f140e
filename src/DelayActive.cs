/*
 * Hides its object on Start, then turns it back on after m_DelayTime seconds through Invoke.
 */
using UnityEngine;

public class DelayActive : MonoBehaviour
{
    public float m_DelayTime = 1f;

    void Start()
    {
        gameObject.SetActive(false);
        Invoke("DelayPlay", m_DelayTime);
    }

    void DelayPlay()
    {
        gameObject.SetActive(true);
    }
}
