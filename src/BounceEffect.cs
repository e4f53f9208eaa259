/*
 * Makes an object hop upward again and again from its local position. After startDelay it waits
 * out bounceCooldown, then rises and falls along the absolute sine of a timer. Once the sine turns
 * negative, it snaps back and restarts the cooldown.
 */
using UnityEngine;

public class BounceEffect : MonoBehaviour {

	public float bounceSpeed = 5;
	public float maxBounceDistance = 25;
	Vector3 originalPosition = Vector3.zero;
	private float timer;

	public float bounceCooldown = 1.0f;
	private float bounceCooldownTimer;

	public float startDelay = 0.0f;

	public void Start()
	{
		originalPosition = transform.localPosition;

		// Update is held off until LateStart, which reads the position again after the delay.
		enabled = false;
		Invoke("LateStart", startDelay);
	}

	public void LateStart()
	{
		originalPosition = transform.localPosition;
		enabled = true;
	}

	public void Update()
	{
		if (bounceCooldownTimer > bounceCooldown)
		{
			timer += Time.deltaTime * bounceSpeed;
			float yDisplacement = Mathf.Sin(timer);
			float bounceHeight = maxBounceDistance * Mathf.Abs(yDisplacement);

			Vector3 offset = Vector3.up * bounceHeight;
			transform.localPosition = originalPosition + offset;

			// The sine goes negative once timer passes pi, so one hop lasts about pi / bounceSpeed
			// seconds; with bounceSpeed 5 that is about 0.63 s.
			if (yDisplacement < 0.0f)
			{
				transform.localPosition = originalPosition;
				timer = 0.0f;
				bounceCooldownTimer = 0.0f;
			}
		}
		else
			bounceCooldownTimer += Time.deltaTime;
	}
}
