/*
 * Sets z to zero after each frame's movement, except for a Player-tagged object whose
 * PlayerController reports it is not alive.
 */
using UnityEngine;

public class ZLock : MonoBehaviour {

	public void LateUpdate()
	{
		if (gameObject.tag == "Player")
		{
			if (gameObject.GetComponent<PlayerController>().IsAlive())
			{
				Vector3 pos = transform.position;
				pos.z = 0.0f;
				transform.position = pos;
			}
		}
		else
		{
			Vector3 pos = transform.position;
			pos.z = 0.0f;
			transform.position = pos;
		}
	}
}
