/*
 * Changes the gravity direction of whatever touches it, whether through a trigger or a collision,
 * then posts a gravity-shift event. While inactive, it ignores everything except an object
 * carrying a GravityPowerTrigger, which switches it on.
 */
using UnityEngine;

public class GravitySpot : WorldObject {

	public SimpleDirection gravityDirectionChange;

    public bool effectOnlyPlayer = false;

    public bool isActive = true;

	public GravitySpot() {
	}

    public void LateUpdate()  {
        if (worldManager.WorldIsRotating()) {
			// Keeps world forward as its facing and matches its up to the camera's up, so it turns
			// with the view while the world rotates.
			transform.LookAt(transform.position + Vector3.forward, Camera.main.transform.up);
		}
	}

	public void OnTriggerEnter(Collider collision) {
		Activate(collision.gameObject);
	}

	public void OnCollisionEnter(Collision collision) {
		Activate(collision.gameObject);
    }

	public void Activate(GameObject other) {

        bool otherIsPlayer = other.CompareTag("Player");

        // This reduces to: any object when effectOnlyPlayer is false, otherwise only Player-tagged
        // objects.
        if (!effectOnlyPlayer || (effectOnlyPlayer && otherIsPlayer != false)) {
            if (isActive == true) {
                // Dead players keep their current gravity.
                if (otherIsPlayer && !other.GetComponent<PlayerController>().IsAlive()) {
                    return;
                }
                if (other.GetComponent<RigidbodyController>()) {
                    other.GetComponent<RigidbodyController>().gravityController.SetGravityDirectionE(gravityDirectionChange);
                    // Runs after the new direction is set, so receivers recalculate from it.
                    other.BroadcastMessage("RecalculateGravityDirection");
                    EventSystem.Instance.PostEvent(new EventRequestData("GRAVITY_SHIFT", "EvaluateEffectEvent", this.gameObject, 0f));
                }
            } else {
                if (other.GetComponent<GravityPowerTrigger>()) {
                    EventSystem.Instance.PostEvent(new EventRequestData("GRAVITY_INVERTER_ACTIVATE", "EvaluateEffectEvent", this.gameObject, 0f));
                    // Switching on does not change gravity for the activating object in this same
                    // call.
                    isActive = true;
                    if (this.rigidbody) {
                        Destroy(this.rigidbody);
                    }
                }
            }
        }
	}

}
