/*
 * Spins the object around world axes at mySpeeds degrees per second, but only while its renderer
 * is visible.
 */
using UnityEngine;

[AddComponentMenu("Effects/Rotate Animation")]
[RequireComponent(typeof(MeshRenderer))]
public class RotateAnimation : MonoBehaviour
{
	public Vector3 mySpeeds = new Vector3(0.0f, 100.0f, 0.0f);

	private Transform m_TransCache;
	private Renderer m_RenderCache;

	void Awake()
	{
		this.m_TransCache = this.transform;
		this.m_RenderCache = this.GetComponent<Renderer>();
	}

	void Update()
	{
		if (this.m_RenderCache.isVisible)
		{
			// The default (0,100,0) makes one full turn in 3.6 seconds.
			this.m_TransCache.Rotate(this.mySpeeds * Time.deltaTime, Space.World);
		}
	}
}
