/*
 * Lets a moving box kill the player on contact. Update times how long the box has kept changing
 * position outside a world rotation. It also marks the box in the air once a rotation happens, and
 * that mark lasts until the box stops. A side or underside contact with the player kills only
 * after that time exceeds KillSpeed seconds while in the air. A contact close to the gravity
 * direction kills once the box has moved for more than 0.1 seconds.
 */
using UnityEngine;

public class BoxKill : WorldObject
{
    /// <summary>
    /// Compared against CurrentSpeed, which counts seconds of continuous movement, not distance per
    /// second.
    /// </summary>
    public float KillSpeed = 3;

    bool KillSpeedReached = false;

    float CurrentSpeed = 0;

    public bool CanKill = true;

    Vector3 CurrentPosition = Vector3.zero;
    Vector3 PreviusPosition = Vector3.zero;
    Vector3 HoldPosition = Vector3.zero;

    bool InAir = false;

    RigidbodyController rigidbodyController;

    bool Moving = false;

    public override void Start()
    {
        base.Start();
        rigidbodyController = GetComponent<RigidbodyController>();
        CurrentPosition = transform.position;
    }


    void Update()
    {
        CurrentPosition = transform.position;

        MovingCheck();

        // MovingCheck has already cleared InAir for this frame, so setting it here keeps it true
        // throughout the rotation.
        if (worldManager.WorldIsRotating())
        {
            InAir = true;
        }

        if (CurrentSpeed > KillSpeed)
        {
            KillSpeedReached = true;
        }
    }


    public void MovingCheck()
    {
        // PreviusPosition lags behind through HoldPosition, so once the box is moving, a single
        // still frame can still count as moving before the check fails and resets the timer.
        if ((worldManager.WorldIsRotating() == false) && (PreviusPosition != CurrentPosition))
        {
            if (!Moving)
            {
                HoldPosition = CurrentPosition;
            }
            Moving = true;
            PreviusPosition = HoldPosition;
            HoldPosition = CurrentPosition;

            CurrentSpeed = CurrentSpeed + Time.deltaTime;
        }
        else
        {
            Moving = false;
            CurrentSpeed = 0;
            KillSpeedReached = false;
            InAir = false;
        }

    }


    public void OnTriggerEnter(Collider other)
    {
        Vector3 direction = other.gameObject.transform.position - transform.position;

        // A dot product below 0.5 means the player is more than 60 degrees away from this box's up
        // direction, that is, beside or below it.
        if (Vector3.Dot(direction.normalized, -rigidbodyController.GetGravityDirection()) < 0.5f)
        {
            if (KillSpeedReached == true && CanKill == true && InAir == true)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    KillPlayer();
                }
            }
        }

        // A dot product below -0.88 means the player lies within about 28 degrees of straight down
        // along gravity, so the box is coming down onto them.
        if (Vector3.Dot((other.gameObject.transform.position - transform.position).normalized, (-rigidbodyController.GetGravityDirection())) < -0.88f)
        {
            if (CanKill == true && CurrentSpeed > 0.1)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    KillPlayer();
                }
            }
        }
    }


    public void OnCollisionEnter(Collision other)
    {
        Vector3 direction = other.gameObject.transform.position - transform.position;

        if (Vector3.Dot(direction.normalized, -rigidbodyController.GetGravityDirection()) < 0.5f)
        {
            if (KillSpeedReached == true && CanKill == true && InAir == true)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    KillPlayer();
                }
            }
        }

        if (Vector3.Dot((other.gameObject.transform.position - transform.position).normalized, (-rigidbodyController.GetGravityDirection())) < -0.88f)
        {
            if (CanKill == true && CurrentSpeed > 0.1)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    KillPlayer();
                }
            }
        }
    }


    public void KillPlayer()
    {
        gameManager.GetPlayer().GetComponent<PlayerController>().Kill();
    }
}
