/*
 * Shows one step icon at a time and bobs an optional object. Start hides every step and shows the
 * first, and AdvanceStepIcon moves on but does nothing past the last. The bob dips by
 * maxBobDistance times the absolute sine of a timer and never rises above the start.
 */
using UnityEngine;

public class TutorialSign : MonoBehaviour {

	public GameObject[] steps = new GameObject[0];
	private int currentStepIndex;
	private int stepCount;

	public GameObject bobObject;
	public float bobSpeed = 2.0f;
	public float maxBobDistance = 0.5f;
	private float bobTimer;
	private Vector3 originalPosition = Vector3.zero;

	public void Start()
	{
		stepCount = steps.Length;

		if (stepCount > 0)
		{
			foreach (GameObject step in steps)
			{
				step.active = false;
			}

			steps[0].active = true;
		}

		if (bobObject != null)
		{
			originalPosition = bobObject.transform.position;
		}
	}

	public void Update()
	{
		if (bobObject != null)
		{
			bobTimer += Time.deltaTime * bobSpeed;
			float yDisplacement = -maxBobDistance * Mathf.Abs(Mathf.Sin(bobTimer));
			bobObject.transform.position = originalPosition + new Vector3(0.0f, yDisplacement, 0.0f);
		}
	}

	public void AdvanceStepIcon()
	{
		currentStepIndex++;

		if (currentStepIndex < stepCount)
		{
			SetStep(currentStepIndex);
		}
	}

	/// <summary>
	/// Ignores indexes at or past the step count captured in Start.
	/// </summary>
	public void SetStep(int index)
	{
		if (index < stepCount)
		{
			for (int i = 0; i < stepCount; i++)
			{
				steps[i].SetActiveRecursively(i == index);
			}

			currentStepIndex = index;
		}
	}
}
