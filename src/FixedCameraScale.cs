/*
 * Scales the object by the main camera's orthographic size relative to its size at Start, times
 * 0.95; doubling the size gives 1.9x scale.
 */
using UnityEngine;

public class FixedCameraScale : MonoBehaviour {

	private float cameraDefaultOrthographic;
	private Vector3 originalScale = Vector3.one;

	public void Start()
	{
		originalScale = transform.localScale;
		cameraDefaultOrthographic = Camera.main.camera.orthographicSize;
	}

	public void LateUpdate()
	{
		float ratio = Camera.main.orthographicSize / cameraDefaultOrthographic;
		transform.localScale = originalScale * (ratio * 0.95f);
	}
}
