using UnityEngine;

/// <summary>
/// Fades every child SpriteObject toward m_fadeValue while the player's screen position lies inside
/// a box centred on this object, then back to full opacity when the player leaves.
/// </summary>
public class UIElementFader : MonoBehaviour
{
    public Vector2 m_boundingBoxDimensions = Vector2.zero;
    public float m_fadeValue = 0.3f;
    public float m_fadeTime = 0.5f;

    Vector3 m_topLeftScreenBoundary = Vector3.zero;
	Vector3 m_bottomRightScreenBoundary = Vector3.zero;
	float m_initialOpacity = 1.0f;
	float m_finalOpacity = 1.0f;
	float m_fadeTimer = 0.0f;
	bool m_playerIsBehindUI = false;
	
	/// <summary>
	/// Static, so the player lookup happens once and is shared by all faders. If no player is
	/// found, this fader disables itself.
	/// </summary>
	static GameObject m_player = null;
	Camera m_guiCamera = null;
	
    // put in for fadeOut/In
    SpriteObject m_spriteReference;

	// same deal. I might have been overzealous by trying to store all sprite references
	// in this script, but it'll do.
	SpriteObject[] m_spriteReferences;
	
	public void Start()
	{
		// Store the sprite player object
		if( m_player == null )
		{
		    m_player = GameManager.Instance.GetPlayer();

    		if( m_player == null )
    		{
    			this.enabled = false;
    			return;
    		}
		}

		m_guiCamera = GUIManager.Instance.GUICamera;
		Vector3 position = transform.position;
		float halfWidth = m_boundingBoxDimensions.x * 0.5f;
		float halfHeight = m_boundingBoxDimensions.y * 0.5f;
		// Corners are projected through the GUI camera once, here; moving the element or camera
		// later does not update them. Screen y grows upward, so the top-left corner has the larger
		// y.
		m_topLeftScreenBoundary = m_guiCamera.WorldToScreenPoint(new Vector2(position.x - halfWidth, position.y + halfHeight) );
		m_bottomRightScreenBoundary = m_guiCamera.WorldToScreenPoint(new Vector2(position.x + halfWidth, position.y - halfHeight) );

		{
		    // setting sprite object reference so that we can toggle opacity values
		    // without having to reset them afterwards during Updates.
		    m_spriteReference = GetComponentInChildren<SpriteObject>();

		    // not the cleanest way to get these references, but it is expedient
		    m_spriteReferences = gameObject.GetComponentsInChildren<SpriteObject>();
		}
	}

    public void OnPlayerEnter()
    {
        // Restarting the timer makes each new fade span the full m_fadeTime.
        m_fadeTimer = 0.0f;

    }
    public void OnPlayerExit()
    {
        m_fadeTimer = 0.0f;
    } 

	
    // takes game object positions into account
    public void Update()
    {
        // fade if player is in bounding range, do not otherwise.
        if (PlayerCollisionCheck() == true)
        {
            if (m_playerIsBehindUI == false)
            {
                // Starting from the current opacity lets a fade that reverses midway continue
                // smoothly instead of jumping.
                m_initialOpacity = m_spriteReference.opacity;
                m_finalOpacity = m_fadeValue;
                OnPlayerEnter();
                m_playerIsBehindUI = true;
            }
        }
        else if( m_playerIsBehindUI == true ) 
        {
            m_initialOpacity = m_spriteReference.opacity;
            m_finalOpacity = 1.0f;
            OnPlayerExit();
			m_playerIsBehindUI = false;
        }
    
        // fading opacity
        if (m_spriteReference.opacity != m_finalOpacity)
        {
            m_fadeTimer += Time.deltaTime;
            // The frame that passes m_fadeTime still runs, and the clamped lerp sets the final opacity.
            if (m_fadeTimer - Time.deltaTime < m_fadeTime)
            {
                float opacity = m_spriteReference.opacity;
                // Example: 0.25 s into a 0.5 s fade from 1 to 0.3 gives 0.65.
                opacity = Mathf.Lerp(m_initialOpacity, m_finalOpacity, m_fadeTimer / m_fadeTime);
                foreach (SpriteObject so in m_spriteReferences)
                {
                    so.SetOpacity(opacity);
                }
            }
        }
    } // Update

    public bool PlayerCollisionCheck()
    {
        bool isColliding = false;

        // The player is projected through the main camera and compared in screen pixels against
        // the GUI camera bounds. The inequalities are strict, so the edge counts as outside.
        Vector3 playerPosition = Camera.main.WorldToScreenPoint( m_player.transform.position );
        if (
            (playerPosition.x > m_topLeftScreenBoundary.x &&
            playerPosition.x < m_bottomRightScreenBoundary.x) && // check horizontal range
            (playerPosition.y > m_bottomRightScreenBoundary.y &&
            playerPosition.y < m_topLeftScreenBoundary.y)       // check vertical range
            )
        {
            isColliding = true;
        }
        else
        {
            isColliding = false;
        }

        return isColliding;
    }

    public void OnDrawGizmos()
    {
        Rect rect = new Rect();
        Vector3 position = transform.position;
        rect.x = position.x;
        rect.y = transform.position.y;
        rect.width = m_boundingBoxDimensions.x;
        rect.height = m_boundingBoxDimensions.y;

        Utility.DrawRect(rect, Color.red);
    }
};
