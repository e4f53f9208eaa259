/*
 * Pressure button that sinks toward buttonBase when a body presses into it with its gravity, stays
 * down, then returns, and tells messageRecipient to activate and deactivate. Contact is judged in
 * CollisionMessageStay, which ignores every message whose second element is not the enlarged child
 * trigger collider built in SetupDummyCollision. Update steps a state machine Up → Pressing → Down
 * → UnPressed → Up, frozen while the world rotates. One second after Start the button registers
 * with the recipient through IncreaseTriggerActiveCount. The Down state can only time out after
 * the recipient has called TriggerEventFullyActive.
 */
using UnityEngine;

/*
 * This script is for the button which triggers a door to open or close
 */
public class ButtonTrigger : WorldObject {
    public enum ButtonState {
        Up,
        Pressing,
        Down,
        UnPressed
    }

    /// <summary>
    /// Defaults to Up, the enum's first member, so a new button waits for a press.
    /// </summary>
    private ButtonState buttonState;

    public GameObject messageRecipient = null;

    public float moveDistance = 0.5f;

    private Vector3 originalPosition = Vector3.zero;
    private Vector3 desiredPosition = Vector3.zero;

    public float pressingMovementTime = 0.1f;
    public float downStayTime = 3.0f;
    public float returnTime = 0.25f;

    public GameObject buttonBase = null;    // The object that the button is attached to

    private GameObject dummyColliderObject = null;
    private float moveTimer = 0.0f;
    private bool isColliding = false;
    private GameObject door = null;

    public GameObject baseObject = null;

    private bool triggerEventActivated = false;

	public override void Start() 
    {
		base.Start();
		SetupDummyCollision();
		
		originalPosition = transform.position;
		desiredPosition = transform.position;
		// Needs buttonBase set. The pressed position lies moveDistance along the line toward
		// buttonBase; with the base 2 units below and moveDistance 0.5, it is 0.5 units below the
		// start.
		desiredPosition += (buttonBase.transform.position - transform.position).normalized * moveDistance; 
		
		SendMessageHelper messageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
		messageHelper.RegisterComplexFunction(CollisionMessageStay);
		messageHelper.RegisterComplexFunction(CollisionMessageExit);
		
        Invoke("LateStart", 1.0f);
	}
	
	void LateStart()
	{
		if(messageRecipient != null)
        {
            // Passes this button along, so Door counts one more required trigger and keeps the
            // button for its later TriggerEventFullyActive call.
            SendMessageHelper.SendMessage(messageRecipient, "IncreaseTriggerActiveCount", this, true);
        }
	}
	
	void SetupDummyCollision()
	{
		dummyColliderObject = new GameObject();
		dummyColliderObject.name = "DummyCollider";
		dummyColliderObject.transform.position = transform.position;
		dummyColliderObject.transform.localScale = transform.localScale;
		dummyColliderObject.transform.eulerAngles = transform.eulerAngles;
		dummyColliderObject.transform.parent = transform;
		
		BoxCollider collider = dummyColliderObject.AddComponent<BoxCollider>();
		// The trigger copy is 1.5 times the solid box, so a body resting on the solid collider
		// still overlaps it and produces stay messages.
		collider.size = GetComponent<BoxCollider>().size * 1.5f;
		collider.isTrigger = true;
		
		DummyCollisionEvent dummyEvent = dummyColliderObject.AddComponent<DummyCollisionEvent>();
		dummyEvent.messageReciever = this.gameObject;
	}

