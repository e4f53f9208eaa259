using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent event hub: receivers are registered under their method name and called when an
/// event names that function; every event also goes to the sound and effect managers by its ID.
/// </summary>
public class EventSystem : MonoBehaviour
{
	public delegate void EVENT_FUNCTION(EventRequestData data);

	private static EventSystem m_instance;

	private Dictionary<string, List<EVENT_FUNCTION>> m_recievers = new Dictionary<string, List<EVENT_FUNCTION>>();
	private List<EventRequestData> m_delayedEvents = new List<EventRequestData>();
	private List<float> m_delayedTimes = new List<float>();

	public static EventSystem Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(EventSystem)) as EventSystem;
				if(m_instance == null)
					m_instance = new GameObject("EventSystem").AddComponent<EventSystem>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		m_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// With unique set, a delegate already registered (same method on the same object) is not added
	/// a second time.
	/// </summary>
	public void AddEventRecieverFunction(EVENT_FUNCTION function, bool unique)
	{
		string key = function.Method.Name;

		if(!m_recievers.ContainsKey(key))
			m_recievers.Add(key, new List<EVENT_FUNCTION>());

		if(!unique || !m_recievers[key].Contains(function))
			m_recievers[key].Add(function);
	}

	public void PostEvent(EventRequestData data)
	{
		if(data.delay > 0)
		{
			m_delayedEvents.Add(data);
			m_delayedTimes.Add(Time.time + data.delay);
		}
		else
		{
			CallEvent(data);
		}
	}

	public void Update()
	{
		for(int i = 0; i < m_delayedEvents.Count; ++i)
		{
			if(Time.time >= m_delayedTimes[i])
			{
				EventRequestData data = m_delayedEvents[i];
				m_delayedEvents.RemoveAt(i);
				m_delayedTimes.RemoveAt(i);
				--i;

				CallEvent(data);
			}
		}
	}

	void CallEvent(EventRequestData data)
	{
		if(data.functionName != null && m_recievers.ContainsKey(data.functionName))
		{
			List<EVENT_FUNCTION> list = m_recievers[data.functionName];

			foreach(EVENT_FUNCTION function in list.ToArray())
			{
				// Receivers whose object was destroyed are dropped instead of called.
				if(function.Target is Object && (Object)function.Target == null)
					list.Remove(function);
				else
					function(data);
			}
		}

		SoundManager.Instance.EvaluateEvent(data);
		VFXEventManager.Instance.EvaluateEvent(data);
	}
}
