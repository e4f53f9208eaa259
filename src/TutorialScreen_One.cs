/*
 * Two-step tutorial. Pressing GravityButton while rotation power is available moves to step two.
 * Step two finishes once the player's up axis points mostly away from the EndLevel object.
 */
using UnityEngine;

public class TutorialScreen_One : TutorialScreen
{
	private Transform grandMother;
	private Transform player;

	public override void Start()
	{
		base.Start();

		grandMother = GameObject.Find("EndLevel").transform;
		player = GameObject.Find("Player").transform;
	}

	public override void Update()
	{
		base.Update();

		if (stepIndex == StepState.StepTwo)
		{
			Vector3 playerCoreToMother = Vector3.Normalize(grandMother.transform.position - player.transform.position);

			float dot = Vector3.Dot(playerCoreToMother, player.up);

			// A dot of -0.75 or less means the angle between the player's up and the direction to
			// EndLevel is about 139 degrees or more.
			if (dot <= -0.75f)
			{
				tutorialSign.AdvanceStepIcon();
				stepIndex = StepState.FinishedSteps;
			}
		}
	}

	public override void InputMessage(string message)
	{
		base.InputMessage(message);

		if (stepIndex == StepState.StepOne)
		{
			if (message == "GravityButton" && worldManager.HasRotationPower())
			{
				tutorialSign.AdvanceStepIcon();
				stepIndex = StepState.StepTwo;
			}
		}
	}
}
