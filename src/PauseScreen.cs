/*
 * Pause overlay: Start muffles the music and writes "Level world-level" into the WorldLevel text,
 * and Update shows the music and sound marker sprites while each is off. Every button that leaves
 * the overlay unpauses the game, restores HUD input and visibility, clears the overlay, navigates
 * or reloads, and unmuffles the music. The music and sound buttons only toggle.
 */
using UnityEngine;
using System.Collections;

public class PauseScreen : ScreenManager
{
	public SpriteObject musicEnable;
	public SpriteObject soundEnable;

	public override void Start()
	{
		base.Start();

		if( musicController == null )
			musicController = FindObjectOfType( typeof(MusicController) ) as MusicController;
		musicController.Muffle();

		GameObject levelInfo = GameObject.Find("WorldLevel");
		if( levelInfo != null )
		{
			TextMesh screenText = levelInfo.GetComponent<TextMesh>();
			if( screenText != null )
			{
				int world, level, levelId;
				gameManager.GetLevelInfo(Application.loadedLevelName, out world, out level, out levelId);
				// For example, world 2 level 3 gives "Level 2-3".
				screenText.text = "Level " + world + "-" + level;
			}
		}
	}

	public override void Update()
	{
		base.Update();

		// A marker is visible while its channel is off: music not playing or sounds disabled.
		musicEnable.visible = !musicController.IsPlaying();
		soundEnable.visible = !soundManager.IsEnabled();
	}

	public void ButtonPressed( string id )
	{
	}

	public void ButtonReleased( string id )
	{
		switch( id )
		{
		case "MainMenuButton":
			{
				// Remove Pause Menu
				gameManager.UnPauseGame();
				GUIManager.Instance.MainHUD.EnableInput(true);
				GUIManager.Instance.MainHUD.SetVisibility(true);


				// Queue Navigation
				loadManager.QueueOverlay(null);
				loadManager.QueueNavigation("MainMenu");

				// Unmuffling here undoes the muffle set in Start; each case that closes the
				// overlay does the same.
				musicController.Unmuffle();
			} break;
		case "ResumeButton":
			{
				// Remove Pause Menu
				gameManager.UnPauseGame();
				GUIManager.Instance.MainHUD.EnableInput(true);
				GUIManager.Instance.MainHUD.SetVisibility(true);
				loadManager.QueueOverlay(null);

				musicController.Unmuffle();
			} break;
		case "MusicButton":
			{
				musicController.Toggle();
			} break;
		case "SoundButton":
			{
				soundManager.Toggle();
			} break;
		case "LevelSelectButton":
			{
				// Only this case deactivates the pause screen hierarchy right away, before
				// unpausing and navigating.
				gameObject.SetActiveRecursively(false);

				// Remove Pause Menu
				gameManager.UnPauseGame();
				GUIManager.Instance.MainHUD.EnableInput(true);
				GUIManager.Instance.MainHUD.SetVisibility(true);

				// Queue Navigation
				loadManager.QueueNavigation("LevelSelect");
				loadManager.QueueOverlay(null);

				musicController.Unmuffle();
			} break;
		case "RestartButton":
			{
				// Remove Pause Menu
				gameManager.UnPauseGame();
				GUIManager.Instance.MainHUD.EnableInput(true);
				GUIManager.Instance.MainHUD.SetVisibility(true);
				loadManager.QueueOverlay(null);

				// The overlay is cleared first, then the current level is reloaded.
				loadManager.ReloadLevel();

				musicController.Unmuffle();
			} break;
		}
	}
}
