/*
 * At start, even in edit mode, places the object depth units along z from the main camera, if one
 * exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FixedCameraDepth : MonoBehaviour {

	public float depth = 1.0f;

	public void Start()
	{
		if (Camera.main)
		{
			Vector3 position = transform.position;
			position.z = Camera.main.transform.position.z + depth;
			transform.position = position;
		}
	}
}
