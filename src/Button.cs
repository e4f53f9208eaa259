using UnityEngine;

/// <summary>
/// Menu button: a press and a release over it send ButtonPressed and ButtonReleased with the
/// object's name to the message reciever; moving off where it was pressed cancels the press. Presses,
/// drags and releases also go on to inputPassThrough, so a drag that starts on a button scrolls.
/// </summary>
public class Button : InputReciever
{
	public KeyboardPointer.HelperData buttonMap = new KeyboardPointer.HelperData();
	public SpriteObject spriteController;
	public bool isPressed = false;

	// Shown while the button is highlighted.
	public SpriteObject highlightSprite;
	private bool m_highlight = false;
	private Bounds m_pressBounds;

	public bool highlight
	{
		get { return m_highlight; }
		set
		{
			m_highlight = value;
			if(highlightSprite != null)
				highlightSprite.SetVisible(value);
		}
	}

	public override bool PressMessage(InputData inputData)
	{
		if(!respondToInput)
			return false;

		isPressed = true;
		// Kept from the press, so a button scrolled along under the pointer is still left by a drag.
		if(inputData != null)
			m_pressBounds = collider.bounds;
		Send("ButtonPressed");
		PassThrough("PressMessage", inputData);
		return true;
	}

	public override bool DragMessage(InputData inputData)
	{
		if(!respondToInput)
			return false;

		if(isPressed && !IsOver(inputData))
			isPressed = false;

		PassThrough("DragMessage", inputData);
		return true;
	}

	public override bool ReleaseMessage(InputData inputData)
	{
		if(!respondToInput)
			return false;

		if(isPressed)
			Send("ButtonReleased");

		isPressed = false;
		PassThrough("ReleaseMessage", inputData);
		return true;
	}

	/// <summary>
	/// Keyboard presses carry no data and always count as over the button.
	/// </summary>
	bool IsOver(InputData inputData)
	{
		if(inputData == null)
			return true;

		Vector3 position = inputData.position;
		position.z = m_pressBounds.center.z;
		return m_pressBounds.Contains(position);
	}

	void Send(string message)
	{
		if(messageReciever != null)
			messageReciever.SendMessage(message, gameObject.name);
	}

	void PassThrough(string message, InputData inputData)
	{
		if(inputPassThrough != null)
			inputPassThrough.SendMessage(message, inputData);
	}
}
