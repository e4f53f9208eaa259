/*
 * Drives a pushable box. Start registers push, land and death effect events with the VFX manager
 * once for each surface material in the scene, plus death and world-wrap events keyed by the box's
 * season. Messages routed through SendMessageHelper trigger push, landing, wrap and kill handling.
 * Each frame it reads the RigidbodyController's collision data to detect being squeezed by an
 * opposite-gravity box, keeps two particle joints at its bottom and pushed corner, and kills a
 * living player it rests on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxObject: MonoBehaviour
{
    /// <summary>
    /// Selects the suffix for the death and wrap event names; Other uses m_otherSeasonType when
    /// that is not empty.
    /// </summary>
    public enum SeasonType
    {
        Spring,
        Autumn,
        Summer,
        Winter,
        Other
    }

    [System.Serializable]
    public class GravityDirectionSprites
    {
        public SpriteData m_upDirection;
        public SpriteData m_downDirection;
        public SpriteData m_rightDirection;
        public SpriteData m_leftDirection;
    }

    public SeasonType m_type = SeasonType.Spring;
    public string m_otherSeasonType = "";
    public SpriteObject m_boxSpriteObject;

	public GravityDirectionSprites m_gravityDirectionalSprites = new GravityDirectionSprites();
    private RigidbodyController m_rigidbodyController;
    private CollisionData m_collisionData;

    private GameObject m_cornerJoint;
    private GameObject m_bottomJoint;

    private PlayerController m_playerController;
    private bool m_pushed = false;

    // Use this for initialization
    public void Start()
    {
        SendMessageHelper sendMessageHelper = SendMessageHelper.GetSendMessageHelper(gameObject);
        sendMessageHelper.RegisterFunction(OnObjectLand);
		sendMessageHelper.RegisterSimpleFunction(EnterPushBox);
		sendMessageHelper.RegisterSimpleFunction(ExitPushBox);
		sendMessageHelper.RegisterSimpleFunction(Kill);
        sendMessageHelper.RegisterSimpleFunction(OnWorldWrapped);
        
        m_rigidbodyController = GetComponent<RigidbodyController>();

        List<string> materials = new List<string>();

        // Material names are deduplicated so that, for example, two GRASS surfaces register the
        // GRASS events only once.
        SurfaceMaterial[] surfaceMaterials = FindObjectsOfType(typeof(SurfaceMaterial)) as SurfaceMaterial[];

        foreach (SurfaceMaterial surfaceMaterial in surfaceMaterials)
        {
            if (!materials.Contains(surfaceMaterial.Material))
            {
                materials.Add(surfaceMaterial.Material);
            }
        }
		
        foreach (string materialName in materials)
        {
            VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("ON_BOX_PUSH_" + materialName, "EvaluateEffectEvent", gameObject, 0f));
            VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("BOX_LAND_" + materialName, "EvaluateEffectEvent", gameObject, 0f));
            VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("BOX_DEATH_" + materialName, "EvaluateEffectEvent", gameObject, 0f));
        }

        VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("BOX_DEATH_" + GetFormattedBoxSeasonTypeString(), "EvaluateEffectEvent", gameObject, 0f));
        VFXEventManager.Instance.RegisterEventAndObject(new EventRequestData("WORLD_WRAPPED_BOX_" + GetFormattedBoxSeasonTypeString(), "EvaluateEffectEvent", gameObject, 0f));

        // Start expects children named bottom_joint and corner_joint, and a player available from
        // GameManager.
        m_bottomJoint = transform.Find("bottom_joint").gameObject;
        m_cornerJoint = transform.Find("corner_joint").gameObject;
        
        m_playerController = GameManager.Instance.GetPlayer().GetComponent<PlayerController>();
    }

    // Update is called once per frame
    public void Update()
    {
        // The collision data reference is fetched lazily, so the first frame only stores it and
        // the crush checks begin on the next frame.
        if(m_collisionData != null){
            DoubleBoxCollisionCheck(m_collisionData.Ceiling);
            DoubleBoxCollisionCheck(m_collisionData.Ground);
            DoubleBoxCollisionCheck(m_collisionData.LeftSide);
            DoubleBoxCollisionCheck(m_collisionData.RightSide);
        }else if(m_rigidbodyController != null){
            m_collisionData = m_rigidbodyController.CollisionDataReference;
        }
        UpdateParticleJoints();
        KillPlayerUpdate();
    }

    private void KillPlayerUpdate()
    {
        if(m_rigidbodyController != null){
            // The player must be touching the box's bottom and lie within about 41 degrees of
            // gravity (dot product of at least 0.75) to be killed. A player who is already dead
            // only causes the box to unground itself.
            if( m_collisionData.Bottom && m_collisionData.Ground.tag == "Player"){
                // send instant kill message
                if(m_collisionData.Ground.GetComponent<PlayerController>().IsAlive()){
                    Vector3 toPlayer = m_collisionData.Ground.transform.position - transform.position;
                    toPlayer.Normalize();
                    if(Vector3.Dot(toPlayer, m_rigidbodyController.GetGravityDirection()) >= 0.75f){
                        SendMessageHelper.SendMessage(m_collisionData.Ground, "Kill", true);
                        SendMessageHelper.SendMessage(gameObject, "Unground", true);
                    }
                }else{
                    SendMessageHelper.SendMessage(gameObject, "Unground", true);
                }
            }
        }
    }

    private void UpdateParticleJoints()
    {
        if (m_rigidbodyController != null)
        {
            // Places the bottom joint half a unit along gravity and orients it so its up axis
            // points back at the box centre.
            m_bottomJoint.transform.position = transform.position + m_rigidbodyController.GetGravityDirection().normalized * 0.5f;
            m_bottomJoint.transform.LookAt(m_bottomJoint.transform.position + Vector3.forward,
                                            (transform.position - m_bottomJoint.transform.position).normalized);
            
            // The corner joint is updated only while this box is flagged as pushed and the player
            // reports pushing. It takes the side where the player touches, with the left side
            // winning if both sides report. If neither side does, the direction stays zero and the
            // joint sits at the bottom offset.
            if(m_collisionData != null && m_pushed && m_playerController.IsPushing())
            {
                Vector3 dir = Vector3.zero;
                if(m_collisionData.Right && m_collisionData.RightSide.tag == "Player")
                {
                    dir = m_collisionData.RightSide.transform.position - transform.position;
                }
                if(m_collisionData.Left && m_collisionData.LeftSide.tag == "Player")
                {
                    dir = m_collisionData.LeftSide.transform.position - transform.position;
                }
                dir.Normalize();
                m_cornerJoint.transform.position = transform.position + dir * 0.5f + m_rigidbodyController.GetGravityDirection().normalized * 0.5f;
                m_cornerJoint.transform.LookAt(transform.position + Vector3.forward, m_playerController.transform.position - transform.position);
            }
        }
    }

    /// <summary>
    /// Kills both boxes when another box with a CrushEvent has gravity pointing towards this box
    /// (within 60 degrees) and exactly opposite to this box's gravity. It then posts
    /// ON_TWIN_BOX_CRUSHED and resets WorldManager references. Update ignores the return value.
    /// </summary>
    public bool DoubleBoxCollisionCheck(GameObject otherObject)
    {
        bool retval = false;

        if(otherObject != null && otherObject.tag == "Box"){
            CrushEvent crushEvent = otherObject.GetComponent<CrushEvent>();
            if(crushEvent != null){
                RigidbodyController otherController = otherObject.GetComponent<RigidbodyController>();

                Vector3 otherGravDir = otherController.GetGravityDirection();

                if(Vector3.Dot(otherGravDir.normalized, (transform.position - otherObject.transform.position).normalized) > 0.5f 
                && Vector3.Dot(otherController.GetGravityDirection(), m_rigidbodyController.GetGravityDirection()) <= -1.0f){
                    SendMessageHelper.SendMessage(gameObject, "Kill", true);
                    SendMessageHelper.SendMessage(otherObject, "Kill", true);

                    EventSystem.Instance.PostEvent((new EventRequestData("ON_TWIN_BOX_CRUSHED", null, gameObject, 0)));

                    WorldManager.Instance.ResetReferences();

                    retval = true;
                }
            }
        }

        return retval;
    }


    /// <summary>
    /// Called when the gravity changes direction
    /// </summary>
    public void RecalculateGravityDirection()
    {
		if (m_rigidbodyController != null && m_boxSpriteObject != null)
		{
            SpriteData sprite = null;
			// Picks the sprite from the gravity controller's four-way direction; a direction
			// outside these four cases leaves sprite null, so nothing changes.
			SimpleDirection dir = m_rigidbodyController.gravityController.GetGravityDirectionE();
            switch(dir)
            {
                case SimpleDirection.Up:
                    sprite = m_gravityDirectionalSprites.m_upDirection;
                    break;
                case SimpleDirection.Down:
                    sprite = m_gravityDirectionalSprites.m_downDirection;
                    break;
                case SimpleDirection.Right:
                    sprite = m_gravityDirectionalSprites.m_rightDirection;
                    break;
                case SimpleDirection.Left:
                    sprite = m_gravityDirectionalSprites.m_leftDirection;
                    break;
            }

            if (sprite != null && m_boxSpriteObject.spriteData != sprite)
			{
                m_boxSpriteObject.spriteData = sprite;
			}
		}
        
    }

	/// <summary>
	/// m_pushed is set even with no ground. The event name uses the ground's material and so
	/// matches an ON_BOX_PUSH_ registration made in Start.
	/// </summary>
	public void EnterPushBox()
	{
        m_pushed = true;
		RigidbodyController controller = GetComponent<RigidbodyController>();
		if (controller != null && controller.CollisionDataReference.Ground != null)
		{
			SurfaceMaterial surfaceMaterial = controller.CollisionDataReference.Ground.GetComponent<SurfaceMaterial>();
			if (surfaceMaterial != null)
			{
				EventSystem.Instance.PostEvent(new EventRequestData("ON_BOX_PUSH_" + surfaceMaterial.Material, null, gameObject, 0));
			}
		}
	}

	public void ExitPushBox()
	{
        // The flag makes ON_BOX_NOT_PUSH fire once per push rather than on every exit message.
        if (m_pushed)
        {
            m_pushed = false;
            EventSystem.Instance.PostEvent(new EventRequestData("ON_BOX_NOT_PUSH", null, gameObject, 0));
        }
	}
	
	public void OnObjectLand(object ground)
	{
        // The message argument arrives as an object and must be a GameObject.
        SurfaceMaterial surfaceMaterial = ((GameObject)ground).GetComponent<SurfaceMaterial>();
		
		if (surfaceMaterial != null)
        {
            EventSystem.Instance.PostEvent(new EventRequestData("BOX_LAND_" + surfaceMaterial.Material, "EvaluateEffectEvent", gameObject, 0));
        }
    }

    public void OnWorldWrapped()
    {
        // Other boxes still register a wrap event in Start, but they never post one from here.
        if (m_type != SeasonType.Other)
        {
            EventSystem.Instance.PostEvent(new EventRequestData("WORLD_WRAPPED_BOX_" + GetFormattedBoxSeasonTypeString(), "EvaluateEffectEvent", gameObject, 0));
        }
    }

	public void Kill()
	{
		// The active check keeps repeated Kill messages from posting the death event again.
		if (gameObject.active == true)
		{
            EventSystem.Instance.PostEvent(new EventRequestData("BOX_DEATH_" + GetFormattedBoxSeasonTypeString(), "EvaluateEffectEvent", gameObject, 0));
			gameObject.SetActiveRecursively(false);
        }
    }

    public string GetFormattedBoxSeasonTypeString()
    {
        // Returns the name in upper case: Autumn gives AUTUMN, Other named "ice" gives ICE, and
        // Other with no name gives OTHER.
        string retval = null;
        if (m_type == SeasonType.Other && !string.IsNullOrEmpty(m_otherSeasonType))
        {
            retval = m_otherSeasonType;
        }
        else
        {
            retval = m_type.ToString();
        }
        retval = retval.ToUpper();
        return retval;
    }
}
