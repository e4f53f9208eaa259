/*
 * Spawns effect prefabs for named events. RegisterEventAndObject files an object under an event
 * ID, once per object. EvaluateEvent looks the ID up and plays every matching effect from
 * effectList at the chosen objects' positions. Instance finds or creates the component, and Awake
 * keeps it across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent effect player: objects register for event IDs, and a posted event spawns the listed
/// effect prefab at the posting object, or at every registered object when the event has none.
/// </summary>
public class VFXEventManager : MonoBehaviour
{
	[System.Serializable]
	public class VFXEvent
	{
		public string eventID;
		public GameObject effectPrefab;
	}

	public List<VFXEvent> effectList = new List<VFXEvent>();

	private static VFXEventManager m_instance;

	private Dictionary<string, List<GameObject>> m_registeredObjects = new Dictionary<string, List<GameObject>>();

	public static VFXEventManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = FindObjectOfType(typeof(VFXEventManager)) as VFXEventManager;
				if(m_instance == null)
					m_instance = new GameObject("VFXEventManager").AddComponent<VFXEventManager>();
			}
			return m_instance;
		}
	}

	public void Awake()
	{
		// The most recently awoken manager replaces any earlier instance.
		m_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void RegisterEventAndObject(EventRequestData data)
	{
		// Registering the same object for the same ID again adds nothing.
		if(!m_registeredObjects.ContainsKey(data.eventID))
			m_registeredObjects.Add(data.eventID, new List<GameObject>());

		if(!m_registeredObjects[data.eventID].Contains(data.gameObject))
			m_registeredObjects[data.eventID].Add(data.gameObject);
	}

	public void EvaluateEvent(EventRequestData data)
	{
		if(data.eventID == null || !m_registeredObjects.ContainsKey(data.eventID))
			return;

		List<GameObject> objects = m_registeredObjects[data.eventID];
		// Destroyed objects compare equal to null in Unity, so they are dropped before their
		// transforms are read.
		objects.RemoveAll(obj => obj == null);

		foreach(GameObject obj in objects)
		{
			// A posting object that is not registered under this ID matches none of the list, so
			// nothing plays.
			if(data.gameObject == null || data.gameObject == obj)
				PlayEffect(data.eventID, obj.transform.position);
		}
	}

	void PlayEffect(string eventID, Vector3 position)
	{
		// Every entry with a matching ID spawns its prefab, so two entries for one ID give two
		// effects at the same point; entries without a prefab are skipped.
		foreach(VFXEvent effect in effectList)
		{
			if(effect.eventID == eventID && effect.effectPrefab != null)
				Instantiate(effect.effectPrefab, position, Quaternion.identity);
		}
	}
}
