/*
 * Handles an apple pickup. At start it registers the STAR_GAINED effect event for this object with
 * the VFX manager. When a living player touches it, through either a collision or a trigger, it
 * posts that event, adds one Apple point and deactivates itself and all its children.
 */
using UnityEngine;

public class ApplePickup : WorldObject
{
	public override void Start ()
	{
		base.Start();
        VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("STAR_GAINED", "EvaluateEffectEvent", gameObject, 0));
    }

    public void OnCollisionEnter(Collision other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null && pc.IsAlive() == true)
        {
            EventSystem.Instance.PostEvent(new EventRequestData("STAR_GAINED", "EvaluateEffectEvent", gameObject, 0));
            gameManager.ScoreAdd(GameManager.ScoreType.Apple, 1);
            // While deactivated, the object gets no further collision or trigger calls, so one
            // apple scores only once.
            gameObject.SetActiveRecursively(false);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();
        if (pc != null && pc.IsAlive() == true)
        {
            EventSystem.Instance.PostEvent(new EventRequestData("STAR_GAINED", "EvaluateEffectEvent", gameObject, 0));
            gameManager.ScoreAdd(GameManager.ScoreType.Apple, 1);
            gameObject.SetActiveRecursively(false);
        }
    }
}
