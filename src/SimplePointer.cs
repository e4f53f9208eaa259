/*
 * Pointer that sits to the right of the highlighted object at that button's radius, or 2 if the
 * object has no Button, and one unit lower in z. It orbits the object about the world z axis at
 * m_rotateSpeed degrees per second.
 */
using UnityEngine;

public class SimplePointer : KeyboardPointer 
{
    public float m_rotateSpeed = 100.0f;

    protected override void UpdateMovement()
    {        
        base.UpdateMovement();

        if(m_currentHighlightObject != null)
        {            
            transform.RotateAround(m_currentHighlightObject.transform.position, Vector3.forward, m_rotateSpeed * Time.deltaTime);
        }
    }

    public override void HighlightObject(GameObject highlightObject)
    {
		base.HighlightObject(highlightObject);
		
        if(highlightObject != null)
        {
            Vector3 nPos = m_currentHighlightObject.transform.position;
            nPos.z -= 1.0f;
            nPos.x += m_currentHightlightObjectButton != null ? m_currentHightlightObjectButton.buttonMap.m_radius : 2.0f;
            this.transform.position = nPos;
            // Parenting makes the pointer follow the highlighted object as it moves.
            this.transform.parent = highlightObject.transform;
        }
    }
}
