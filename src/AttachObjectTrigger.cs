/*
 * Makes this object carry RigidbodyController objects that settle on it. Four thin dummy colliders
 * around the box report collision stay and exit messages through SendMessageHelper. An object
 * whose gravity points straight from the reporting sensor into this box is attached and loses
 * gravity. Each LateUpdate then moves it by the same offset this object moved that frame. An exit
 * with the same alignment, or the end of a gravity recalculation event, detaches objects, restores
 * their gravity and gives any MaintainMomentum a push along the last movement direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttachObjectTrigger: MonoBehaviour
{
    /// <summary>
    /// Depth is the thickness of each side collider; the width factor is the share of the box's
    /// edge length each one covers, so 0.7 leaves the corners uncovered.
    /// </summary>
    public float dummyColliderDepth = .5f;
    public float dummyColliderWidthFactor = .7f;

    /// <summary>
    /// Scales the unit movement direction into the push given on detach; moving right at the
    /// default 25 gives forceToAdd (25,0,0).
    /// </summary>
    public float momentumForceMultiplier = 25.0f;
    private RigidbodyController rigidbodyController;
    List<GameObject> attachments = new List<GameObject>();
    /// <summary>
    /// Entries that lose their RigidbodyController are queued here and removed after the move loop,
    /// so removing them does not shift indexes in the middle of the loop.
    /// </summary>
    List<GameObject> removeList = new List<GameObject>();
    WorldManager worldmanager;

    Vector3 lastPosition = Vector3.zero;
    Vector3 difference = Vector3.zero;
    Vector3 moveDir = Vector3.zero;

    // Use this for initialization
    public void Start()
    {
        SetupDummyCollision();

        worldmanager = WorldManager.Instance;
        rigidbodyController = GetComponent<RigidbodyController>();

        SendMessageHelper sendMessageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
        sendMessageHelper.RegisterComplexFunction(CollisionMessageStay);
        sendMessageHelper.RegisterComplexFunction(CollisionMessageExit);
        EventSystem.Instance.AddEventRecieverFunction(RecalculateGravityDirectionEventEnd, true);
    }


    void SetupDummyCollision()
    {
        Vector3 collSize = GetComponent<BoxCollider>().size;
        Vector3 scale = transform.lossyScale;
        Vector3 pos = transform.position;
        GameObject sideCollider = null;

        // Each collider's centre is offset by half the scaled box size along up or right; for
        // example, size.y 2 with scale.y 1.5 puts the top collider 1.5 units above the centre.
        sideCollider = Utility.CreateDummyCollider("DummyCollider1", gameObject, transform, new Vector3(collSize.x * dummyColliderWidthFactor, dummyColliderDepth, collSize.z), true);
        sideCollider.transform.position = pos + transform.up * (collSize.y * scale.y) * .5f;
        sideCollider = Utility.CreateDummyCollider("DummyCollider2", gameObject, transform, new Vector3(dummyColliderDepth, collSize.y * dummyColliderWidthFactor, collSize.z), true);
        sideCollider.transform.position = pos + transform.right * (collSize.x * scale.x) * .5f;

        sideCollider = Utility.CreateDummyCollider("DummyCollider3", gameObject, transform, new Vector3(collSize.x * dummyColliderWidthFactor, dummyColliderDepth, collSize.z), true);
        sideCollider.transform.position = pos - transform.up * (collSize.y * scale.y) * .5f;
        sideCollider = Utility.CreateDummyCollider("DummyCollider4", gameObject, transform, new Vector3(dummyColliderDepth, collSize.y * dummyColliderWidthFactor, collSize.z), true);
        sideCollider.transform.position = pos - transform.right * (collSize.x * scale.x) * .5f;
    }

    public void LateUpdate()
    {
        // The delta and lastPosition are updated before the empty check, so an object attached
        // later does not inherit movement from frames when nothing was attached.
        difference = transform.position - lastPosition;
        moveDir = difference.normalized;
        lastPosition = transform.position;

        int count = attachments.Count;

        if (count <= 0)
            return;
        
        for (int i = 0; i < count; i++)
        {
            // Attached objects are moved directly by this frame's delta rather than through
            // physics, so they ride along exactly.
            if (attachments[i].GetComponent<RigidbodyController>())
            {
                Debug.DrawLine(transform.position, attachments[i].transform.position, Color.blue);
                Vector3 pos = attachments[i].transform.position;
                pos += difference;
                attachments[i].transform.position = pos;
            }
            else
            {
                LateRemoveAttachee(attachments[i]);
            }
        }

        foreach (GameObject go in removeList)
        {
            attachments.Remove(go);
        }
        removeList.Clear();
    }


    public void CollisionMessageStay(object[] messages)
    {
        // Attachment is ignored while the world rotates, because gravity directions are changing
        // during that time.
        if (!worldmanager.WorldIsRotating())
        {
            GameObject attacher = (GameObject)messages[0];
            RigidbodyController rc = attacher.GetComponent<RigidbodyController>();

            if (rc != null && attachments.Contains(attacher) == false)
            {
                GameObject sensor = (GameObject)messages[1];
                // Both vectors are unit length, so the dot product reaches 1 only when they point
                // the same way. With the attacher's gravity pointing down, only the sensor above
                // the box centre qualifies.
                if (Vector3.Dot(rc.GetGravityDirection(), (transform.position - sensor.transform.position).normalized) >= 1.0f)
                {
                    AttachObject(attacher);
                }
            }
        }
    }

    public void CollisionMessageExit(object[] messages)
    {
        GameObject attacher = (GameObject)messages[0];
        RigidbodyController rc = attacher.GetComponent<RigidbodyController>();

        if (rc != null && attachments.Contains(attacher) == true)
        {
            GameObject sensor = (GameObject)messages[1];
            if (Vector3.Dot(rc.GetGravityDirection(), (transform.position - sensor.transform.position).normalized) >= 1.0f)
            {
                DetachObject(attacher);
            }
        }
    }


    /// <summary>
    /// Callers must pass an object that has a RigidbodyController, because rc is used without a
    /// check. Duplicates are ignored.
    /// </summary>
    public void AttachObject(GameObject attacher)
    {
        if (attachments.Contains(attacher) == false)
        {
            RigidbodyController rc = attacher.GetComponent<RigidbodyController>();           
            rc.EnableGravity(false);
            attachments.Add(attacher);

            if (rigidbodyController != null)
            {
                // Unground is sent to the attacher only when this object itself has a
                // RigidbodyController.
                SendMessageHelper.SendMessage(attacher, "Unground", false);
            }
        }
    }

    public void DetachObject(GameObject attacher)
    {
        bool removed = attachments.Remove(attacher.gameObject);
        if (removed)
        {
            RigidbodyController rc = attacher.GetComponent<RigidbodyController>();
            rc.EnableGravity(true);
            SendMessageHelper.SendMessage(attacher, "Unground", false);

            MaintainMomentum mm = attacher.GetComponent<MaintainMomentum>();
            if (mm != null)
            {
                mm.activated = true;
                // The push uses the direction of the last LateUpdate; if this object did not move,
                // the normalized zero vector stays zero and no push results.
                mm.forceToAdd = moveDir * momentumForceMultiplier;
            }
        }
    }

    /// <summary>
    /// Missing or destroyed entries are only queued; the list is cleared at the end in every case,
    /// so nothing remains attached.
    /// </summary>
    public void DetachAllObjects()
    {
        foreach (GameObject att in attachments)
        {
            if (att != null)
            {
                RigidbodyController rc = att.GetComponent<RigidbodyController>();
                if (rc != null)
                {
                    rc.EnableGravity(true);
                    SendMessageHelper.SendMessage(att, "Unground", false);

                    MaintainMomentum mm = att.GetComponent<MaintainMomentum>();
                    if (mm != null)
                    {
                        mm.activated = true;
                        mm.forceToAdd = moveDir * momentumForceMultiplier;
                    }
                }
                else
                {
                    LateRemoveAttachee(att);
                }
            }
            else
            {
                LateRemoveAttachee(att);
            }
        }
        attachments.Clear();
    }

    public void LateRemoveAttachee(GameObject attachee)
    {
        removeList.Add(attachee);
    }

    /// <summary>
    /// Registered with EventSystem in Start, so every gravity recalculation end drops all carried
    /// objects.
    /// </summary>
    public void RecalculateGravityDirectionEventEnd(EventRequestData data)
    {
        DetachAllObjects();
    }

    /// <summary>
    /// Returns the live list itself, so changes a caller makes affect which objects get carried.
    /// </summary>
    public List<GameObject> GetAttachmentList()
    {
        return attachments;
    }
}
