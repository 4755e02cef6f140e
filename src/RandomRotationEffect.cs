/*
 * Every m_Internal seconds, turns the object about m_Axis by a random whole-degree angle from -180
 * to 179, added to its current rotation.
 */
using UnityEngine;

public class RandomRotationEffect : MonoBehaviour {

    public Vector3 m_Axis = Vector3.up;
    public float m_Internal = 0.1f;
    float m_LeftTime;
    Transform m_Transform;
    void Awake()
    {
        m_Transform = this.transform;
    }
	void Start () {
        Random();
	}
	
	void Update () {
	    // A zero or negative m_Internal leaves this unarmed after the first turn in Start, so only
	    // that turn happens.
	    if(m_LeftTime>0)
        {
            m_LeftTime -= Time.deltaTime;
            if (m_LeftTime <= 0)
                Random();
        }
	}

    void Random()
    {
        int angle = UnityEngine.Random.Range(-180, 180);
        m_LeftTime = m_Internal;
        m_Transform.Rotate(m_Axis, angle);
    }
}
