/*
 * Base for keyboard-driven menu pointers that move between Button objects. Each Update first runs
 * the UpdateMovement hook for subclasses. It then follows the highlighted button's buttonMap to a
 * neighbour on an arrow or mapped key, and presses or releases that button with the invoke key.
 * HighlightObject records the object and its Button, and subclasses extend it to place or mark the
 * pointer. On mobile devices the component removes itself in Start.
 */
using UnityEngine;

public class KeyboardPointer : MonoBehaviour 
{
    [System.Serializable]
    public class HelperData
    {
        public GameObject m_up;
        public GameObject m_right;
        public GameObject m_down;
        public GameObject m_left;
        public float m_radius = 2.0f;
    }

    public GameObject m_startingObjectToHightlight = null;

    protected bool m_invokeButtonPressed = false;
    protected Button m_currentHightlightObjectButton = null;
    protected GameObject m_currentHighlightObject = null;

    public GameObject CurrentHighlightedObject { get { return m_currentHighlightObject; } set { m_currentHighlightObject = value; } } 

	// Use this for initialization
	public virtual void Start () 
    {
        // Pointers are only for keyboards, so they go away on mobile devices. Destroy takes effect
        // at the end of the frame, so the starting highlight below is still applied first.
        if (GameManager.Instance.IsMobileDevice())
        {
            Destroy(this);
        }
        
        if (m_startingObjectToHightlight != null)
        {
            HighlightObject(m_startingObjectToHightlight);
        }
	}
	
	// Update is called once per frame
	public void Update () 
    {
        UpdateMovement();

        KeyboardInput();
	}

    protected virtual void UpdateMovement()
    {
    }

    void KeyboardInput()
    {
        // No input is handled until an object that has a Button is highlighted.
        if(m_currentHightlightObjectButton != null)
        {
            Button button = m_currentHightlightObjectButton;
            // The else-if chain handles at most one action per frame, checked in the order up,
            // down, right, left, invoke.
            if(KeyboardControls.GetKeyDown(GameButton.Up) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                HighlightObject(button.buttonMap.m_up);
            }
            else if(KeyboardControls.GetKeyDown(GameButton.Down) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                HighlightObject(button.buttonMap.m_down);
            }
            else if(KeyboardControls.GetKeyDown(GameButton.Right) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                HighlightObject(button.buttonMap.m_right);
            }
            else if(KeyboardControls.GetKeyDown(GameButton.Left) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                HighlightObject(button.buttonMap.m_left);
            }
            else if(KeyboardControls.GetKeyDown(GameButton.Invoke) || Input.GetKeyDown(KeyCode.Space))
            {
                button.PressMessage(null);
                m_invokeButtonPressed = true;
            }

            // The release goes to whichever button is highlighted when the key comes up.
            if(m_invokeButtonPressed)
            {
                if(KeyboardControls.GetKeyUp(GameButton.Invoke) || Input.GetKeyUp(KeyCode.Space))
                {
                    button.ReleaseMessage(null);
                    m_invokeButtonPressed = false;
                }                
            }
        }
    }

    public virtual void HighlightObject(GameObject highlightObject)
    {
        // A null target is ignored, so a missing neighbour keeps the current highlight. An object
        // without a Button clears the stored button and stops keyboard handling.
        if(highlightObject != null)
        {
            m_currentHighlightObject = highlightObject;
            m_currentHightlightObjectButton = highlightObject.GetComponent<Button>();
        }
    }
}
