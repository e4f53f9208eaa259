using UnityEngine;

/// <summary>
/// Startup scene: applies the saved display settings, or the last listed resolution in full screen
/// the first time, then opens the logo screen.
/// </summary>
public class RedRollinghood : MonoBehaviour
{
	// Use this for initialization
	public void Start ()
	{
		// Set screen resolution
		int screenHeight = Screen.resolutions[Screen.resolutions.Length-1].height;
		int screenWidth = Screen.resolutions[Screen.resolutions.Length-1].width;
		bool fullScreen = true;

		// Detect Monitor's Height
		if( PlayerPrefs.HasKey("ScreenHeight") )
			screenHeight = PlayerPrefs.GetInt("ScreenHeight");
		else
			PlayerPrefs.SetInt("ScreenHeight", screenHeight );
	
		// Detect Monitor's Width
		if( PlayerPrefs.HasKey("ScreenWidth") )
			screenWidth = PlayerPrefs.GetInt("ScreenWidth");
		else
			PlayerPrefs.SetInt("ScreenWidth", screenWidth );
		
		// Detect Monitor's FullScreen mode
		if( PlayerPrefs.HasKey("FullScreen") )
			fullScreen = (PlayerPrefs.GetInt("FullScreen") == 1) ? true : false;
		else
			PlayerPrefs.SetInt("FullScreen", fullScreen ? 1 : 0 );
		
		// Apply Resolution changes
		Screen.SetResolution( screenWidth, screenHeight, fullScreen );

		// Load logo screen
		Application.LoadLevel("Logoscreen");
	}
}
