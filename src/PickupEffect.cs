/*
 * Class : PickupEffect
 * 
 * Description: this is used to control the pickup effect until the effect completes and move into the gui item list
 *
 * */
using UnityEngine;

/// <summary>
/// Drives a picked-up item from the world into the GUI item list through a state machine run in
/// Update. PlayEffect starts the sequence from Idle: the item grows toward the GUI camera, pauses,
/// flies to the slot returned by GUIManager.AddItemList and shrinks back to its original scale. A
/// later PlayEffect or SetFallState switches to Falling, where the item drops and spins with no end
/// state.
/// </summary>
public class PickupEffect : MonoBehaviour
{
    /// <summary>
    /// Update acts on UpSizing, Delay, Translating and Falling; Idle and Finished do nothing per
    /// frame.
    /// </summary>
    public enum EffectState
    {
        Idle,
        UpSizing,
        Delay,
        Translating,
        Finished,
        Falling
    };

    /// <summary>
    /// Starts as Idle, the first enum value, so the first PlayEffect call starts the sequence.
    /// </summary>
    private EffectState m_state;
    /// <summary>
    /// Seconds spent in the current phase, reset to zero at each phase change.
    /// </summary>
    private float m_timer;
    private Vector3 m_initialPosition = Vector3.zero;
    private Vector3 m_finalPosition = Vector3.zero;
    private Vector3 m_initialScale = Vector3.zero;
    private Vector3 m_finalScale = Vector3.zero;

    public float m_upsizingTime = 1.0f;
    public float m_upsizeFactor = 5.0f;
    public float m_delayTime = 1.0f;
    public float m_finalMovementTime = 1.0f;

    //gui falling settings
    public Vector2 fallStartVel = new Vector2(0.05f, 0.15f);
    /// <summary>
    /// Displacement added to the position every frame, not a per-second speed; only gravity is
    /// scaled by deltaTime.
    /// </summary>
    private Vector3 curVel = Vector3.zero;
    public float fallGravity = 0.5f;
    public float fallRotation = 360.0f;

    public void PlayEffect()
    {
        if(m_state == EffectState.Idle)
        {
            //running through the different states
            m_state = EffectState.UpSizing;

            //converting the position to the gui screenposition
            Camera guiCamera = GUIManager.Instance.GUICamera;
            // Maps the world position to the screen through the main camera, then back into world
            // space through the GUI camera. The item keeps its on-screen spot but now lives in the
            // GUI camera's space, and the screen depth is reused as distance from the GUI camera.
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 newPosition = guiCamera.ScreenToWorldPoint(screenPosition);

            //changing the layers to effects
            Utility.SetLayerRecursively(gameObject, "GUI");

            transform.position = newPosition;
            Vector3 cameraPosition = guiCamera.transform.position;
     
            m_initialPosition = transform.position;
            m_finalPosition = cameraPosition;
            // Places the grown item at z = 10, with x and y at the GUI camera's.
            m_finalPosition.z = 10.0f;

            m_initialScale = transform.localScale;
            // Example: a localScale of (1,1,1) with m_upsizeFactor 5 grows to (5,5,5).
            m_finalScale = transform.localScale * m_upsizeFactor;

            m_timer = 0.0f;
        }
        else
        {
            // Any call outside Idle, even mid-sequence, switches to Falling without setting
            // curVel, so the fall starts from whatever velocity is stored (zero unless
            // SetFallState ran).
            m_state = EffectState.Falling;
        }
    }
    
    public void Update()
    {
        switch(m_state)
        {
            case EffectState.UpSizing:
        
                m_timer += Time.deltaTime;
                // Vector3.Lerp clamps t to 0..1, so the frame where m_timer overshoots does not
                // carry the item past its target.
                transform.position = Vector3.Lerp(m_initialPosition, m_finalPosition, m_timer/m_upsizingTime);
                transform.localScale = Vector3.Lerp(m_initialScale, m_finalScale, m_timer/m_upsizingTime);
        
                if(m_timer > m_upsizingTime)
                {
                    // At the end of growth the object is told to show the item once, and then
                    // position and scale snap to their exact targets.
                    SendMessageHelper.SendMessage(gameObject, "PickupEffect_ShowItem", false);
                    transform.position = m_finalPosition;
                    transform.localScale = m_finalScale;
                    m_state = EffectState.Delay;
                    m_timer = 0.0f;
                }
                break;
            case EffectState.Delay:

                m_timer += Time.deltaTime;
                if(m_timer > m_delayTime)
                {
                    m_initialPosition = transform.position;
                    // AddItemList registers this object and returns the position it should fly to.
                    m_finalPosition = GUIManager.Instance.AddItemList(gameObject);
                    // Order matters: the final scale takes the original pre-growth scale before
                    // m_initialScale is overwritten with the grown scale, so Translating shrinks
                    // the item back to its starting size.
                    m_finalScale = m_initialScale;

                    m_initialScale = transform.localScale;

                    m_state = EffectState.Translating;
                    m_timer = 0.0f;
                }

                break;
            case EffectState.Translating:

                m_timer += Time.deltaTime;
                transform.position = Vector3.Lerp(m_initialPosition, m_finalPosition, m_timer/m_finalMovementTime);
                transform.localScale = Vector3.Lerp(m_initialScale, m_finalScale, m_timer/m_finalMovementTime);

                if(m_timer > m_finalMovementTime)
                {
                    transform.position = m_finalPosition;
                    transform.localScale = m_finalScale;
                    m_state = EffectState.Finished;
                    m_timer = 0.0f;
                }

                break;
            case EffectState.Falling:

                // Worked example: with fallStartVel.y 0.15 and fallGravity 0.5, curVel.y loses 0.5
                // per second of frames, so the item rises until about 0.3 s and then falls.
                curVel += -Vector3.up * fallGravity * Time.deltaTime;
                Vector3 tempPos = transform.position;
                tempPos.x += curVel.x;
                tempPos.y += curVel.y;
                // z is forced to 0 every frame while falling.
                tempPos.z = 0.0f;
                transform.position = tempPos;

                Vector3 tempEular = transform.localEulerAngles;
                tempEular.z += Time.deltaTime * fallRotation;
                transform.localEulerAngles = tempEular;

                break;
        }
    }

    /// <summary>
    /// Gives the fall its starting kick, fallStartVel.x to the right and fallStartVel.y up, and
    /// enters Falling from any state.
    /// </summary>
    public void SetFallState()
    {
        curVel = fallStartVel.x * Vector3.right + fallStartVel.y * Vector3.up;
        m_state = EffectState.Falling;
    }
}
