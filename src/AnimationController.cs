using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays named frame animations through the SpriteObject beside it. A name with no entry in the
/// list still becomes current; it only shows no frames.
/// </summary>
public class AnimationController : MonoBehaviour
{
	[System.Serializable]
	public class SpriteAnimation
	{
		public string name;
		public SpriteData[] frames;
		public float frameRate = 10.0f;
		public AnimationWrapMode wrapMode = AnimationWrapMode.Default;
	}

	public List<SpriteAnimation> animations = new List<SpriteAnimation>();

	private SpriteObject spriteObject;
	private string currentName = string.Empty;
	private SpriteAnimation current;
	private float timer;

	public void Awake()
	{
		spriteObject = GetComponent<SpriteObject>();

		SendMessageHelper.GetSendMessageHelper(gameObject).RegisterFunction(PlayAnimation);
	}

	/// <summary>
	/// Receiver of the "PlayAnimation" message, which carries the name as its value.
	/// </summary>
	public void PlayAnimation(object animationName)
	{
		PlayAnimation((string)animationName);
	}

	/// <summary>
	/// Asking again for the animation that is current does not restart it.
	/// </summary>
	public void PlayAnimation(string animationName)
	{
		if(animationName == currentName)
			return;

		currentName = animationName;
		current = animations.Find(a => a.name == animationName);
		timer = 0.0f;
		ShowFrame();
	}

	/// <summary>
	/// True while the animation is current and, when it plays once, not yet at its end.
	/// </summary>
	public bool IsPlaying(string animationName)
	{
		return currentName == animationName && !(current != null && current.wrapMode == AnimationWrapMode.Once && IsFinished());
	}

	public void Update()
	{
		timer += Time.deltaTime;
		ShowFrame();
	}

	private bool IsFinished()
	{
		return current.frames == null || timer * current.frameRate >= current.frames.Length;
	}

	private void ShowFrame()
	{
		if(current == null || current.frames == null || current.frames.Length == 0 || spriteObject == null)
			return;

		int count = current.frames.Length;
		int frame = (int)(timer * current.frameRate);

		switch(current.wrapMode)
		{
			case AnimationWrapMode.Default:
				frame = frame % count;
				break;
			case AnimationWrapMode.PingPong:
				// Runs forth and back without repeating the end frames: 0 1 2 1 0 1 2 ...
				frame = count > 1 ? frame % (2 * count - 2) : 0;
				frame = frame < count ? frame : 2 * count - 2 - frame;
				break;
			default:
				frame = Mathf.Min(frame, count - 1);
				break;
		}

		if(spriteObject.spriteData != current.frames[frame])
			spriteObject.spriteData = current.frames[frame];
	}
}
