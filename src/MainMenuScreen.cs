/*
 * Main menu screen: on start it plays the main menu track, and on button release it navigates by
 * button id, quits, or unlocks every level. ButtonPressed matches ids but takes no action.
 */
using UnityEngine;

public class MainMenuScreen : ScreenManager
{
	public override void Start()
	{
		base.Start();
		musicController.ChangeTrack( MusicController.MusicTrackEvent.MainMenuTrack  );
	}

	public void ButtonPressed( string id )
	{
		switch( id )
		{
		case "PlayButton":
			break;
		case "OptionsButton":
			break;
		case "ControlsButton":
			break;
		case "CreditsButton":
			break;
		}
	}

	public void ButtonReleased( string id )
	{
		switch( id )
		{
		case "PlayButton":
			loadManager.QueueNavigation("WorldSelect");
			break;
		case "OptionsButton":
			loadManager.QueueNavigation("OptionsScreen");
			break;
		case "ControlsButton":
			loadManager.QueueNavigation("ControlsScreen");
			break;
		case "UnlockButton":
			{
				Debug.Log( "<!> All levels unlocked" );
				int total = gameManager.GetWorldCount();
				// Worlds are numbered from 1, so the loop uses <= to reach world total; index 0 has no levels.
				for( int index = 0; index <= total; ++index )
				{
					int totalLevels = gameManager.GetLevelCount(index);
					for( int levelIndex = 0; levelIndex < totalLevels; ++levelIndex )
					{
						// Level numbers passed here run from 1, so a world with 3 levels unlocks
						// levels 1, 2 and 3.
						gameManager.UnlockLevel( index, levelIndex + 1 );
					}
				}
			} break;
		case "ExitButton":
			Application.Quit();
			break;
		}
	}
}
