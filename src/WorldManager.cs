using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the world's down and turns it a quarter on the player's request: every body takes the new
/// gravity, the player eases into it and the camera rolls with him until CameraController reports
/// the end of the turn.
/// </summary>
public class WorldManager : MonoBehaviour
{
	private static WorldManager instance;

	private SimpleDirection worldDown = SimpleDirection.Down;
	private bool isRotating = false;
	private bool hasRotationPower = false;

	private RigidbodyController[] rigidbodies = new RigidbodyController[0];
	private List<Platform> constantPlatforms = new List<Platform>();

	public static WorldManager Instance
	{
		get
		{
			if(instance == null)
				instance = (WorldManager)FindObjectOfType(typeof(WorldManager));

			return instance;
		}
	}

	public void Start()
	{
		ResetReferences();
	}

	/// <summary>
	/// Collects the bodies and constant platforms again; entries destroyed later are skipped.
	/// </summary>
	public void ResetReferences()
	{
		rigidbodies = (RigidbodyController[])FindObjectsOfType(typeof(RigidbodyController));

		constantPlatforms.Clear();
		foreach(Platform platform in (Platform[])FindObjectsOfType(typeof(Platform)))
		{
			if(platform.isConstant)
				constantPlatforms.Add(platform);
		}
	}

	public bool WorldIsRotating()
	{
		return isRotating;
	}

	public void GivePlayerRotationPower(bool power)
	{
		hasRotationPower = power;
	}

	public bool HasRotationPower()
	{
		return hasRotationPower;
	}

	public Vector3 GetWorldUp()
	{
		return -Utility.WorldDirectionToVector(worldDown);
	}

	public Vector3 GetWorldRight()
	{
		return Vector3.Cross(GetWorldUp(), Vector3.forward);
	}

	/// <summary>
	/// Turns the world so that the side the player faces becomes down; needs rotation power, a
	/// living player and no turn running.
	/// </summary>
	public void RotateWorld()
	{
		GameObject player = GameManager.Instance.GetPlayer();

		if(!hasRotationPower || isRotating || player == null || !player.GetComponent<PlayerController>().IsAlive())
			return;

		Vector3 facing = player.GetComponent<PlayerController>().IsFacingRight() ? player.transform.right : -player.transform.right;

		if(Mathf.Abs(facing.x) > Mathf.Abs(facing.y))
			worldDown = facing.x > 0.0f ? SimpleDirection.Right : SimpleDirection.Left;
		else
			worldDown = facing.y > 0.0f ? SimpleDirection.Up : SimpleDirection.Down;

		isRotating = true;

		RigidbodyController.Gravity playerGravity = player.GetComponent<RigidbodyController>().gravityController;
		Vector3 playerGravityBefore = playerGravity.GetGravityDirectionV();

		foreach(Platform platform in constantPlatforms)
		{
			if(platform != null)
				platform.ParentAttachments();
		}

		foreach(RigidbodyController body in rigidbodies)
		{
			if(body != null)
			{
				body.gravityController.SetGravityDirectionE(worldDown);
				body.BroadcastMessage("RecalculateGravityDirection");
			}
		}

		// The player eases from his old gravity into the new one, and his turn ends the world's.
		playerGravity.SetGravityDirectionV(playerGravityBefore);
		player.SendMessage("RotateRigidbody");
	}

	/// <summary>
	/// Called by CameraController.StopRotation once the player has finished turning.
	/// </summary>
	public void EndRotation()
	{
		isRotating = false;

		foreach(Platform platform in constantPlatforms)
		{
			if(platform != null)
				platform.UnparentAttachements();
		}

		EventSystem.Instance.PostEvent(new EventRequestData("RecalculateGravityDirectionEventEnd", "RecalculateGravityDirectionEventEnd", gameObject, 0.0f));

		GameManager.Instance.session.rotationCount++;

		RotationCountDown countDown = (RotationCountDown)FindObjectOfType(typeof(RotationCountDown));
		if(countDown != null)
			countDown.DecreaseCount();
	}
}
