/*
 * Copies the sprite frame, opacity and visibility onto the renderer's material and enabled flag
 * when a renderer exists, and keeps each value in a field as well.
 */
using UnityEngine;

/// <summary>
/// The game's sprite on the object's renderer; sprite, opacity and visibility are kept even when
/// there is no renderer.
/// </summary>
public class SpriteObject : MonoBehaviour
{
	private SpriteData m_spriteData;
	private float m_opacity = 1.0f;
	private bool m_visible = true;

	public SpriteData spriteData
	{
		get { return m_spriteData; }
		set
		{
			m_spriteData = value;
			// A null value is stored but leaves the material's previous texture, offset and scale
			// in place.
			if(renderer != null && value != null)
			{
				renderer.material.mainTexture = value.texture;
				// The rect's corner becomes the offset and its size the scale, so a rect of (0.5,
				// 0, 0.5, 1) shows the right half of the texture.
				renderer.material.mainTextureOffset = new Vector2(value.rect.x, value.rect.y);
				renderer.material.mainTextureScale = new Vector2(value.rect.width, value.rect.height);
			}
		}
	}

	public float opacity
	{
		// With a renderer the material's alpha is returned, not m_opacity.
		get { return renderer != null ? renderer.material.color.a : m_opacity; }
		set { SetOpacity(value); }
	}

	public bool visible
	{
		get { return renderer != null ? renderer.enabled : m_visible; }
		set { SetVisible(value); }
	}

	public void SetVisible(bool isVisible)
	{
		m_visible = isVisible;
		if(renderer != null)
			renderer.enabled = isVisible;
	}

	public void SetOpacity(float value)
	{
		m_opacity = value;
		if(renderer != null)
		{
			Color color = renderer.material.color;
			color.a = value;
			renderer.material.color = color;
		}
	}
}
