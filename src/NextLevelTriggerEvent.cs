/*
 * Ends the level when a living player touches this object, by either collision or trigger. On that
 * first touch it tells the player controller the level ended, plays the grandmother's animation
 * and schedules the wolf event and her disappearance with Invoke. It also asks the game manager to
 * complete the level, returns the player to non-kinematic physics with gravity and disables HUD
 * input. Finally it resets and disables the swing effect on a child named Pivot. Start caches
 * controllers from the assigned grandmother and wolf objects, which later steps use directly. The
 * triggered flag lets the sequence run at most once.
 */
using UnityEngine;

public class NextLevelTriggerEvent : WorldObject
{
    public GameObject grandmother;
    private SpriteObject grandmotherSpriteController;
    private AnimationController grandmotherAnimationController;

    public GameObject wolf;
    private AnimationController wolfAnimationController;

    //flags
    private bool triggered = false;

    public bool loadNextLevel = true;

    /// <summary>
    /// Seconds from the touch until GrandmotherDisappear runs; it is timed from the touch, not from
    /// the wolf event.
    /// </summary>
    public float grandmaDisappearDelay = 1.0f;
    /// <summary>
    /// Animation name played on the grandmother's AnimationController at the moment of the touch.
    /// </summary>
    public string grandmotherAnimationToPlay = "Dance";

    /// <summary>
    /// Seconds from the touch until WolfEvent runs. With both defaults at 1.0, the wolf and the
    /// disappearance fire about one second after the touch.
    /// </summary>
    public float delayBeforeWolf = 1.0f;
    public string wolfAnimationToPlay = "Grab";

    //delays
    public float completeLevelDelay = 3.0f;

    /// <summary>
    /// Becomes true once the end sequence has run, and nothing in this class sets it back.
    /// </summary>
    public bool Triggered
    {
        get { return triggered; }
    }

    public override void Start()
    {
        base.Start();

        //obtain sprite controllers
        grandmotherSpriteController = grandmother.GetComponent<SpriteObject>();
        // grandmother and wolf must be assigned before Start, because GetComponent is called on
        // them and the cached controllers are used later without null checks.
        grandmotherAnimationController = grandmother.GetComponent<AnimationController>();
        wolfAnimationController = wolf.GetComponent<AnimationController>();

        //register vfx event
        VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("GRANDMOTHER_APPEAR", "EvaluateEffectEvent", gameObject, 0.0f));
    }

    /// <summary>
    /// The collision path of the end sequence: the player plays Idle, and no grandmother-appear
    /// event is posted.
    /// </summary>
    public void OnCollisionEnter(Collision other)
    {
        //only accept events from player
        if (triggered == false)
        {
            // Only objects with a PlayerController pass. A dead player is ignored and leaves
            // triggered false, so a later living player can still end the level.
            PlayerController testController = other.gameObject.GetComponent<PlayerController>();
            if (testController != null)
            {
                if (testController.IsAlive())
                {
                    testController.OnEndLevel();

                    //play player animation
                    SendMessageHelper.BroadcastMessage(other.gameObject,"PlayAnimation", "Idle", false);

                    //grandmother's reaction
                    grandmotherAnimationController.PlayAnimation(grandmotherAnimationToPlay);

                    // Invoke calls these methods of this component by name after the given
                    // seconds; both timers start now, independently.
                    Invoke("WolfEvent", delayBeforeWolf);
                    Invoke("GrandmotherDisappear", grandmaDisappearDelay);

                    //level completion
                    gameManager.OnCompleteLevel(completeLevelDelay, completeLevelDelay + 1.25f);
                 
                    //player first instance
                    other.rigidbody.isKinematic = false;
                    other.gameObject.GetComponent<RigidbodyController>().EnableGravity(true);
                    GUIManager.Instance.MainHUD.EnableInput(false);
                    // Set only after the whole sequence ran, so later contacts stop at the first
                    // check.
                    triggered = true;

                    //fling the rope
                    Transform pivotObject = transform.Find("Pivot");
                    // The Pivot child is optional; when found, its swing is reset to its
                    // orientation and then disabled so the rope stops moving.
                    if (pivotObject != null)
                    {
                        SwingEffect pivotSwingEffect = pivotObject.GetComponent<SwingEffect>();

                        pivotSwingEffect.ResetOrient();
                        pivotSwingEffect.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The trigger-collider path: the same sequence as OnCollisionEnter, except the player plays
    /// JumpEnd and the grandmother-appear event is also scheduled.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        //only accept events from player
        if (triggered == false)
        {
            PlayerController testController = other.gameObject.GetComponent<PlayerController>();
            if (testController != null)
            {
                if (testController.IsAlive())
                {
                    testController.OnEndLevel();

                    //player animation
                    SendMessageHelper.BroadcastMessage(other.gameObject,"PlayAnimation", "JumpEnd", false);

                    //grandmother's reaction
                    grandmotherAnimationController.PlayAnimation(grandmotherAnimationToPlay);
                    // Posts GRANDMOTHER_APPEAR, the event Start registered this object for, with
                    // no added delay.
                    Invoke("GrandMotherAppear", 0.0f);
                    Invoke("WolfEvent", delayBeforeWolf);
                    Invoke("GrandmotherDisappear", grandmaDisappearDelay);

                    //level completion
                    gameManager.OnCompleteLevel(completeLevelDelay, completeLevelDelay + 1.25f);
                 
                    //player first instance
                    other.rigidbody.isKinematic = false;
                    other.gameObject.GetComponent<RigidbodyController>().EnableGravity(true);
                    GUIManager.Instance.MainHUD.EnableInput(false);
                    triggered = true;

                    //fling the rope
                    Transform pivotObject = transform.Find("Pivot");
                    if (pivotObject != null)
                    {
                        SwingEffect pivotSwingEffect = pivotObject.GetComponent<SwingEffect>();

                        pivotSwingEffect.ResetOrient();
                        pivotSwingEffect.enabled = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the grandmother's sprite and posts the event marking her as taken.
    /// </summary>
    void GrandmotherDisappear()
    {
        grandmotherSpriteController.visible = false;

        //broadcast finish vfx
        EventSystem.Instance.PostEvent(new EventRequestData("WOLF_STOLEN_GRANDMOTHER", "EvaluateEffectEvent", null, 0.0f));
    }
    /// <summary>
    /// Plays the wolf's configured animation and posts the wolf-appear effect event.
    /// </summary>
    void WolfEvent()
    {
        wolfAnimationController.PlayAnimation(wolfAnimationToPlay);

        //wolf appear vfx
        EventSystem.Instance.PostEvent(new EventRequestData("WOLF_APPEAR", "EvaluateEffectEvent", null, 0.0f));
    }
    void GrandMotherAppear()
    {
        //broadcast finish vfx
        EventSystem.Instance.PostEvent(new EventRequestData("GRANDMOTHER_APPEAR", "EvaluateEffectEvent", null, 0.0f));
    }

}
