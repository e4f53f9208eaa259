using UnityEngine;

/// <summary>
/// One sprite frame: the texture and the frame's rect in it, in 0-1 texture units.
/// </summary>
[System.Serializable]
public class SpriteData
{
	public Texture2D texture;
	public Rect rect = new Rect(0, 0, 1, 1);
}
