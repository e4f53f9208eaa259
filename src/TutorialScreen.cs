/*
 * Tutorial screen base. On Start it finds the InputManager object and registers this object as a
 * listener. stepIndex starts at StepOne and is advanced by derived classes through Update and
 * InputMessage.
 */
using UnityEngine;

public class TutorialScreen : WorldObject
{
	public TutorialSign tutorialSign;

	public enum StepState
	{
		StepOne, StepTwo, StepThree, StepFour, FinishedSteps,
	}

	protected StepState stepIndex;

	protected GameplayInputManager inputManager;

	public override void Start()
	{
		base.Start();

		inputManager = GameObject.Find("InputManager").GetComponent<GameplayInputManager>();
		inputManager.AddToListenerList(gameObject);
	}

	public virtual void Update()
	{

	}

	// Interface for for controller messaging
	public virtual void InputMessage(string message)
	{

	}
}
