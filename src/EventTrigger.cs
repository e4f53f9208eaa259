/*
 * Posts a named event with its callback name to the EventSystem whenever a trigger or collision
 * contact on this object matches the chosen phase: enter, stay or exit. Trigger and non-trigger
 * contacts pass the same check, and any object counts. The EventSystem instance is cached in one
 * static field shared by all instances.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour {

    public enum TriggerEvent
    {
        Enter,
        Stay,
        Exit,
    }
    public TriggerEvent triggerEvent = TriggerEvent.Enter;
    public string eventName = string.Empty;
    public string eventFunctionCallback;

    private static EventSystem eventSystem = null;

    public void Start()
    {
        if(eventSystem == null)
        {
            eventSystem = EventSystem.Instance;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if(triggerEvent == TriggerEvent.Enter)
        {
            Invoke();
        }
    }
    /// <summary>
    /// Stay fires on every physics step while contact lasts, so it can post many events.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {        
        if(triggerEvent == TriggerEvent.Stay)
        {
            Invoke();
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if(triggerEvent == TriggerEvent.Exit)
        {
            Invoke();
        }
    }
    public void OnCollisionEnter(Collision other)
    {
        if(triggerEvent == TriggerEvent.Enter)
        {
            Invoke();
        }
    }
    public void OnCollisionStay(Collision other)
    {
        if(triggerEvent == TriggerEvent.Stay)
        {
            Invoke();
        }
    }
    public void OnCollisionExit(Collision other)
    {
        if(triggerEvent == TriggerEvent.Exit)
        {
            Invoke();
        }
    }

    public void Invoke()
    {
		// Uses the cached instance from Start, and always posts with a delay of zero.
		eventSystem.PostEvent(new EventRequestData(eventName, eventFunctionCallback, this.gameObject, 0.0f));
    }
}