    public void Update()
    {
        // While the world rotates, timers and positions hold where they are.
        if(!worldManager.WorldIsRotating())
        {
            switch(buttonState)
            {
                case ButtonState.Pressing:
                    moveTimer += Time.deltaTime;
                    // Lerp clamps t to 1, so an overshooting frame (timer 0.12 with a press time
                    // of 0.1) lands exactly on desiredPosition.
                    transform.position = Vector3.Lerp(originalPosition, desiredPosition, moveTimer/pressingMovementTime); 
                    if(moveTimer >= pressingMovementTime)
                    {
                        OnButtonDown();
                    }
                    break;

                case ButtonState.Down:
                    // The hold timer runs only after the recipient reports it is fully active and
                    // nothing is pressing. Any contact or pending activation restarts it, so the
                    // button rises downStayTime seconds after the last contact.
                    if(triggerEventActivated == true && isColliding == false)
                    {
                        moveTimer += Time.deltaTime;
                        if(moveTimer >= downStayTime)
                        {
                            buttonState = ButtonState.UnPressed;
                            OnButtonUnPressed();
                            moveTimer = 0.0f;
                            // Cleared so the next press must wait for a fresh
                            // TriggerEventFullyActive before it can release.
                            triggerEventActivated = false;
                        }
                    }
                    else
                    {
                        moveTimer = 0.0f;
                    }
                    break;

                case ButtonState.UnPressed:
                    moveTimer += Time.deltaTime;
                    transform.position = Vector3.Lerp(desiredPosition, originalPosition, moveTimer/returnTime);
                    if(moveTimer >= returnTime)
                    {
                        OnButtonUp();
                    }
                    break;
            }
        }
    }
	
	public void TriggerEventFullyActive()
	{
		triggerEventActivated = true;
	}

    public void OnButtonDown()
    {
        buttonState = ButtonState.Down;
        moveTimer = 0;

        if(messageRecipient != null)
        {
            SendMessageHelper.SendMessage(messageRecipient, "OnActivateTrigger", false);
        }
		
		EventSystem.Instance.PostEvent(new EventRequestData("PLUNGER_PRESSED", "EvaluateEffectEvent", this.gameObject, 0.0f));
    }
    public void OnButtonUnPressed()
    {
        EventSystem.Instance.PostEvent(new EventRequestData("PLUNGER_RESET", "EvaluateEffectEvent", this.gameObject, 0.0f));

        buttonState = ButtonState.UnPressed;
        moveTimer = 0;
    }
    public void OnButtonUp()
    {
        buttonState = ButtonState.Up;
        moveTimer = 0;

        if(messageRecipient != null)
        {
            SendMessageHelper.SendMessage(messageRecipient, "OnDeactivateTrigger", false);
        }
    }
	
	public void CollisionMessageStay(params object[] messages)
	{
		// messages[0] is the touching object and messages[1] is the collider object that reported
		// the contact.
		GameObject sentObject = (GameObject)messages[1];
		if(sentObject != dummyColliderObject)
		{            
			return;
		}

        GameObject touchingObject = (GameObject)messages[0];

        Vector3 touchingDir = (touchingObject.transform.position - transform.position).normalized;
        // Up is measured from baseObject to the button; this is a separate field from buttonBase,
        // which sets the press direction.
        Vector3 buttonDir = transform.position - baseObject.transform.position;
        Vector3 upDir = buttonDir.normalized;

		// A dot above 0.75 means the body's centre is within about 41 degrees of the button's up
		// direction.
		if(Vector3.Dot(touchingDir, upDir) > 0.75f)
		{
			RigidbodyController rigidbodyCtrl = touchingObject.GetComponent<RigidbodyController>();
			if(rigidbodyCtrl != null)
			{
                // Gravity must push into the button: with up (0,1,0) and gravity (0,-1,0) the dot
                // is -1, which passes. A body on the side under sideways gravity gives about 0 and
                // is ignored.
                float gravityAlignment = Vector3.Dot(upDir, rigidbodyCtrl.GetGravityDirection());
                if(gravityAlignment < -0.75f)
                {
                    switch (buttonState)
                    {
                        case ButtonState.Up:
                            buttonState = ButtonState.Pressing;
                            break;
                        case ButtonState.Down:
                            // A press while already down restarts the hold time.
                            moveTimer = 0;
                            break;
                    }

                    isColliding = true;
                }
			}
		}
	}
	
	public void CollisionMessageExit(params object[] messages)
	{
		// Any exit clears the flag, even if another qualifying body is still touching.
		isColliding = false;
	}
	
	public bool IsColliding()
	{
		return isColliding;
	}

    public void OnDrawGizmos()
    {
        if(buttonBase != null)
        {
            Debug.DrawLine(transform.position, transform.position + ((buttonBase.transform.position - transform.position).normalized) * moveDistance, Color.red);
        }
    }
}
