using UnityEngine;

/// <summary>
/// Invisible catcher that hands every press, drag and release on to its message reciever.
/// </summary>
public class DummyInputReciever : InputReciever
{
	public override bool PressMessage(InputData inputData)
	{
		return Forward("PressMessage", inputData);
	}

	public override bool DragMessage(InputData inputData)
	{
		return Forward("DragMessage", inputData);
	}

	public override bool ReleaseMessage(InputData inputData)
	{
		return Forward("ReleaseMessage", inputData);
	}

	bool Forward(string message, InputData inputData)
	{
		if(!respondToInput || messageReciever == null)
			return false;

		messageReciever.SendMessage(message, inputData);
		return true;
	}
}
