/*
 * Moves a loaded effect in a straight line and reports when it has gone far enough. The
 * constructor turns the distance into a lifetime. UpdateNode advances the effect each tick and
 * returns true once that time has passed, after which the caller should call Dispose.
 */
using UnityEngine;

public class Bullet
{
	private Effect m_Effect;
	private Vector3 m_Dir;
	private float m_Speed;
	private float m_Duration;
	private float m_PastTime;

	public Bullet(int icon, Vector3 position, Vector3 dir, float speed, float distance)
	{
		m_Dir = dir;
		m_Speed = speed;

		m_Effect = new Effect();
		m_Effect.Transform.position = position;
        m_Effect.Load (icon);
        // For example, a distance of 10 at speed 5 gives a lifetime of 2 s.
        m_Duration = distance / m_Speed;

        m_Effect.Transform.LookAt(m_Effect.Transform.position + m_Dir);
	}

	public void Dispose()
	{
		DestroyEffect();
	}

	private void DestroyEffect()
	{
		m_Effect.OnDispose();
		m_Effect = null;
	}

	private bool Process(float elapsedTime)
	{
		Vector3 pos = m_Effect.Transform.position;
		m_Effect.Transform.position = pos + m_Dir * m_Speed * elapsedTime;
		m_PastTime += elapsedTime;
		if (m_PastTime > m_Duration)
		{
			return true;
		}

		return false;
	}

	public bool UpdateNode(float elapsedTime)
	{
		return Process(elapsedTime);
	}

	public Vector3 GetCurrentBulletPos()
	{
		return m_Effect.Transform.position;
	}
}
