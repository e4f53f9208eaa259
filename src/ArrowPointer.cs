/*
 * Keyboard pointer that runs the base highlight, then moves to the highlighted object shifted by
 * m_offset and one unit lower in z. It parents itself to that object and restarts any BounceEffect
 * on itself.
 */
using UnityEngine;

public class ArrowPointer : KeyboardPointer 
{
    public Vector2 m_offset = Vector2.one;

	public override void HighlightObject(GameObject highlightObject)
	{
		base.HighlightObject(highlightObject);
		
		if(highlightObject != null)
		{
			Vector3 nPos = highlightObject.transform.position;
			nPos.z -= 1.0f;
			nPos.x += m_offset.x;
			nPos.y += m_offset.y;
			this.transform.position = nPos;
			this.transform.parent = highlightObject.transform;
            
            BounceEffect bounceEffect = this.gameObject.GetComponent<BounceEffect>();
            if(bounceEffect != null)
            {
                bounceEffect.LateStart();
            }
		}
	}
}
