/*
 * HUD arrow that turns about its local z axis to show the player's gravity direction. Start finds
 * the player's gravity controller and snaps the arrow to the down angle. Update maps each change
 * in the gravity's SimpleDirection to one of four angles and eases toward it. Without a player,
 * the arrow stays pointing down.
 */
using UnityEngine;

public class HUDGravityArrow : MonoBehaviour 
{
    /// <summary>
    /// Local z rotations in degrees; left is 90 and right is 270.
    /// </summary>
    public const float UP_DIRECTION = 0.0f;
    public const float LEFT_DIRECTION = 90.0f;
    public const float DOWN_DIRECTION = 180.0f;
    public const float RIGHT_DIRECTION = 270.0f;

    RigidbodyController.Gravity m_playerGravity = null;

    SimpleDirection m_playerGravityDirection = SimpleDirection.Down;
    float m_desiredAngle = DOWN_DIRECTION;

    public float m_rotationSpeedMultiplier = 3.0f;

	// Use this for initialization
	public void Start() 
    {
        GameObject player = GameManager.Instance.GetPlayer();
        if(player != null)
        {
            m_playerGravity = player.GetComponent<RigidbodyController>().gravityController;
        }

        Vector3 angles = transform.localEulerAngles;
        angles.z = m_desiredAngle;
        transform.localEulerAngles = angles;
	}
	
	// Update is called once per frame
	public void Update () 
    {
        if (m_playerGravity != null)
        {
            // The angle is only remapped when the direction changes, not on every frame.
            if (m_playerGravityDirection != m_playerGravity.GetGravityDirectionE())
            {
                m_playerGravityDirection = m_playerGravity.GetGravityDirectionE();

                switch(m_playerGravityDirection)
                {
                    case SimpleDirection.Up:
                        m_desiredAngle = UP_DIRECTION;
                        break;
                    case SimpleDirection.Right:
                        m_desiredAngle = RIGHT_DIRECTION;
                        break;
                    case SimpleDirection.Down:
                        m_desiredAngle = DOWN_DIRECTION;
                        break;
                    case SimpleDirection.Left:
                        m_desiredAngle = LEFT_DIRECTION;
                        break;
                }
            }
        }

        if(transform.localEulerAngles.z != m_desiredAngle)
        {
            Vector3 angles = transform.localEulerAngles;
            // Each frame moves a fraction deltaTime × multiplier of the remaining gap along the
            // shortest arc. At 60 fps and 3.0 that is 5%, so from 180 toward 270 the first step is
            // 4.5 degrees.
            angles.z = Mathf.LerpAngle(transform.localEulerAngles.z, m_desiredAngle, Time.deltaTime * m_rotationSpeedMultiplier); 
            transform.localEulerAngles = angles;
        }
	}
}
