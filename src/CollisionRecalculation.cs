/*
 * Removes itself when the object has no RigidbodyController. Otherwise it handles every contact
 * and keeps the last contact's points for two sets of gizmo lines.
 */
using UnityEngine;

/// <summary>
/// On each contact, sets this body's position again and clears its accumulated net force in RigidbodyController.
/// </summary>
public class CollisionRecalculation : MonoBehaviour {

	/// <summary>
	/// First gizmo set: the other object's position to the new position, in green.
	/// </summary>
	Vector3[] debugPoints = new Vector3[2];
	Color[] debugColors = new Color[2];
	
	/// <summary>
	/// Second gizmo set: the other object, the contact point, this object's position and the new
	/// position, in white.
	/// </summary>
	Vector3[] debugPoints2 = new Vector3[4];
	Color[] debugColors2 = new Color[4];

	RigidbodyController rigidbodyController;

	public void Start()
	{
		rigidbodyController = GetComponent<RigidbodyController>();

		// This removes only this component; the game object stays.
		if (rigidbodyController == null)
			GameObject.Destroy(this);
	}

	public void OnCollisionEnter(Collision other)
	{
		GameObject colliderObject = other.gameObject;

		foreach (ContactPoint contact in other.contacts)
		{
				// contact.point + (position - contact.point) reduces to the current position, so
				// newPosition equals transform.position.
				Vector3 correction = Vector3.zero;
			    Vector3 contactToCenter = gameObject.transform.position - contact.point;

			    correction += contactToCenter;
			    Vector3 newPosition = contact.point + correction;

				transform.position = newPosition;

				debugPoints[0] = colliderObject.transform.position;
				debugPoints[1] = newPosition;

				debugColors[0] = Color.green;
				debugColors[1] = Color.green;

				debugPoints2[0] = colliderObject.transform.position;
				debugPoints2[1] = contact.point;
				debugPoints2[2] = transform.position;
				debugPoints2[3] = newPosition;

				debugColors2[0] = Color.white;
				debugColors2[1] = Color.white;
				debugColors2[2] = Color.white;
				debugColors2[3] = Color.white;

				// This runs once per contact point, so a collision with several contacts resets
				// the net force several times.
				rigidbodyController.NetforceController.ResetNetForce();
		}
	}

	public void OnDrawGizmos()
	{
		Utility.DrawLines(debugPoints2, debugColors2);
		Utility.DrawLines(debugPoints, debugColors);
	}
}
