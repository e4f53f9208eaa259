using UnityEngine;

/// <summary>
/// The level's HUD: gameplay input is on while its input is enabled, and its sprites and texts can
/// be shown or hidden together.
/// </summary>
public class MainHUD : MonoBehaviour
{
	private bool inputEnabled = true;

	public void EnableInput(bool enable)
	{
		inputEnabled = enable;
	}

	public bool IsInputEnabled()
	{
		return inputEnabled;
	}

	public void SetVisibility(bool visible)
	{
		foreach(SpriteObject sprite in GetComponentsInChildren<SpriteObject>())
		{
			sprite.SetVisible(visible);
		}

		foreach(TextMesh text in GetComponentsInChildren<TextMesh>())
		{
			if(text.renderer != null)
				text.renderer.enabled = visible;
		}
	}
}
