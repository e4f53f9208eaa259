using UnityEngine;

/// <summary>
/// Switches m_object on or off once, the first time a matching collider enters, stays in or leaves
/// this trigger.
/// </summary>
public class SetActiveTrigger : MonoBehaviour {

	//----------
	/* USE IT BY
	 * 1/ Place this script on a trigger
	 * 2/ Define your desired condition on the SetActiveTrigger's properties
	 * 3/ Select the object to deactive by the event on the SetActiveTrigger's properties (object)
	 * 4/ Check this to state if the trigger activates the object or deactivates the object on the SetActiveTrigger's properties (isActive)
	 */

	public enum TriggerType
	{
		Enter, Stay, Exit,
	}
	public GameObject	m_object;
	public bool			m_active;
	public TriggerType	m_triggerType;
	public bool			m_affectPlayer		= true;
	public bool			m_affectBoxes		= true;
	
	/// <summary>
	/// Set after the first activation, so later triggers of any kind are ignored for the rest of
	/// the object's life.
	/// </summary>
	private	bool		m_triggered;
	//----------
	
	public void OnTriggerEnter(Collider other) {
		if (m_triggerType == TriggerType.Enter)
			Activate(other.gameObject);
	}
	
	public void OnTriggerStay(Collider other) {
		if (m_triggerType == TriggerType.Stay)
			Activate(other.gameObject);
	}
	
	public void OnTriggerExit(Collider other) {
		if (m_triggerType == TriggerType.Exit)
			Activate(other.gameObject);
	}

	/// <summary>
	/// Only objects tagged "Player" or "Box" count, each gated by its own flag; any other tag
	/// leaves the trigger armed.
	/// </summary>
	public void Activate(GameObject other)
	{
		if (m_triggered)
			return;

		if (other.tag == "Player" && m_affectPlayer)
		{
			m_object.SetActiveRecursively(m_active);
			m_triggered = true;
		}
		else if (other.tag == "Box" && m_affectBoxes)
		{
            m_object.SetActiveRecursively(m_active);
			m_triggered = true;
		}
	}
}
