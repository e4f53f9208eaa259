/*
 * Base class for screen scripts. Start fills static references to the game, load and sound
 * managers and the music controller, shared by all subclasses and fetched only while still null.
 */
using UnityEngine;

public class ScreenManager : MonoBehaviour
{
	protected static GameManager gameManager;
	protected static LoadManager loadManager;
	protected static SoundManager soundManager;
	protected static MusicController musicController;

	public virtual void Start()
	{
		if(gameManager == null)
			gameManager = GameManager.Instance;

		if(loadManager == null)
			loadManager = LoadManager.Instance;

		if(soundManager == null)
			soundManager = SoundManager.Instance;

		if(musicController == null)
			musicController = FindObjectOfType(typeof(MusicController)) as MusicController;
	}

	public virtual void Update()
	{
	}
}
