/*
 * Options menu built on ScreenManager: Start fills the music, sound, language, resolution and
 * window-mode labels, and Update refreshes the music and sound labels each frame. ButtonReleased
 * maps button ids to actions: toggling music or sound, cycling languages, browsing
 * Screen.resolutions with wrap-around, applying a resolution or window mode, wiping PlayerPrefs,
 * or queuing a save and going back. Browsing only moves m_selectedResolutionIndex and its label,
 * while SetResolution applies the choice and stores it in gameManager.game.
 */
using UnityEngine;

public class OptionsScreen : ScreenManager
{
	/// <summary>
	/// These are keys looked up through the localizer, not the text that is shown.
	/// </summary>
	public static string OFF_LOCALIZATION = "HEADER_OFF";
	public static string ON_LOCALIZATION = "HEADER_ON";

	// Resolution Class info
	[System.Serializable]
	public class Resolutions
	{
		public int width;
		public int height;
	}

	// Text
	public TextMesh m_musicOption;
	public TextMesh m_soundsOption;
	public TextMesh m_languageOption;
	public TextMesh m_windowedModeText;
	public TextMesh m_currentResolutionText;

	Localization localizer;

	/// <summary>
	/// Current is the applied entry in Screen.resolutions and selected is the one being browsed;
	/// both stay 0 if no entry matches the screen size.
	/// </summary>
	int m_currentResolutionIndex;
	int m_selectedResolutionIndex;

	public override void Start()
	{
		base.Start();
		localizer = Localization.Instance;
		m_currentResolutionText.text = string.Empty;
		musicController = FindObjectOfType( typeof(MusicController) ) as MusicController;
		SetMusicOptionsText();
		SetSoundOptionsText();
		SetLanguageOptionsText();
		DetectCurrentResolution();

		m_currentResolutionText.text = Screen.width + " x " + Screen.height;
		// The label offers the opposite mode: in windowed mode it shows the full-screen header.
		m_windowedModeText.text = Localization.Instance.GetText( !Screen.fullScreen ? 
		                           "HEADER_SET_FULL_SCREEN_MODE" : "HEADER_SET_WINDOWED_MODE" );
	}

	public override void Update()
	{
		base.Update();
		// Refreshing every frame keeps these labels in step with toggles made by any button.
		SetMusicOptionsText();
		SetSoundOptionsText();
	}

	private void SetMusicOptionsText()
	{
		if( musicController.Enabled() )
		{
			m_musicOption.text = localizer.GetText(ON_LOCALIZATION);
		}
		else
		{
			m_musicOption.text = localizer.GetText(OFF_LOCALIZATION);
		}
	}

	private void SetSoundOptionsText()
	{
		if( soundManager.IsEnabled() )
		{
			m_soundsOption.text = localizer.GetText(ON_LOCALIZATION);
		}
		else
		{
			m_soundsOption.text = localizer.GetText(OFF_LOCALIZATION);
		}
	}

	private void SetLanguageOptionsText()
	{
		m_languageOption.text = localizer.GetCurrentLanguageCode();
	}

	public void ButtonPressed( string id )
	{
	}

	public void ButtonReleased( string id )
	{
		switch( id )
		{
		case "BackButton":
			{
				GameManager.Instance.QueueGameSave();
				localizer.SaveLanguage();
				loadManager.QueueNavigation("MainMenu");
			} break;
		case "LanguageOptionsButton":
			{
				string currentLanguage = localizer.GetCurrentLanguageCode();
				int languageIndex = 0;
				// The loop finds the index of the current code; if there is no match it wraps back
				// to 0. Then the next code is picked: with codes a, b, c, current b gives c,
				// current c gives a, and an unknown code gives b.
				foreach( string language in Localization.LANGUAGE_CODES )
				{
					if( currentLanguage == language )
						break;
					languageIndex = (languageIndex + 1) % Localization.LANGUAGE_CODES.Length;
				}
				languageIndex = (languageIndex + 1) % Localization.LANGUAGE_CODES.Length;
				localizer.LoadLanguage( Localization.LANGUAGE_CODES[languageIndex] );
				SetLanguageOptionsText();
			}
			break;
		case "MusicOptionButton":
			{
				musicController.Toggle();
				if( musicController.IsEnabled() )
				{
					// Turning music back on restarts the main menu track.
					musicController.ChangeTrack( MusicController.MusicTrackEvent.MainMenuTrack );
				}
			} break;
		case "ResetGameButton":
			{
				// This removes every saved key, including ScreenWidth, ScreenHeight and
				// FullScreen, which are read at startup.
				PlayerPrefs.DeleteAll();
			} break;
		case "SoundsOptionButton":
			{
				soundManager.Toggle();
			} break;
		case "SetResolutionButton":
			{
				// Nothing is applied unless the browsed entry differs from the applied one.
				if( m_currentResolutionIndex != m_selectedResolutionIndex )
				{
					SetResolution( m_selectedResolutionIndex, Screen.fullScreen );
				}
			} break;
		case "ToggleWindowModeButton":
			{
				// Keeps the current entry and flips only the window mode.
				SetResolution( m_currentResolutionIndex, !Screen.fullScreen );
			} break;
		case "ResolutionLeftButton":
			{
				m_selectedResolutionIndex -= 1;
				// Stepping left from entry 0 wraps to the last entry; the right button wraps from
				// the last entry back to 0.
				if( m_selectedResolutionIndex < 0 )
					m_selectedResolutionIndex = Screen.resolutions.Length - 1;
				UpdateCurrentResolutionText( m_selectedResolutionIndex );
			} break;
		case "ResolutionRightButton":
			{
				m_selectedResolutionIndex += 1;
				if( m_selectedResolutionIndex >= Screen.resolutions.Length )
					m_selectedResolutionIndex = 0;
				UpdateCurrentResolutionText( m_selectedResolutionIndex );
			} break;
		}
	}

	// Resolution
	private void DetectCurrentResolution()
	{
		for( int i = 0; i < Screen.resolutions.Length; ++i )
		{
			if( Screen.resolutions[i].width == Screen.width &&
			    Screen.resolutions[i].height == Screen.height )
			{
				m_currentResolutionIndex = i; 
				m_selectedResolutionIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// Applies the entry, copies its size and mode into gameManager.game, and queues a save so the
	/// choice persists. The index must be valid for Screen.resolutions.
	/// </summary>
	private void SetResolution( int index, bool fullScreen )
	{
		m_currentResolutionIndex = index;
		UpdateCurrentResolutionText(m_currentResolutionIndex);
		
		// The screen switches at the end of the frame, so the label below follows the requested mode.
		Screen.SetResolution( Screen.resolutions[m_currentResolutionIndex].width,
		                     Screen.resolutions[m_currentResolutionIndex].height, fullScreen );
		
		gameManager.game.screenWidth = Screen.resolutions[m_currentResolutionIndex].width;
		gameManager.game.screenHeight = Screen.resolutions[m_currentResolutionIndex].height;
		gameManager.game.fullScreenMode = fullScreen;

		gameManager.QueueGameSave();

		// The label uses the requested mode, because Screen.fullScreen may not change until the
		// switch takes effect.
		m_windowedModeText.text = Localization.Instance.GetText( !fullScreen ? 
		                                                        "HEADER_SET_FULL_SCREEN_MODE" : "HEADER_SET_WINDOWED_MODE" );
	}

	private void UpdateCurrentResolutionText(int index)
	{
		m_currentResolutionText.text = Screen.resolutions[index].width + " x " + Screen.resolutions[index].height;
	}
}
