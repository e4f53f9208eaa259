/*
 * Adds no steps of its own; input only reaches the base handler.
 */
using UnityEngine;

public class TutorialScreen_Two : TutorialScreen
{
	public override void InputMessage(string message)
	{
		base.InputMessage(message);
	}
}
