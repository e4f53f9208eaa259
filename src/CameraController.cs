using UnityEngine;

/// <summary>
/// Main camera: follows its target within movementAreaLimit, rolls with the target's up while the
/// world turns and can show the whole area at once.
/// </summary>
public class CameraController : MonoBehaviour
{
	/// <summary>
	/// The area the view stays inside, centred on (x, y) as Utility.DrawRect draws it.
	/// </summary>
	public Rect movementAreaLimit = new Rect(0.0f, 0.0f, 40.0f, 30.0f);

	private Transform target;
	private bool showWholeArea = false;
	private float followSize;

	public void Start()
	{
		followSize = camera.orthographicSize;

		GameObject player = GameManager.Instance.GetPlayer();
		if(player != null)
			target = player.transform;
	}

	/// <summary>
	/// A null target stops the following.
	/// </summary>
	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}

	public void ToggleWholeAreaView()
	{
		showWholeArea = !showWholeArea;

		if(!showWholeArea)
			camera.orthographicSize = followSize;
	}

	public void LateUpdate()
	{
		if(target != null && WorldManager.Instance.WorldIsRotating())
			transform.LookAt(transform.position + transform.forward, target.up);

		float aspect = (float)Screen.width / Screen.height;
		// Half the area along world x and y, and along the screen's own axes once rolled sideways.
		float areaX = movementAreaLimit.width * 0.5f;
		float areaY = movementAreaLimit.height * 0.5f;
		bool sideways = Mathf.Abs(transform.up.x) > 0.5f;

		Vector3 position = transform.position;

		if(showWholeArea)
		{
			camera.orthographicSize = sideways ? Mathf.Max(areaX, areaY / aspect) : Mathf.Max(areaY, areaX / aspect);
			position.x = movementAreaLimit.x;
			position.y = movementAreaLimit.y;
		}
		else if(target != null)
		{
			float viewX = sideways ? camera.orthographicSize : camera.orthographicSize * aspect;
			float viewY = sideways ? camera.orthographicSize * aspect : camera.orthographicSize;

			position.x = ClampToArea(target.position.x, movementAreaLimit.x, areaX - viewX);
			position.y = ClampToArea(target.position.y, movementAreaLimit.y, areaY - viewY);
		}

		transform.position = position;
	}

	/// <summary>
	/// An area smaller than the view keeps the view on its centre.
	/// </summary>
	private float ClampToArea(float value, float centre, float range)
	{
		return range <= 0.0f ? centre : Mathf.Clamp(value, centre - range, centre + range);
	}

	/// <summary>
	/// Ends the roll upright to the world's new up and tells WorldManager the turn is over.
	/// </summary>
	public void StopRotation()
	{
		transform.LookAt(transform.position + transform.forward, WorldManager.Instance.GetWorldUp());

		WorldManager.Instance.EndRotation();
	}
}
