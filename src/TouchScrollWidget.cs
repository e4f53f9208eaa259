using UnityEngine;

/// <summary>
/// Drags a target along x between two limits; let go, it slides on at the last drag speed and
/// slows to a stop.
/// </summary>
[System.Serializable]
public class TouchScrollWidget
{
	// Units per second lost each second while sliding.
	public float deceleration = 40.0f;

	private GameObject m_target;
	private float m_minX;
	private float m_maxX;
	private bool m_held = false;
	private float m_speed = 0.0f;

	public void Initialize(GameObject target, float minX, float maxX)
	{
		m_target = target;
		m_minX = minX;
		m_maxX = maxX;
	}

	public void PressMessage()
	{
		m_held = true;
		m_speed = 0.0f;
	}

	public void DragMessage(Vector3 delta)
	{
		Move(delta.x);
		m_speed = Time.deltaTime > 0.0f ? delta.x / Time.deltaTime : 0.0f;
	}

	public void ReleaseMessage()
	{
		m_held = false;
	}

	public void Update()
	{
		if(!m_held && m_speed != 0.0f)
		{
			// Hitting a limit stops the slide.
			if(!Move(m_speed * Time.deltaTime))
				m_speed = 0.0f;
			m_speed = Mathf.MoveTowards(m_speed, 0.0f, deceleration * Time.deltaTime);
		}
	}

	public bool IsMoving()
	{
		return m_held || m_speed != 0.0f;
	}

	/// <summary>
	/// False when the limits stopped the target short.
	/// </summary>
	bool Move(float deltaX)
	{
		Vector3 position = m_target.transform.position;
		float x = Mathf.Clamp(position.x + deltaX, m_minX, m_maxX);
		bool free = Mathf.Approximately(x, position.x + deltaX);
		position.x = x;
		m_target.transform.position = position;
		return free;
	}
}
