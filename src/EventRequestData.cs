using UnityEngine;

/// <summary>
/// One posted event: eventID names it for sound and effects, functionName names the receivers to
/// call, gameObject is the object it happened at (or null) and delay is in seconds.
/// </summary>
public class EventRequestData
{
	public string eventID;
	public string functionName;
	public GameObject gameObject;
	public float delay;

	public EventRequestData(string eventID, string functionName, GameObject gameObject, float delay)
	{
		this.eventID = eventID;
		this.functionName = functionName;
		this.gameObject = gameObject;
		this.delay = delay;
	}
}
