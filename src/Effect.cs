/*
 * Owns an empty container object for a visual effect. Load instantiates a prefab under it and
 * keeps the first child as EffectObj. OnDispose destroys the container and clears both references,
 * so Transform is null afterwards.
 */
using UnityEngine;

public class Effect {
	public GameObject EffectObj;
    private GameObject m_GameObject;
    private Transform m_Transform;

    public Effect()
    {
        m_GameObject = new GameObject("Effect");
        m_Transform = m_GameObject.transform;
    }

    public GameObject GameObject
    {
        get
        {
            return m_GameObject;
        }
    }
    public Transform Transform
    {
        get
        {
            return m_Transform;
        }
    }

    public void OnDispose()
    {
        GameObject.Destroy(m_GameObject);

        m_GameObject = null;
        m_Transform = null;

    }

    public void Load(int icon)
    {
        // D6 pads the number to six digits: icon 42 gives Effects/Effect_000042.
        string path = string.Format("Effects/Effect_{0:D6}", icon);
        ResourceManager.LoadSync(path, delegate (LoadingRequest req)
        {
            req.GetInstantiateObject<GameObject>(m_Transform, false);
        });
        EffectObj = m_GameObject.transform.GetChild(0).gameObject;
    }
}
