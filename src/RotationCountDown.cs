/*
 * Shows how many of a level's bonus items remain, as text beside an apple. Start reads the bonus
 * count from GameManager, sets the text and the apple's scale and alpha to their start values, and
 * works out per-item steps. Each DecreaseCount lowers the count and starts a single spin; after
 * the turn, Growing eases scale and alpha up by one step. When the count drops below zero, the
 * apple falls and the object destroys itself three seconds later.
 */
using UnityEngine;

public class RotationCountDown : MonoBehaviour {

	private enum RotationCountDownAnimState{
		None,
		Rotating,
		Growing,
		Falling
	};

	// Reference variables
	private GameManager gameManager;

	// Animation variables
	public float rotateSpeed = 720.0f;
	public float growSpeed = 20.0f;
	private RotationCountDownAnimState animState;
	/// <summary>
	/// Growth per decrement. Example: startSize 1, finalSize 3 and bonusCount 4 give a sizeStep of
	/// 0.5, so the apple reaches size 3 after four items.
	/// </summary>
	private float sizeStep, alphaStep;

	public float startSize = 1.0f;
	public float finalSize = 3.0f;
	private Vector3 desiredSize = Vector3.one;

	public float startAlpha = 0.5f;
	public float finalAlpha = 1.0f;
	private float desiredAlpha = 1.0f;

	public float fallRotation = 360.0f;
	/// <summary>
	/// Per-frame displacement while falling; gravity is scaled by deltaTime, but the velocity
	/// itself is added raw each frame.
	/// </summary>
	private Vector3 curVel = Vector2.zero;
	public Vector2 fallStartVel = new Vector2(-0.05f,0.15f);
	public float fallGravity = 0.5f;
	private float destroyTimer = 3.0f;

	// Object variables
	private int bonusCount;
	public int leftover;
	private TextMesh textMesh;
	public Transform apple;
	private Material appleMaterial;

	public void Awake()
	{
		gameManager = GameManager.Instance;

		textMesh = GetComponentInChildren<TextMesh>();
		appleMaterial = apple.GetComponentInChildren<MeshRenderer>().material;
	}

	public void Start()
	{		
		// Setup Level Info
		int tempCollected, tempLives;
		// Only the bonus count is kept from the level info.
		gameManager.GetLevelInfo(Application.loadedLevelName,out tempCollected, out tempLives, out bonusCount);
		leftover = bonusCount; //bonusCount is the total number of apples available

		// Setup Initial Text
		textMesh.text = leftover.ToString();

		// Setup Initial Scaling
		Vector3 tempSize = Vector3.one*startSize;
		// Only x and y are scaled; z stays 1.
		tempSize.z = 1.0f;
		apple.localScale = tempSize;
		// With zero bonus items the steps are 0, which avoids a division by zero and leaves size
		// and alpha at their start values.
		sizeStep = (bonusCount != 0) ? (finalSize - startSize) / bonusCount:0.0f;
		desiredSize = tempSize;

		// Setup Initial Alpha 
		Color tempColor = appleMaterial.color;
		tempColor.a = startAlpha;
		appleMaterial.color = tempColor;
		alphaStep = (bonusCount != 0) ? (finalAlpha - startAlpha) / bonusCount:0.0f;
		desiredAlpha = startAlpha;
	}

	public void DecreaseCount()
	{
		// Once leftover reaches -1, further calls do nothing.
		if (leftover >= 0)
		{
			//decrement
			leftover--;
			// Example: with bonusCount 1, the first call shows "0" and spins; the second reaches
			// -1, blanks the text and drops the apple.
			textMesh.text = (leftover >= 0) ? leftover.ToString() : string.Empty;
			
			//if leftover is less than 0, apple falls down
			if (leftover < 0)
			{
				animState = RotationCountDownAnimState.Falling;

				//vfx
				EventSystem.Instance.PostEvent(new EventRequestData("ON_ROTATION_APPLE_FALL", "EvaluateEffectEvent", gameObject, 0.0f));

				//test for momentum
				curVel = fallStartVel.x * Vector3.right +
						 fallStartVel.y * Vector3.up;

				//destroy after some time
				Invoke("SelfDestroy", destroyTimer);
			}
			else
			{
				animState = RotationCountDownAnimState.Rotating;
			}
		}
	}

	// Update is called once per frame
	public void Update () {
	
		switch(animState)
		{
			case RotationCountDownAnimState.Rotating:
				AnimState_Rotating();
				break;
			case RotationCountDownAnimState.Growing:
				AnimState_Growing();
				break;
			case RotationCountDownAnimState.Falling:
				AnimState_Falling();
				break;
		}
	}

	/// <summary>
	/// Unity returns Euler angles in 0..360, so the sum crosses 360 in the frame the turn
	/// completes.
	/// </summary>
	private void AnimState_Rotating()
	{
		//rotating
		Vector3 tempEuler = apple.localEulerAngles;
		tempEuler.z += Time.deltaTime*rotateSpeed;
	
		//after 360 degree turn
		if (tempEuler.z >= 360.0f)
		{
			tempEuler.z = 0.0f;
			animState = RotationCountDownAnimState.Growing;

			//increase size and alpha once a rotation is done
			desiredSize.x += sizeStep;
			desiredSize.y += sizeStep;
			desiredAlpha += alphaStep;
		}

		apple.localEulerAngles = tempEuler;
	}
	
	private void AnimState_Growing()
	{
		//lerp to desired
		apple.localScale = Vector3.Lerp(apple.localScale,desiredSize,Time.deltaTime*growSpeed);

		//lerp to desired
		Color tempColor = appleMaterial.color;
		// Scale and alpha both ease toward their targets by a deltaTime-based fraction of the
		// remaining gap; only the alpha test ends the phase, and it snaps the scale too.
		tempColor.a = Mathf.Lerp(tempColor.a, desiredAlpha, Time.deltaTime*growSpeed);
		appleMaterial.color = tempColor;

		//when has reached desired
		if (tempColor.a >= desiredAlpha)
		{
			apple.localScale = desiredSize;
			tempColor.a = desiredAlpha;
			appleMaterial.color = tempColor;

			animState = RotationCountDownAnimState.None;
		}
	}

	private void AnimState_Falling()
	{
		curVel += -Vector3.up * fallGravity * Time.deltaTime;
		Vector3 tempPos = apple.position;
		tempPos.x += curVel.x;
		tempPos.y += curVel.y;
		apple.position = tempPos;
		
		//rotating around
		Vector3 tempEuler = apple.localEulerAngles;
		tempEuler.z += Time.deltaTime*fallRotation;
		apple.localEulerAngles = tempEuler;
	}

	/// <summary>
	/// Invoked by name from DecreaseCount once the apple starts falling.
	/// </summary>
	public void SelfDestroy()
	{
		Destroy(gameObject);
	}
}
