/*
 * Builds a platform from optional behaviours, each a Platform_BaseClass settings object switched
 * on by its isEnabled flag. Start initializes the enabled moving, temporary and expanding settings
 * with this GameObject. Update and LateUpdate forward to them only while the world manager reports
 * the world is not rotating. Player collisions activate the temporary and expanding behaviours.
 * LateUpdate also forces the rigidbody kinematic each frame, and a constant platform copies the
 * main camera's rotation and can parent or unparent the objects listed by its AttachObjectTrigger.
 */
using UnityEngine;

public class Platform : WorldObject
{
    // Constant Setting
    public bool isConstant = false;

    // Platform Settings
    public Platform_Moving moveSetting = new Platform_Moving();
    public Platform_Temporary temporarySetting = new Platform_Temporary();
    public Platform_Expand expandingSetting = new Platform_Expand();
    public Platform_Trampolean trampoloeanSetting = new Platform_Trampolean();


    public override void Start()
    {
        base.Start();

        // Initiailzae the platform
        if (moveSetting.isEnabled)
        {
            // Each setting captures the platform's position or scale at Start, so its configured
            // offsets are relative to that starting transform.
            moveSetting.Initialize(gameObject);
        }
        if (temporarySetting.isEnabled)
        {
            temporarySetting.Initialize(gameObject);
        }
        if (expandingSetting.isEnabled)
        {
            expandingSetting.Initialize(gameObject);
        }
    }

    public void Update()
    {
        //don't update objects while the world is rotating
        if (!worldManager.WorldIsRotating())
        {
            if (moveSetting.isEnabled)
            {
                moveSetting.Update();
            }

            if (temporarySetting.isEnabled)
            {
                temporarySetting.Update();
            }
            if (expandingSetting.isEnabled)
            {
                expandingSetting.Update();
            }
        }
    }

    public void LateUpdate()
    {
        // Re-forced every frame so physics never moves the platform; only the settings objects
        // drive its transform.
        if (!rigidbody.isKinematic)
        {
            rigidbody.isKinematic = true;
        }

        if (isConstant)
        {
            // A constant platform copies the camera's rotation each frame, so it stays aligned to
            // the screen.
            transform.eulerAngles = Camera.main.transform.eulerAngles;
        }

        //don't update objects while the world is rotating
        if (!worldManager.WorldIsRotating())
        {
            //update move settings
            if (moveSetting.isEnabled)
            {
                moveSetting.LateUpdate();
            }
        }
    }
    // Upon Collision
    public void OnCollisionEnter(Collision other)
    {
        // Only objects tagged Player activate the platform behaviours.
        if (other.gameObject.CompareTag("Player"))
        {
            // Temporary Platform Events
            if (temporarySetting.isEnabled)
            {
                //check if collision with player
                temporarySetting.Activate();
            }

            // Expanding Platform Events
            expandingSetting.OnCollisionEnter();
        }
    }

    public void OnDrawGizmosSelected()
    {
        if(moveSetting != null && moveSetting.isEnabled)
        {
            //draw platform at final position
            Vector3 finalPos = transform.position;
            // The preview cube is placed at the displacement applied along the platform's own
            // right, up and forward axes, drawn at the platform's current scale.
            finalPos += moveSetting.moveDisplacement.x * transform.right;
            finalPos += moveSetting.moveDisplacement.y * transform.up;
            finalPos += moveSetting.moveDisplacement.z * transform.forward;

            Gizmos.DrawWireCube(finalPos, transform.lossyScale);
            moveSetting.Debug();
        }

        if(expandingSetting != null && expandingSetting.isEnabled)
        {
            // Draws a red wire cube at the fully expanded size.
            expandingSetting.Debug(gameObject);
        }
    }

    /// <summary>
    /// For constant platforms only, makes each attached object a child of this platform so it
    /// follows the platform. The list is copied to an array first and then iterated.
    /// </summary>
    public void ParentAttachments()
    {
        if (isConstant)
        {
            AttachObjectTrigger attachObjectController = GetComponent<AttachObjectTrigger>();
            if (attachObjectController)
            {
                GameObject[] attachList = attachObjectController.GetAttachmentList().ToArray();
                foreach (GameObject obj in attachList)
                {
                    obj.transform.parent = transform;
                }
            }
        }
    }

    /// <summary>
    /// Counterpart of ParentAttachments: detaches each listed object to the scene root, again only
    /// for constant platforms.
    /// </summary>
    public void UnparentAttachements()
    {
        if (isConstant)
        {
            AttachObjectTrigger attachObjectController = GetComponent<AttachObjectTrigger>();
            if (attachObjectController)
            {
                GameObject[] attachList = attachObjectController.GetAttachmentList().ToArray();
                foreach (GameObject obj in attachList)
                {
                    obj.transform.parent = null;
                }
            }
        }
    }
}
