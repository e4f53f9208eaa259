/*
 * Plays the main menu track and queues navigation to the main menu when the registered event
 * receiver is called.
 */
using UnityEngine;

public class TitleScreen : ScreenManager
{
	public override void Start()
	{
		base.Start();

		EventSystem.Instance.AddEventRecieverFunction( TransitionScreenEnd, true );
		musicController.ChangeTrack( MusicController.MusicTrackEvent.MainMenuTrack );
	}

	public void TransitionScreenEnd( EventRequestData data )
	{
		loadManager.QueueNavigation("MainMenu");
	}
}
