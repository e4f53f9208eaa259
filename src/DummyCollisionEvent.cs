using UnityEngine;

/// <summary>
/// Sensor trigger that reports what touches it to its owner, the touching object first and the
/// sensor second.
/// </summary>
public class DummyCollisionEvent : MonoBehaviour
{
	public GameObject messageReciever;

	public void OnTriggerStay(Collider other)
	{
		SendMessageHelper.SendMessage(messageReciever, "CollisionMessageStay", new object[] { other.gameObject, gameObject }, false);
	}

	public void OnTriggerExit(Collider other)
	{
		SendMessageHelper.SendMessage(messageReciever, "CollisionMessageExit", new object[] { other.gameObject, gameObject }, false);
	}
}
