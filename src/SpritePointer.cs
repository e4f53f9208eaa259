/*
 * Pointer that also sets the highlighted Button's highlight flag and clears the flag on the
 * previous object. Null targets are ignored, which leaves the current highlight untouched.
 */
using UnityEngine;

public class SpritePointer : SimplePointer 
{
    public override void HighlightObject(GameObject highlightObject)
    {
        if (highlightObject != null)
        {
            // This must run before the base call, which replaces m_currentHighlightObject with the
            // new target.
            UnHighlightCurrentSprite();
            
            base.HighlightObject(highlightObject);

            HighlightSprite(highlightObject, true);
        }
    }

    public void UnHighlightCurrentSprite()
    {
        HighlightSprite(m_currentHighlightObject, false);
    }

    void HighlightSprite(GameObject obj, bool enabled)
    {
        if(obj != null)
        {
            Button objButton = obj.GetComponent<Button>();
            if(objButton != null)
            {
                objButton.highlight = enabled;
            }
        }
    }
}
