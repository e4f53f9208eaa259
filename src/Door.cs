/*
 * Door that slides by moveDisplacement and back, opened by the player carrying a matching key or
 * by button triggers. Buttons register through IncreaseTriggerActiveCount, which raises
 * requiredActiveCount. OnActivateTrigger and OnDeactivateTrigger move currentActiveCount, and the
 * door heads forward once the active count reaches the required count. LateUpdate runs MoveForward
 * → Pause → MoveBack → Idle while the world is not rotating, and on arrival tells every registered
 * button it is fully active. With permanentMove set, the door stays once it has paused.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * This script is for the door object which can move.
 */

public class Door : WorldObject {

    public enum MoveState
    {
        Idle,
        MoveForward,
        Pause,
        MoveBack,
    };

    /// <summary>
    /// Starts as Idle, the enum's first member.
    /// </summary>
    private MoveState currentState;

    public string keyID = "";

    public float movementTime = 2.0f;

    public Vector3 moveDisplacement = Vector3.zero;
    private Vector3 desiredPosition = Vector3.zero;
    private Vector3 originalPosition = Vector3.zero;

    public bool permanentMove = false;      // determine if the door moves permanently to it's destination or it repetitively moves to and from the destination
    private float timer = 0;
    /// <summary>
    /// With no registered buttons the required count is 0, so one activation already meets it.
    /// </summary>
    private int requiredActiveCount = 0;
    private int currentActiveCount = 0;

    private bool isMoving = false;

    List<ButtonTrigger> activeButtonTriggers = new List<ButtonTrigger>();    // Keep track of the active button triggers to send the message that the trigger event is fully active

    public void Awake()
    {
        originalPosition = transform.position;
        // Captured in Awake, before any Start, with moveDisplacement added along world axes.
        desiredPosition = transform.position + moveDisplacement;
    }

	public override void Start () 
    {
		base.Start();

        SendMessageHelper messageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
        messageHelper.RegisterSimpleFunction(OnActivateTrigger);
        messageHelper.RegisterSimpleFunction(OnDeactivateTrigger);
        messageHelper.RegisterFunction(IncreaseTriggerActiveCount);
	}

    public void LateUpdate()
    {
        if(!rigidbody.isKinematic)
        {
            // Kept kinematic every frame so physics does not push the door while the transform is
            // moved directly.
            rigidbody.isKinematic = true;
        }
        if(!worldManager.WorldIsRotating())
        {
            switch(currentState)
            {
                case MoveState.MoveForward:
                    timer += Time.deltaTime;
                    transform.position = Vector3.Lerp(originalPosition, desiredPosition, timer/movementTime);
                    
                    if(timer >= movementTime)
                    {
                        foreach(ButtonTrigger button in activeButtonTriggers)
                        {
                            // Uses Unity's SendMessage, which lets each ButtonTrigger start
                            // counting down its hold time.
                            button.SendMessage("TriggerEventFullyActive");
                        }

                        isMoving = false;
						
						EventSystem.Instance.PostEvent(new EventRequestData("ON_DOOR_PAUSED", null, this.gameObject, 0.0f));
                        currentState = MoveState.Pause;
                        timer = 0.0f;
                    }
                    break;
                case MoveState.Pause:
                    // A key-opened door with no registered buttons has 0 < 0 false, so it stays
                    // open.
                    if(!permanentMove && currentActiveCount < requiredActiveCount)
                    {
                        currentState = MoveState.MoveBack;
						EventSystem.Instance.PostEvent(new EventRequestData("ON_DOOR_MOVE_BACK", null, this.gameObject, 0.0f));
                        timer = 0.0f;
                    }
                    break;
                case MoveState.MoveBack:
                    timer += Time.deltaTime;
                    transform.position = Vector3.Lerp(desiredPosition, originalPosition, timer/movementTime);
                    if(timer >= movementTime)
                    {
                        isMoving = false;
                        currentState = MoveState.Idle;
                        timer = 0.0f;
                    }
                    break;
            }
       }
    }

    public void OnCollisionEnter(Collision other)
    {
        // To open the door, key must have the same ID as the door
        if(other.gameObject.tag == "Player" && !string.IsNullOrEmpty(keyID) && InventoryManager.Instance.HasItem(ItemType.Key, keyID))
        {
            InventoryManager.Instance.UseItem(ItemType.Key, keyID);

            currentState = MoveState.MoveForward;
			EventSystem.Instance.PostEvent(new EventRequestData("ON_DOOR_MOVE", "EvaluateEffectEvent", this.gameObject, 0.0f));
        }
    }

    public void IncreaseTriggerActiveCount(object buttonTrigger)
    {
        // Once a permanent door has arrived, later registrations are ignored.
        if(IsInPermanentPosition() == false)
        {
            requiredActiveCount++;
            activeButtonTriggers.Add((ButtonTrigger)buttonTrigger);
        }
    }

    public bool IsInPermanentPosition()
    {
        return permanentMove == true && currentState == MoveState.Pause;
    }

    // Move the door when a trigger is activated
    public void OnActivateTrigger()
    {
        currentActiveCount++;
        
        if(currentActiveCount >= requiredActiveCount && IsInPermanentPosition() == false)
        {
            currentState = MoveState.MoveForward;
			EventSystem.Instance.PostEvent(new EventRequestData("ON_DOOR_MOVE", "EvaluateEffectEvent", this.gameObject, 0.0f));
            // Reversing mid-move mirrors the timer so the door resumes from where it is. With
            // movementTime 2 and 0.5 s spent moving back, t=0.25 on the way back is 75% open;
            // switching sets timer 1.5, and forward t=0.75 is that same point.
            timer = isMoving == false ? 0.0f : movementTime-timer;
            isMoving = true;
        }
    }

    // Resets the door to the original position when one of the trigger is deactivated
    public void OnDeactivateTrigger()
    {
        currentActiveCount--;

        // Only a door that is opening or open turns back; a closed or closing one stays on its way.
        if(currentActiveCount < requiredActiveCount && permanentMove == false && (currentState == MoveState.MoveForward || currentState == MoveState.Pause))
        {
            currentState = MoveState.MoveBack;
            // Same timer mirroring as in OnActivateTrigger, in the opposite direction.
            timer = isMoving == false ? 0.0f : movementTime-timer;
            isMoving = true;
        }
    }

    public void OnDrawGizmosSelected()
    {
        // The preview applies the displacement along the door's local axes and draws a box the
        // size of its world scale.
        Vector3 finalPos = transform.position;
        finalPos += moveDisplacement.x * transform.right;
        finalPos += moveDisplacement.y * transform.up;
        finalPos += moveDisplacement.z * transform.forward;
        Gizmos.DrawWireCube(finalPos, transform.lossyScale);
    }
}
