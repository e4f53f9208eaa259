using UnityEngine;

/// <summary>
/// Wraps rigidbody objects that leave a rectangle centred on this object to the opposite side, or
/// kills them.
/// </summary>
public class WorldWrapper : MonoBehaviour {
	
	//kill objects instead of wrapping them
	public bool m_UseDeathWrap = false;
	
	//transforms
	private Transform m_GameCamera;
	
	//these are the rigidbodies that need to be wrapped int he world
	private RigidbodyController[] m_WrappableObjects;
	
	//size of the wrapping area
	public float m_Width = 10.0f;
	public float m_Height = 10.0f;
	
	//debug parameters
	public bool m_DebugCopyCameraSettings = false;
	
	//debug rectangle
	private Rect m_DebugRect = new Rect();
	
	//position
	private Vector3 m_Position = Vector3.zero;
	
	public float m_WorldWrapBuffer = 2.0f;
	
	// Use this for initialization
	public void Start() 
	{
		m_GameCamera = Camera.main.gameObject.transform;
		
		m_Position = transform.position;
		
		// The list is taken once at start; objects created later are not wrapped, and destroyed
		// ones show up as null.
		m_WrappableObjects = (RigidbodyController[])
			GameObject.FindObjectsOfType(typeof(RigidbodyController));
	}

	float ClampToUnitRange(float value)
	{
		if (value > 1.0f)
		{
			value = 1.0f;
		}
		else if (value < -1.0f)
		{
			value = -1.0f;
		}

		return value;
	}
	
	// Update is called once per frame
	public void LateUpdate() {
		
		//make it always face the camera
		transform.LookAt(transform.position + m_GameCamera.forward, m_GameCamera.up);
		
		foreach (RigidbodyController rigid in m_WrappableObjects)
		{
			//void during level transition time
			if (rigid == null)
			{
				continue;
			}

			Vector3 position = rigid.transform.position;
			Vector3 newPosition = position;
			
			//find relative position to the wrapper
			Vector3 relativePosition = newPosition - m_Position;
			
			float movementRange = 0.0f;
			float heightRange = 0.0f;
			
			// Width and height swap when the wrapper's up is turned away from world up, which
			// allows for a 90-degree world rotation.
			if(Mathf.Abs(Vector3.Dot(transform.up, Vector3.up)) >= 0.9f)
			{
				movementRange = m_Width * 0.5f;
				heightRange = m_Height * 0.5f;
			}
			else
			{
				movementRange = m_Height * 0.5f;
				heightRange = m_Width * 0.5f;
			}
			
			//horizontal world wrapping
			if (Mathf.Abs(relativePosition.x) > movementRange)
			{
				// Offsets beyond the range are clamped to ±1, so with width 10 an object at x 6
				// moves by -10 to x -4.
				float signX = ClampToUnitRange(relativePosition.x);
				signX = -signX;
				
				Vector3 moveVector = Vector3.zero;
				moveVector.x = signX;
				moveVector *= movementRange * 2.0f;
				
				newPosition += moveVector;
			}
			
			//vertical world wrapping
			if (Mathf.Abs(relativePosition.y) > heightRange)
			{
				float signY = ClampToUnitRange(relativePosition.y);
				signY = -signY;
				
				Vector3 moveVector = Vector3.zero;
				moveVector.y = signY;
				moveVector *= heightRange * 2.0f;
				
				newPosition += moveVector;
			}
			
			//send message if the object has been wrapped
			if (newPosition != position)
			{

				// Wrapped objects are ungrounded so they do not keep their old ground contact
				// after the jump.
				SendMessageHelper.SendMessage(rigid.gameObject, "Unground", false);

				// kill player upon world wrapping
				PlayerController playerController = rigid.gameObject.GetComponent<PlayerController>();
				if (m_UseDeathWrap)
				{
					SendMessageHelper.SendMessage(rigid.gameObject, "Kill", false);

					//removes the world object reference
					WorldManager.Instance.ResetReferences();
				}
				else if (playerController == null || playerController.IsAlive())
				{
					SendMessageHelper.SendMessage(rigid.gameObject, "OnWorldWrapped", false);

					rigid.transform.position = newPosition;		
				}
			}
		}
	}
	
	//debug rectangle
	public void OnDrawGizmos()
	{
		if (m_DebugCopyCameraSettings)
		{
			Transform cameraTransform = Camera.main.gameObject.transform;
			Rect positioningRect = Camera.main.GetComponent<CameraController>().movementAreaLimit;

			// Copies the camera's position and movement area once, then clears the flag.
			transform.position = cameraTransform.position;
			m_Width = positioningRect.width;
			m_Height = positioningRect.height;
			
			m_DebugCopyCameraSettings = false;
		}
		
		Vector3 position = transform.position;
		m_DebugRect.x = position.x;
		m_DebugRect.y = position.y;
		m_DebugRect.width = m_Width;
		m_DebugRect.height = m_Height;
		Utility.DrawRect(m_DebugRect, Color.red, transform.up);
	}	
}
