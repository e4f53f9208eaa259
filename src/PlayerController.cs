/*
 * Drives a 2D platformer character whose "down" follows a changeable gravity direction.
 * FixedUpdate turns the body to face gravity, reads left/right input and pushes the
 * RigidbodyController with a force that ramps up while a button is held. Update moves the jump by
 * hand, switches gravity on and off, detects pushing, chooses animations and smooths world
 * rotation. Contact state lives in one CollisionData object shared by reference with the
 * RigidbodyController. It is filled by collision messages from four sensor colliders placed above,
 * right of, below and left of the capsule. Start needs the animation controller that Awake finds,
 * and once Kill runs, Update only plays a scripted death arc.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : WorldObject
{
    /// <summary>
    /// Tuning for the arc DeathUpdate plays: the body moves along -gravity at height*speed units
    /// per second while height drops by deceleration*speed per second. With the defaults it starts
    /// at 20 u/s, height falls 5 per second and reaches zero after 0.4 s, after which the body
    /// moves back along gravity, spinning until deathTime passes. DeathUpdate changes height in
    /// place.
    /// </summary>
    [System.Serializable]
    public class DeathSettings
    {
        public float speed = 10f;
        public float deceleration = 0.5f;
        public float height = 2f;
        public float deathTime = 2.0f;             // How long it takes for the death to take effect
        public float rotationSpeed = 500.0f;       // How fast the rotation is
    }

    /// <summary>
    /// Seconds spent in DeathUpdate; set to -100 after OnPlayerDeath fires, so the threshold is not
    /// crossed again for roughly another hundred seconds.
    /// </summary>
    private float deathTimer = 0.0f;

    public DeathSettings deathSettings = new DeathSettings();

    /// <summary>
    /// Seconds the current direction has been held; reset when input stops or facing flips, and
    /// used as the ramp in CalculateMoveForce.
    /// </summary>
    private float accelerationTimer = 0.0f;

    /// <summary>
    /// Force scale is initialMovementSpeed + movementAcceleration * accelerationTimer with no upper
    /// cap, e.g. 1 + 1.5 * 2 = 4 after two seconds of holding.
    /// </summary>
    public float initialMovementSpeed = 1.0f;
    public float movementAcceleration = 1.5f;

    private bool isFacingRight;
    private bool isMoving;

    private bool isJumping;

    private bool isPushing;

    private Transform animationPlane;
    /// <summary>
    /// Original x scale of the animation plane, kept so facing right sets x to this value and
    /// facing left to its negation without losing the size.
    /// </summary>
    private float animationPlaneFlipValue;

    private AnimationController animationController;
    private RigidbodyController rigidbodyController;
    
    /// <summary>
    /// Unit vector along transform.right or zero, written by CaculateMoveDirection and read by
    /// CalculateMoveForce.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;       // The current 2D direction the player is moving
    
    /// <summary>
    /// Handed to the RigidbodyController in Start, so both components read and write the same
    /// contact flags.
    /// </summary>
    private CollisionData collisionData = new CollisionData();

    private bool isAlive = true;

    /// <summary>
    /// While jumping this is the current upward speed, not a height: JumpUpdate moves by jumpHeight
    /// * deltaTime and lowers it each frame; _jumpHeight keeps the value copied in Start and
    /// restored by JumpAction.
    /// </summary>
    public float jumpHeight = 12.0f;
    private float _jumpHeight = 12.0f;
    /// <summary>
    /// Landing only ends a jump once this passes 0.2 s.
    /// </summary>
    private float jumpTimer = 0.0f;         // jumpTimer latch so that collision check does not affect is jumping when jump hasnt even started

    /// <summary>
    /// With a start speed of 12 and 30 deceleration, the apex comes after 0.4 s and the speed
    /// reaches -12 after 0.8 s, where it stops decreasing.
    /// </summary>
    public float jumpDeceleration = 30.0f; // Magnitude of the deceleration forces when jumping
    
    public float jumpAirControlModifer = 0.8f;
    /// <summary>
    /// Scales the force while airborne without a jump or after a world wrap; the result is also
    /// stored as coasting momentum.
    /// </summary>
    public float fallAirControlModifer = 0.4f;
    /// <summary>
    /// Scales the force when grounded with anything touching either side sensor.
    /// </summary>
    public float pushDeceleration = 0.6f;
    
    /// <summary>
    /// Set by RotateRigidbody and cleared once the gravity rotation reports it has finished.
    /// </summary>
    private bool isRotating;

    private GameplayInputManager inputManager;

    /// <summary>
    /// The four sensors from SetupDummyCollision; collision messages naming any other sensor are
    /// ignored.
    /// </summary>
    private List<GameObject> dummyColliders = new List<GameObject>();

    /// <summary>
    /// Each object currently touching the bottom sensor, added once, removed on exit and cleared by
    /// Unground and RecalculateGravityDirection.
    /// </summary>
    private List<GameObject> groundColliders = new List<GameObject>();

    public float rotationSmoothing = 3.0f;          // How fast/smooth the transition is during a world rotation

    /// <summary>
    /// Held at zero while grounded or jumping; SimpleAnimation switches to JumpLoop once it exceeds
    /// 0.1 s.
    /// </summary>
    private float fallingTimer = 0.0f;              // The time that we have been falling for

    /// <summary>
    /// When false, CaculateMoveDirection and JumpAction do nothing, so moveDirection and isMoving
    /// keep their last values; OnEndLevel zeroes them itself for that reason.
    /// </summary>
    private bool enableMovementControl = true;

    /// <summary>
    /// Momentum carried while airborne: it coasts the body when no button is held and decays by 5%
    /// per physics step.
    /// </summary>
    private Vector3 constantMovementVelocity = Vector3.zero;

    /// <summary>
    /// Set by OnWorldWrap and cleared on the first frame of ground contact; while set, movement
    /// uses the fall air-control scale.
    /// </summary>
    private bool hasWorldWraped = false;

    /// <summary>
    /// The object last sent EnterPushBox, kept until pushing stops so ExitPushBox reaches the same
    /// object even after side contact is gone.
    /// </summary>
    private GameObject pushBox = null;

    /// <summary>
    /// Returns the shared instance itself, so callers can change the live contact state.
    /// </summary>
    public CollisionData CollisionData { get { return collisionData; } }

    public bool EnableMovementControl
    {
        get
        {
            return enableMovementControl;
        }
        set
        {
            enableMovementControl = value;
        }
    }
    
	/// <summary>
	/// Needs an AnimationController on this object or a child, and records its x scale before any
	/// facing flip changes it.
	/// </summary>
	public void Awake()
    {
        animationController = GetComponentInChildren<AnimationController>();
        animationPlane = animationController.gameObject.transform;
        animationPlaneFlipValue = animationPlane.localScale.x;
    }

    // Use this for initialization
    public override void Start()
    {
        base.Start();

        // Searches the scene for the input manager only when none is already set.
        if (inputManager == null)
        {
            inputManager = (FindObjectOfType(typeof(GameplayInputManager)) as GameplayInputManager);
        }

        rigidbodyController = GetComponent<RigidbodyController>();
        // Shares this controller's contact data with the rigidbody so grounded checks on both
        // sides agree.
        rigidbodyController.CollisionDataReference = collisionData;

        animationController.PlayAnimation("Idle");

        SetupDummyCollision();

        // Keeps the configured jump speed, because jumpHeight itself is used up during each jump.
        _jumpHeight = jumpHeight;

        // Registers the handlers with this object's SendMessageHelper; the two collision handlers
        // take an object array of [other object, sensor], the rest take no arguments.
        SendMessageHelper sendMessageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
        sendMessageHelper.RegisterComplexFunction(CollisionMessageStay);
        sendMessageHelper.RegisterComplexFunction(CollisionMessageExit);
        sendMessageHelper.RegisterSimpleFunction(JumpAction);
        sendMessageHelper.RegisterSimpleFunction(Unground);
        sendMessageHelper.RegisterSimpleFunction(Kill);
        sendMessageHelper.RegisterSimpleFunction(OnWorldWrapped);

        // Subscribes EvaluateEffectEvent, which turns footstep events into surface-specific
        // footstep events.
        EventSystem.Instance.AddEventRecieverFunction(EvaluateEffectEvent, true);
        // Registers the wrap effect that OnWorldWrapped later posts.
        VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("WORLD_WRAPPED_PLAYER", "EvaluateEffectEvent", gameObject, 0f));
    }

    /// <summary>
    /// Builds four sensor boxes around the capsule: thin horizontal bars 0.7 * diameter wide above
    /// and below at half the scaled height, and tall bars 0.7 * height high to the right and left
    /// at the scaled radius. For height 2, radius 0.5 and scale 1, the top sensor sits 1 unit up at
    /// size (0.7, 0.5, 1) and the right one 0.5 across at (0.5, 1.4, 1). Without a CapsuleCollider
    /// no sensors exist, and every collision message fails the sensor check.
    /// </summary>
    private void SetupDummyCollision()
    {
        CapsuleCollider capsule = GetComponent<CapsuleCollider>();

        if (capsule != null)
        {
            float pHeight = capsule.height;
            float pDiameter = capsule.radius * 2.0f;

            Vector3 lScale = transform.lossyScale;
            Vector3 pPosition = transform.position;

            float colliderSizePercent = 0.5f;
            float colliderSpawnOffset = 0.7f;

            GameObject dummyCollider = null;

            dummyCollider = Utility.CreateDummyCollider("PlayerController_DummyCollider1", gameObject, transform, new Vector3(pDiameter * colliderSpawnOffset, 1.0f * colliderSizePercent, 1.0f), true);
            dummyCollider.transform.position = pPosition + transform.up * (pHeight * lScale.y) * 0.5f;
            dummyColliders.Add(dummyCollider);

            dummyCollider = Utility.CreateDummyCollider("PlayerController_DummyCollider2", gameObject, transform, new Vector3(1.0f * colliderSizePercent, pHeight * colliderSpawnOffset, 1.0f), true);
            dummyCollider.transform.position = pPosition + transform.right * (pDiameter * lScale.x) * 0.5f;
            dummyColliders.Add(dummyCollider);

            dummyCollider = Utility.CreateDummyCollider("PlayerController_DummyCollider3", gameObject, transform, new Vector3(pDiameter * colliderSpawnOffset, 1.0f * colliderSizePercent, 1.0f), true);
            dummyCollider.transform.position = pPosition - transform.up * (pHeight * lScale.y) * 0.5f;
            dummyColliders.Add(dummyCollider);

            dummyCollider = Utility.CreateDummyCollider("PlayerController_DummyCollider4", gameObject, transform, new Vector3(1.0f * colliderSizePercent, pHeight * colliderSpawnOffset, 1.0f), true);
            dummyCollider.transform.position = pPosition - transform.right * (pDiameter * lScale.x) * 0.5f;
            dummyColliders.Add(dummyCollider);

            Utility.SetLayerRecursively(gameObject, "Player");
        }
    }

	// Update is called once per frame
	public void Update()
    {
        // A dead player gets only the scripted death motion; FixedUpdate also stops moving it.
        if(isAlive == false)
        {
            DeathUpdate();

            return;
        }

        // Counts airborne time that is not part of a jump.
        fallingTimer = IsGrounded() || isJumping ? 0.0f : fallingTimer + Time.deltaTime;
                
        // Runs before JumpUpdate, so it sees the jump state as the previous frame left it.
        SimpleAnimation();             // Make sure booleans are up to date

        // JumpUpdate moves the transform directly, including its descent, so gravity stays off for
        // the whole jump; otherwise gravity applies only while not grounded.
        if (isJumping)
        {
            rigidbodyController.EnableGravity(false);
        }
        else
        {            
            rigidbodyController.EnableGravity(IsGrounded() ? false : true);
        }

        JumpUpdate();

        bool wasPushing = isPushing;

        // Pushing means moving toward an occupied side whose object has no Key component.
        if (isMoving == true)
        {
            if (collisionData.RightSide != null && isFacingRight == true)
            {
                // Unity's object-to-bool conversion makes this true when no Key component is
                // found.
                if (collisionData.RightSide.GetComponent<Key>() == false)
                {
                    isPushing = true;
                }
            }
            else if (collisionData.LeftSide != null && isFacingRight == false)
            {
                if (collisionData.LeftSide.GetComponent<Key>() == false)
                {
                    isPushing = true;
                }
            }
            else
            {
                isPushing = false;
            }
        }
        else
        {
            isPushing = false;
        }

        // Runs only on a change of pushing state; an empty facing side leaves pushBox as it was,
        // so the exit message still reaches the box that got the enter message.
        if (isPushing != wasPushing)
        {
            GameObject tPushBox = null;
            
            if (isFacingRight == true && collisionData.RightSide != null)
            {
                tPushBox = collisionData.RightSide;
            }
            else if (isFacingRight == false && collisionData.LeftSide != null)
            {
                tPushBox = collisionData.LeftSide;
            }


            if (tPushBox != null)
            {
                pushBox = tPushBox;
            }


            if (pushBox != null)
            {
                if (isPushing == false)
                {
                    SendMessageHelper.SendMessage(pushBox, "ExitPushBox", false);
                    pushBox = null;
                }
                else
                {
                    SendMessageHelper.SendMessage(pushBox, "EnterPushBox", false);
                }
            }

            wasPushing = isPushing;
        }

        // A body being pushed has its gravity turned off only while it is grounded; any facing
        // body that is not being pushed gets gravity back.
        RigidbodyController facingBody = null;
        if (isFacingRight == true && collisionData.RightSide != null)
        {
            facingBody = collisionData.RightSide.GetComponent<RigidbodyController>();
        }
        else if (isFacingRight == false && collisionData.LeftSide != null)
        {
            facingBody = collisionData.LeftSide.GetComponent<RigidbodyController>();
        }


        if (facingBody != null)
        {
            if (isPushing == true)
            {
                if (facingBody.CollisionDataReference.Bottom == true)
                {
                    facingBody.EnableGravity(false);
                }
            }
            else
            {
                facingBody.EnableGravity(true);
            }
        }
        
        RotationUpdate();
    }

    /// <summary>
    /// Freezes the player at level end; moveDirection and isMoving are cleared here because
    /// CaculateMoveDirection stops updating once control is disabled.
    /// </summary>
    public void OnEndLevel()
    {
        isMoving = false;
        gameObject.rigidbody.isKinematic = true;
        enableMovementControl = false;
        
        moveDirection = Vector3.zero;
        animationController.PlayAnimation("Idle");
    }

	// Fixed update for movement and physics
	public void FixedUpdate()
    {
        if (isAlive == true)
        {                        
            // Turns the body so forward stays world +Z and up points against gravity, making
            // transform.up and transform.right the axes used for movement and collision sides.
            transform.LookAt(transform.position + Vector3.forward, -rigidbodyController.gravityController.GetGravityDirectionV());

            CaculateMoveDirection();
            CalculateMoveForce();
        }
    }

    /// <summary>
    /// Handles a contact reported by one of this player's sensors, with messages[0] the other
    /// object and messages[1] the sensor. Triggers, objects on the ignore layer and other players'
    /// sensors are filtered out, and kill volumes are fired and skipped. The side comes from the
    /// direction from the player's centre to the sensor: a dot of at least 0.9 with up, right, down
    /// or left, about 26 degrees, picks that side.
    /// </summary>
    public void CollisionMessageStay(object[] messages)
    {
        GameObject collisionObj = (GameObject) messages[0];
        GameObject collisionObjDummy = (GameObject) messages[1];

        if (collisionObj.collider.isTrigger)
        {
            return;
        }
        
        if (LayerMask.LayerToName(collisionObj.layer) == "IgnorePlayerCollisionCheck")
        {
            return;
        }

        if (dummyColliders.Contains(collisionObjDummy) == false)
        {
            // if the player is firing the message not this object is the thing colliding
            return;
        }

        // check if the collision is a KillVolume type trigger event
        KillVolumeTriggerEvent killVolumeTrigger = collisionObj.GetComponent<KillVolumeTriggerEvent>();

        if (killVolumeTrigger != null)
        {
            killVolumeTrigger.Invoke(gameObject);

            return;
        }

        // Calculate direction of collision
        Vector3 d = collisionObjDummy.transform.position - transform.position;
        d.Normalize();

        // Head contact records the ceiling, fires the bump effect only on the first frame of
        // contact and ends any jump.
        if (Vector3.Dot(d, transform.up) >= 0.9f)
        {
            collisionData.Ceiling = collisionObj;
            
            if (collisionData.Top == false)
            {
                OnPlayerBumpHead();
            }

            collisionData.Top = true;
            isJumping = false;
        }
        else if (Vector3.Dot(d, transform.right) >= 0.9f)
        {
            collisionData.RightSide = collisionObj;
      
            collisionData.Right = true;
        }
        else if (Vector3.Dot(d, -transform.up) >= 0.9f)
        {
            // First frame of ground contact: a jump ends only after 0.2 s, so the ground still
            // touching the bottom sensor right after take-off (jumpTimer 0.05, say) cannot cancel
            // it; gravity force is wiped so falling speed does not carry over.
            if(collisionData.Bottom == false)
            {
                if(jumpTimer > 0.2f)
                {
                    isJumping = false;
                }

                hasWorldWraped = false;
                rigidbodyController.WipeAppliedGravityForce();
                rigidbodyController.EnableGravity(false);
            }

            // Set on every stay message, which also restores ground after JumpAction or Unground
            // clears it while still in contact.
            collisionData.Bottom = true;
            
            collisionData.Ground = collisionObj;

            if (groundColliders.Contains(collisionObj) == false)
            {
                groundColliders.Add(collisionObj);
            }
        }
        else if(Vector3.Dot(d, -transform.right) >= 0.9f)
        {            
            collisionData.LeftSide = collisionObj;

            collisionData.Left = true;
        }

        // DEBUG
        Debug.DrawLine(collisionObj.transform.position, collisionObjDummy.transform.position, Color.red);
    }

    

    /// <summary>
    /// Mirrors CollisionMessageStay for contacts ending. A side is cleared only when the leaving
    /// object is the one recorded for it; if another object still touches that sensor, its next
    /// stay message sets the side again.
    /// </summary>
    public void CollisionMessageExit(object[] messages)
    {
        GameObject collisionObj = (GameObject) messages[0];
        GameObject collisionObjDummy = (GameObject) messages[1];

        if (collisionObj.collider.isTrigger)
        {
            return;
        }

        if (LayerMask.LayerToName(collisionObj.layer) == "IgnorePlayerCollisionCheck")
        {
            return;
        }

        if (dummyColliders.Contains(collisionObjDummy) == false)
        {
            // if the player is firing the message not this object is the thing colliding
            return;
        }

        // check if the collision is a KillVolume type trigger event
        KillVolumeTriggerEvent killVolumeTrigger = collisionObj.GetComponent<KillVolumeTriggerEvent>();

        // Kill volumes fire on exit as well as on stay.
        if (killVolumeTrigger != null)
        {
            killVolumeTrigger.Invoke(gameObject);

            return;
        }

        // Calculate direction of collision
        Vector3 d = collisionObjDummy.transform.position - transform.position;
        d.Normalize();

        if (Vector3.Dot(d, transform.up) >= 0.9f)
        {
            if (collisionData.Ceiling == collisionObj)
            {
                collisionData.Ceiling = null;
                collisionData.Top = false;
                // Leaving a ceiling also ends any jump.
                isJumping = false;
            }
        }
        else if (Vector3.Dot(d, transform.right) >= 0.9f)
        {
            if (collisionData.RightSide == collisionObj)
            {
                collisionData.RightSide = null;
                collisionData.Right = false;
            }
        }
        else if (Vector3.Dot(d, -transform.up) >= 0.9f)
        {
            if (collisionData.Ground == collisionObj)
            {
                collisionData.Bottom = false;
                collisionData.Ground = null;
            }

            if (groundColliders.Contains(collisionObj) == true)
            {
                groundColliders.Remove(collisionObj);
            }
        }
        else if (Vector3.Dot(d, -transform.right) >= 0.9f)
        {
            if (collisionData.LeftSide == collisionObj)
            {
                collisionData.LeftSide = null;
                collisionData.Left = false;
            }
        }
    }

    /// <summary>
    /// After gravity changes, the recorded sides no longer match the body's axes, so all contact
    /// state and coasting momentum are wiped for the stay messages to rebuild.
    /// </summary>
    public void RecalculateGravityDirection()
    {
        constantMovementVelocity = Vector3.zero;

        collisionData.Top = false;
        collisionData.Ceiling = null;

        collisionData.Bottom = false;
        collisionData.Ground = null;

        collisionData.Right = false;
        collisionData.RightSide = null;

        collisionData.Left = false;
        collisionData.LeftSide = null;

        groundColliders.Clear();
    }

    /// <summary>
    /// Does nothing while control is disabled or the world is rotating, leaving moveDirection and
    /// isMoving as they were.
    /// </summary>
    private void CaculateMoveDirection()
    {
        if (enableMovementControl == true)
        {
            if (WorldObject.worldManager.WorldIsRotating() == false)
            {
                Vector3 right = transform.right;
                Vector3 direction = Vector3.zero;
                Vector3 tempScale = animationPlane.localScale;

                bool rightButton = inputManager.GetRightButton();
                bool leftButton = inputManager.GetLeftButton();

                isMoving = (rightButton || leftButton);

                bool prevFacing = isFacingRight;

                // When the player's up points nearly opposite the camera's up (upside down on
                // screen), the buttons are swapped. With gravity flipped, dot is 1 and pressing
                // right moves along -transform.right, which still moves right on screen. When both
                // buttons are held, right wins.
                float dot = Vector3.Dot(transform.up, -Camera.main.transform.up);

                if (dot >= 0.9f)
                {
                    if (rightButton)
                    {
                        direction += -right;
                        isFacingRight = false;
                        tempScale.x = -animationPlaneFlipValue;

                    }
                    else if (leftButton)
                    {
                        direction += right;
                        isFacingRight = true;
                        tempScale.x = animationPlaneFlipValue;
                    }
                }
                else
                {
                    if (rightButton)
                    {
                        direction += right;
                        isFacingRight = true;
                        tempScale.x = animationPlaneFlipValue;
                    }
                    else if (leftButton)
                    {
                        direction += -right;
                        isFacingRight = false;
                        tempScale.x = -animationPlaneFlipValue;
                    }
                }

                // Restarts the speed ramp on release or on a turn, so reversing starts from
                // initialMovementSpeed.
                if (isMoving == false || prevFacing != isFacingRight)
                {
                    accelerationTimer = 0.0f;
                }

                animationPlane.transform.localScale = tempScale;

                // Normalising a zero vector leaves it zero, so no input gives no direction.
                direction.Normalize();
                moveDirection = direction;
            }
        }
    }

    /// <summary>
    /// Sets the force for this physics step and updates the coasting momentum. Held for 1 s on the
    /// ground, scale is 1 + 1.5 = 2.5; with a side contact 2.5 * 0.6 = 1.5; falling, 2.5 * 0.4 =
    /// 1.0, which is also stored as momentum.
    /// </summary>
    private void CalculateMoveForce()
    {
        Vector3 frameMovement = moveDirection;
        
        if (isMoving)
        {
            accelerationTimer += Time.fixedDeltaTime;
         
            frameMovement *= (initialMovementSpeed + movementAcceleration * accelerationTimer);
            
            if (IsGrounded() == true)
            {
                if (collisionData.RightSide != null || collisionData.LeftSide != null)
                {
                    frameMovement *= pushDeceleration;
                }
            }

            // && binds tighter than ||, so this reads (airborne and not jumping) or wrapped.
            if (IsGrounded() == false && isJumping == false || hasWorldWraped)
            {
                frameMovement *= fallAirControlModifer;

                constantMovementVelocity = frameMovement;
            }

            if (isJumping)
            {
                constantMovementVelocity = frameMovement;
            }
        }

        // On the ground, momentum follows the current force, which is zero with no input.
        if (IsGrounded())
        {
            constantMovementVelocity = frameMovement;
        }

        // Airborne with no input, the body coasts on stored momentum, which keeps 95% per step:
        // about 0.36 of it remains after 20 steps.
        if(isMoving == false && IsGrounded() == false)
        {
            frameMovement = constantMovementVelocity;
            constantMovementVelocity *= 0.95f;
        }

        // Stored momentum never exceeds this step's force; after releasing and re-pressing a
        // button in the air, the ramp restarts and momentum shrinks to the new smaller force.
        if(frameMovement.sqrMagnitude < constantMovementVelocity.sqrMagnitude)
        {
            constantMovementVelocity = Vector3.ClampMagnitude(constantMovementVelocity, frameMovement.magnitude);
        }

        // No force is applied while the world rotates.
        if (WorldObject.worldManager.WorldIsRotating() == false)
        {
            rigidbodyController.AddForce(frameMovement);
        }
    }
	
	/// <summary>
	/// Starts a jump only with control enabled, the world still, the player grounded and not
	/// already jumping.
	/// </summary>
	public void JumpAction()
    {
        if (enableMovementControl == true)
        {
            if (WorldObject.worldManager.WorldIsRotating() == false)
            {
                if (IsGrounded() == true)
                {
                    if (isJumping == false)
                    {
                        // Called before Ground is cleared, because it reads Ground for the surface
                        // material.
                        OnPlayerJump();

                        // Clears ground state at once so grounded checks see the player airborne
                        // in the same frame.
                        collisionData.Bottom = false;
                        collisionData.Ground = null;

                        isJumping = true;
                        animationController.PlayAnimation("JumpBeginning"); // Play the beginning animation
                        jumpTimer = 0.0f;

                        jumpHeight = _jumpHeight;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the body along up by the current jump speed, which falls by jumpDeceleration per
    /// second; nothing moves or counts while the game is paused.
    /// </summary>
    private void JumpUpdate()
    {
        if (isJumping == true)
        {
            if (WorldObject.gameManager.IsPaused() == false)
            {
                float deltaTime = Time.deltaTime;
                jumpTimer += deltaTime;

                Vector3 position = transform.position;
                position += transform.up * jumpHeight * deltaTime;

                transform.position = position;

                // Stops lowering the speed once it reaches about -_jumpHeight, a fixed descent
                // speed; the last step can overshoot slightly.
                if (jumpHeight > -_jumpHeight)
                {
                    jumpHeight -= jumpDeceleration * deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Acts only once; turning the collider into a trigger lets the body pass through level
    /// geometry during the death arc.
    /// </summary>
    public void Kill()
    {
        if (isAlive == true)
        {
            isAlive = false;
            collider.isTrigger = true;

            EventSystem.Instance.PostEvent(new EventRequestData("PLAYER_DEATH", "EvaluateEffectEvent", gameObject, 0f));

            // Clears the camera target, so it stops following the body.
            Camera.main.GetComponent<CameraController>().SetTarget(null);
            animationController.PlayAnimation("Death");

            ZLock zLock = GetComponent<ZLock>();
            if (zLock != null)
            {
                zLock.enabled = false;
            }

            CollisionRecalculation collisionCalcComponent = GetComponent<CollisionRecalculation>();
            if (collisionCalcComponent != null)
            {
                collisionCalcComponent.enabled = false;
            }
        }
    }

    /// <summary>
    /// Scripted death motion: real velocity is zeroed while the rigidbody is dynamic, so only the
    /// arc from DeathSettings moves the body.
    /// </summary>
    private void DeathUpdate()
    {
        if (rigidbody.isKinematic == false)
        {
            rigidbody.velocity = Vector3.zero;
        }

        float deltaTime = Time.deltaTime;
        // The step for one frame is capped at 300 units.
        transform.position += Vector3.ClampMagnitude(-rigidbodyController.gravityController.GetGravityDirectionV() * deathSettings.height * deathSettings.speed * deltaTime, 300.0f);
        deathSettings.height -= deathSettings.deceleration * deathSettings.speed * deltaTime;

        Vector3 euler = transform.eulerAngles;
        euler.z = euler.z + deltaTime * deathSettings.rotationSpeed;
        transform.eulerAngles = euler;

        deathTimer += deltaTime;

        // Notifies the game manager once; the timer reset keeps it from firing again.
        if (deathTimer > deathSettings.deathTime)
        {
            WorldObject.gameManager.OnPlayerDeath();
            deathTimer = -100.0f;

            enableMovementControl = false;      // Disable movement control to block player input while the game is restarting
        }
    }

    /// <summary>
    /// Surface effects for head bump, jump and land post an event named from a prefix plus the
    /// surface's material; landing uppercases the material, the other two use it as stored. Nothing
    /// is posted when dead or when the surface has no SurfaceMaterial.
    /// </summary>
    private void OnPlayerBumpHead()
    {
        if (isAlive == true)
        {
            if (collisionData.Ceiling != null)
            {
                SurfaceMaterial surfaceMaterial = collisionData.Ceiling.GetComponent<SurfaceMaterial>();

                if (surfaceMaterial != null)
                {
                    EventSystem.Instance.PostEvent(new EventRequestData("PLAYER_HEAD_BUMP_" + surfaceMaterial.Material, "EvaluateEffectEvent", gameObject, 0f));
                }
            }
        }
    }

    private void OnPlayerJump()
    {
        if (isAlive == true)
        {
            if (collisionData.Ground != null)
            {
                SurfaceMaterial surfaceMaterial = collisionData.Ground.GetComponent<SurfaceMaterial>();

                if (surfaceMaterial != null)
                {
                    EventSystem.Instance.PostEvent(new EventRequestData("PLAYER_JUMP_" + surfaceMaterial.Material, "EvaluateEffectEvent", gameObject, 0f));
                }
            }
        }
    }

    private void OnPlayerLand()
    {
        if (isAlive == true)
        {
            if (collisionData.Ground != null)
            {
                SurfaceMaterial surfaceMaterial = collisionData.Ground.GetComponent<SurfaceMaterial>();

                if (surfaceMaterial != null)
                {
                    EventSystem.Instance.PostEvent(new EventRequestData("PLAYER_LAND_" + surfaceMaterial.Material.ToUpper(), "EvaluateEffectEvent", gameObject, 0f));
                }
            }
        }
    }

    /// <summary>
    /// Re-posts the footstep event as a player footstep for the current ground's material; any
    /// other event ID and an empty ground are ignored.
    /// </summary>
    private void EvaluateEffectEvent(EventRequestData eventData)
    {
        string eventName = eventData.eventID;

        if (eventName == "LITTLE_RED_FOOTSTEP" && collisionData.Ground != null)
        {
            SurfaceMaterial surfaceMaterial = collisionData.Ground.GetComponent<SurfaceMaterial>();

            if (surfaceMaterial != null)
            {
                EventSystem.Instance.PostEvent(new EventRequestData("PLAYER_FOOTSTEP_" + surfaceMaterial.Material, "EvaluateEffectEvent", gameObject, 0f));
            }
        }
    }

    /// <summary>
    /// Sets the wrap flag read by CalculateMoveForce; the first frame of ground contact clears it.
    /// </summary>
    public void OnWorldWrap()
    {
        hasWorldWraped = true;
    }

    /// <summary>
    /// Landing comes first: while JumpLoop plays and the player is grounded and not jumping, it
    /// fires the landing effect and returns so JumpEnd is not replaced this frame. Otherwise the
    /// first match wins: world rotating, jumping, falling over 0.1 s, pushing, then grounded idle
    /// or walk. A short airborne moment matches none, and the current animation keeps playing.
    /// </summary>
    public void SimpleAnimation()
    {
        if (animationController.IsPlaying("JumpLoop") && IsGrounded() && isJumping == false)
        {
            OnPlayerLand();
            animationController.PlayAnimation("JumpEnd");

            return;
        }

        string requestedAnimation = string.Empty;

        if(WorldObject.worldManager.WorldIsRotating())
        {
            requestedAnimation = "Spin";
        }
        else if (isJumping)
        {
            requestedAnimation = "JumpLoop";
        }
        else if (fallingTimer > 0.1f)
        {
            requestedAnimation = "JumpLoop";
        }
        else if (isPushing)
        {
            requestedAnimation = "Push";
        }
        else if (IsGrounded())
        {
            if (isMoving == false)
            {
                requestedAnimation = "Idle";
            }
            else
            {
                requestedAnimation = "Walk";
            }
        }

        if (requestedAnimation != string.Empty)
        {
            animationController.PlayAnimation(requestedAnimation);
        }
    }

    /// <summary>
    /// Clears ground state on request; a following stay message from the bottom sensor sets it
    /// again.
    /// </summary>
    public void Unground()
    {
        collisionData.Bottom = false;
        collisionData.Ground = null;

        groundColliders.Clear();
    }

    /// <summary>
    /// Grounded means only that the bottom sensor flag is set.
    /// </summary>
    public bool IsGrounded()
    {
        return collisionData.Bottom;
    }

    public bool IsFacingRight()
    {
        return isFacingRight;
    }

    public bool IsJumping()
    {
        return isJumping;
    }

    public bool IsMoving()
    {
        return isMoving;
    }

    public bool IsAlive()
    {
        return isAlive;
    }

    /// <summary>
    /// Reads the playing animation, not the world's rotation state.
    /// </summary>
    public bool IsSpinning()
    {
        return animationController.IsPlaying("Spin");
    }

    public bool IsPushing()
    {
        return isPushing;
    }

    /// <summary>
    /// Starts a gravity rotation; RotationUpdate advances it each Update with rotationSmoothing
    /// until the gravity controller reports it has finished, then stops the camera's rotation.
    /// </summary>
    public void RotateRigidbody()
    {
        isRotating = true;
    }

    public void RotationUpdate()
    {
        if (isRotating == true)
        {
            if (rigidbodyController.gravityController.GravityDirectionRotationUpdate(rotationSmoothing))
            {
                isRotating = false;

                Camera.main.GetComponent<CameraController>().StopRotation();
            }
        }
    }

    /// <summary>
    /// Posts the wrap event registered with the VFX manager in Start.
    /// </summary>
    public void OnWorldWrapped()
    {
        EventSystem.Instance.PostEvent(new EventRequestData("WORLD_WRAPPED_PLAYER", "EvaluateEffectEvent", gameObject, 0f));
    }
}


/// <summary>
/// Contact state per side: a flag and the object touching that sensor, kept in separate fields.
/// PlayerController sets and clears them in pairs, and Unground and JumpAction clear Bottom and
/// Ground together.
/// </summary>
[System.Serializable]
public class CollisionData
{
    private bool m_top;
    private bool m_bottom;
    private bool m_right;
    private bool m_left;
    private GameObject m_ground;
    private GameObject m_ceiling;
    private GameObject m_rightSide;
    private GameObject m_leftSide;

    public bool Top
    {
        get { return m_top; }
        set { m_top = value; }
    }
    public bool Bottom
    {
        get { return m_bottom; }
        set { m_bottom = value; }
    }
    public bool Right
    {
        get { return m_right; }
        set { m_right = value; }
    }
    public bool Left
    {
        get { return m_left; }
        set { m_left = value; }
    }

    public GameObject Ground
    {
        get { return m_ground; }
        set { m_ground = value; }
    }
    public GameObject Ceiling
    {
        get { return m_ceiling; }
        set { m_ceiling = value; }
    }
    public GameObject RightSide
    {
        get { return m_rightSide; }
        set { m_rightSide = value; }
    }
    public GameObject LeftSide
    {
        get { return m_leftSide; }
        set { m_leftSide = value; }
    }
}
