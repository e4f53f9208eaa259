using UnityEngine;

/// <summary>
/// The pointer's world position with one input message and its move since the previous one.
/// </summary>
public class InputData
{
	public Vector3 position;
	private Vector3 m_deltaPosition;

	public InputData(Vector3 worldPosition, Vector3 deltaPosition)
	{
		position = worldPosition;
		m_deltaPosition = deltaPosition;
	}

	public Vector3 GetDeltaPosition()
	{
		return m_deltaPosition;
	}
}
