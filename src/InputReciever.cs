using UnityEngine;

/// <summary>
/// Base for objects clicked or dragged with the mouse; the engine's mouse messages become press,
/// drag and release messages carrying the pointer's world position and its move since the last one.
/// </summary>
public class InputReciever : MonoBehaviour
{
	protected static GameManager gameManager;

	public bool respondToInput = true;
	public GameObject messageReciever;
	public GameObject inputPassThrough;

	private Vector3 m_lastPosition;

	// Filled in Awake, since buttons made by a screen's Start are initialised before their own Start.
	void Awake()
	{
		if(gameManager == null)
			gameManager = GameManager.Instance;
	}

	public virtual bool PressMessage(InputData inputData)
	{
		return false;
	}

	public virtual bool DragMessage(InputData inputData)
	{
		return false;
	}

	public virtual bool ReleaseMessage(InputData inputData)
	{
		return false;
	}

	InputData GetInputData()
	{
		Vector3 position = Utility.ScreenToWorldPosition(Input.mousePosition);
		InputData inputData = new InputData(position, position - m_lastPosition);
		m_lastPosition = position;
		return inputData;
	}

	void OnMouseDown()
	{
		m_lastPosition = Utility.ScreenToWorldPosition(Input.mousePosition);
		PressMessage(GetInputData());
	}

	void OnMouseDrag()
	{
		DragMessage(GetInputData());
	}

	void OnMouseUp()
	{
		// A move made in the frame of release is the drag's last step, so it is sent as one first.
		InputData inputData = GetInputData();
		if(inputData.GetDeltaPosition() != Vector3.zero)
			DragMessage(inputData);

		ReleaseMessage(new InputData(inputData.position, Vector3.zero));
	}
}
