/*
 * Each late update, even in edit mode, pins the object to a screen point given as fractions of
 * screen size, keeping its z; (0.5, 0.5) is the screen center.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FixedCameraPosition : MonoBehaviour {

	public Vector2 position = Vector2.zero;

	public void LateUpdate()
	{
		if (Camera.main != null)
		{
			Vector3 newPosition = Vector3.zero;
			// World Pos = Screen Pos * Screen scale
			newPosition = Utility.ScreenToWorldPosition(new Vector2(Screen.width * position.x, Screen.height * position.y));
			newPosition.z = transform.position.z;
			transform.position = newPosition;
		}
	}
}
