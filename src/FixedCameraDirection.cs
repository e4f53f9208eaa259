/*
 * After each frame's movement, points forward along the camera's down vector with -z as up.
 */
using UnityEngine;

public class FixedCameraDirection : MonoBehaviour {

	public void LateUpdate()
	{
		transform.LookAt(transform.position + -Camera.main.transform.up, -Vector3.forward);
	}
}
