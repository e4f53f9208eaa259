/*
 * Marks an object for UniversalKillManager. In Start it finds the GameObject named
 * UniversalKillManager and registers itself there as crasher, crashee or both, according to its
 * flags.
 */
using UnityEngine;

public class UniversalKillTag : MonoBehaviour 
{
	public float m_endureX = 0.3f;
	public float m_endureY = 0.5f;
	public bool m_crasher = false; 
	public bool m_crashee = false; 

	public Transform m_crashParticle = null;

	public void Start()
	{
		GameObject obj = GameObject.Find("UniversalKillManager");

		if (obj != null)
		{
			UniversalKillManager killManager = 
				obj.GetComponent<UniversalKillManager>();

			if (killManager != null) killManager.Add(this);
		}
	}
}
