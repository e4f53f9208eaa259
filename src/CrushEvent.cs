/* CrushEvent.cs
 * 
 * Event for when objects crush the player
 */
using UnityEngine;

public class CrushEvent : MonoBehaviour {
    /// <summary>
    /// Compared against the crushee's priority; an object crushes only those with a lower priority,
    /// or an equal one when m_destroySamePriority is set.
    /// </summary>
    public int m_priority = 0;
    public bool m_selfDestruct = false;
    public bool m_destroySamePriority = false;
    public string m_objectType = string.Empty; // in ALL CAPS (eg TREE)

    private CollisionData m_collisionData;
    private RigidbodyController m_rigidbodyController;
    private Vector3 m_lastPosition = Vector3.zero;
    private Vector3 m_previousPosition = Vector3.zero;
    /// <summary>
    /// Position is sampled every 0.1 seconds, so LastMovementVector is the displacement over one
    /// full sample window rather than over one frame.
    /// </summary>
    private float m_movementTimer = 0.0f;

    public int Priority{ get{return m_priority;}}
    public bool DestroySamePriority{ get{return m_destroySamePriority;}}
    public Vector3 MovementVector{ get{return transform.position - m_lastPosition;}}
    public Vector3 LastMovementVector{ get{return m_lastPosition - m_previousPosition;}}

    public void Start(){
        m_rigidbodyController = this.GetComponent<RigidbodyController>();
        m_lastPosition = this.transform.position;
        m_previousPosition = this.transform.position;
    }
    
    public void Update(){
        if(m_rigidbodyController != null){
            m_collisionData = m_rigidbodyController.CollisionDataReference;
        }

        m_movementTimer += Time.deltaTime;

        if(m_movementTimer > 0.1f){
            m_previousPosition = m_lastPosition;
            m_lastPosition = transform.position;
            m_movementTimer = 0.0f;
        }

        if(m_collisionData != null){
            // A left and right pair is checked first; the ceiling and ground pair is used only
            // when both side contacts are not present.
            if(m_collisionData.RightSide != null && m_collisionData.LeftSide != null){
                CrushHandler(m_collisionData.RightSide, m_collisionData.LeftSide);
            }else if(m_collisionData.Ceiling != null && m_collisionData.Ground != null){
                CrushHandler(m_collisionData.Ceiling, m_collisionData.Ground);
            }
        }
    }

    /// <summary>
    /// Counts as approaching when the crusher moved within 60 degrees of the direction towards this
    /// object and covered more than about 0.32 units (squared length above 0.1) in the last window.
    /// </summary>
    public bool IsMovingTowardsMe(CrushEvent crusher){
        bool retval = false;

        Vector3 toCrushee = (transform.position - crusher.transform.position).normalized;
        Vector3 movementVec = crusher.LastMovementVector;

        if(Vector3.Dot(toCrushee, movementVec.normalized) > 0.5f && movementVec.sqrMagnitude > 0.1f) retval = true;

        return retval;
    }

    /// <summary>
    /// With one CrushEvent, that object alone must outrank this one and approach it. With two, both
    /// must approach and both must outrank it. The result stays false on every path.
    /// </summary>
    public bool CrushHandler(GameObject crusher1, GameObject crusher2){
        bool retval = false;

        if(crusher1 == null || crusher2 == null){
            return false;
        }

        CrushEvent cc1 = crusher1.GetComponent<CrushEvent>();
        CrushEvent cc2 = crusher2.GetComponent<CrushEvent>();

        if(cc1 == null && cc2 == null){
            // no crush events! so let's return
            return false;
        }else if(cc1 == null || cc2 == null){
            CrushEvent activeCC = cc1 != null ? cc1 : cc2;

            // For example, with this priority at 1, a crusher at 2 qualifies, a crusher at 1
            // qualifies only with DestroySamePriority, and a crusher at 0 never does.
            if(activeCC.Priority > Priority 
            || (activeCC.DestroySamePriority && activeCC.Priority >= Priority) ){
                if(IsMovingTowardsMe(activeCC)){
                    activeCC.CrushObject(this);
                }
            }
        }else{
            if(IsMovingTowardsMe(cc1) && IsMovingTowardsMe(cc2)){
                if(cc1.Priority > Priority 
                || (cc1.DestroySamePriority && cc1.Priority >= Priority) ){
                    if(cc2.Priority > Priority 
                    || (cc2.DestroySamePriority && cc2.Priority >= Priority) ){
                        cc1.CrushObject(this);
                        cc2.CrushObject(this);
                    }
                }
            }
        }
        
        return retval;
    }

    public void CrushObject(CrushEvent crushee){
        // Crushees that are already inactive are skipped. A self-destructing crusher kills itself
        // only after a successful crush.
        if(crushee != null && crushee.gameObject.active == true){
            Debug.Log(gameObject.name+" has crushed ... "+crushee.gameObject.name);
            crushee.CrushThis();

            if(m_selfDestruct){
                Debug.Log(gameObject.name+" has destroyed itself ");
                CrushThis();
            }
        }
    }

    /// <summary>
    /// Sends Kill, posts ON_&lt;type&gt;_CRUSHED when a type is set (TREE gives ON_TREE_CRUSHED),
    /// then resets WorldManager references.
    /// </summary>
    public void CrushThis(){
        SendMessageHelper.SendMessage(gameObject, "Kill", false);
        if(!string.IsNullOrEmpty(m_objectType)){
            EventSystem.Instance.PostEvent((new EventRequestData("ON_"+m_objectType+"_CRUSHED", null, gameObject, 0)));
        }

        WorldManager.Instance.ResetReferences();
    }

}
