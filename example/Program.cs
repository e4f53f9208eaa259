using System;
using UnityEngine;

/// <summary>
/// The host's part: builds the boot scenes in code, starts the game and steps frames until the main
/// menu is up, printing each scene's name and its visible texts as it loads.
/// </summary>
public static class Program
{
	public const string StartScene = "Start";

	public static void Main()
	{
		RegisterScenes();
		Application.LoadLevel(StartScene);

		string last = null;
		for(int frame = 0; frame < 3000 && last != "MainMenu"; ++frame)
		{
			string scene = Application.loadedLevelName;
			Host.Step();
			if(scene == last)
				continue;

			// The scene's first frame has run (its texts are set), unless it has already moved on.
			last = scene;
			Console.WriteLine("Scene: " + scene);
			if(Application.loadedLevelName != scene)
				continue;
			foreach(TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			{
				if(text.text != "")
					Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
			}
		}
	}

	/// <summary>Registers the builders of the start-up scene, "Logoscreen", "LoadingScreen" and "MainMenu".</summary>
	public static void RegisterScenes()
	{
		Host.RegisterScene(StartScene, () => new GameObject("Startup").AddComponent<RedRollinghood>());

		Host.RegisterScene("Logoscreen", () =>
		{
			LogoScreen screen = new GameObject("LogoScreen").AddComponent<LogoScreen>();
			screen.m_logoSprites = new SpriteObject[] { Sprite("StudioLogo", screen.transform), Sprite("EngineLogo", screen.transform) };
		});

		Host.RegisterScene("LoadingScreen", () =>
		{
			LoadingScreen screen = new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
			Text("Loading", "LOADING", screen.transform);
			screen.m_ellipsis = new GameObject("Ellipsis").AddComponent<TextMesh>();
			screen.m_ellipsis.transform.parent = screen.transform;

			GameObject managers = Host.CreatePrefab("GameManager");
			managers.AddComponent<GameManager>();
			managers.AddComponent<LoadManager>();
			managers.AddComponent<EventSystem>();
			managers.AddComponent<SoundManager>();
			managers.AddComponent<VFXEventManager>();
			screen.m_gameManagerPrefab = managers;

			GameObject music = Host.CreatePrefab("Music");
			MusicController.MusicTrack track = new MusicController.MusicTrack();
			track.musicEvent = MusicController.MusicTrackEvent.MainMenuTrack;
			track.musicClipName = "Menu";
			music.AddComponent<MusicController>().musicTrackList = new MusicController.MusicTrack[] { track };
			screen.m_musicPrefab = music;
		});

		Host.RegisterScene("MainMenu", () =>
		{
			GameObject menu = new GameObject("MainMenu");
			menu.AddComponent<MainMenuScreen>();
			string[] buttons = { "PlayButton", "OptionsButton", "ControlsButton", "ExitButton" };
			string[] keys = { "PLAY", "OPTIONS", "CONTROLS", "EXIT" };
			for(int i = 0; i < buttons.Length; ++i)
			{
				GameObject button = new GameObject(buttons[i]);
				button.transform.position = new Vector3(0, -i, 0);
				button.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 1);
				button.AddComponent<Button>().messageReciever = menu;
				Text(keys[i], keys[i], button.transform);
			}
		});
	}

	static SpriteObject Sprite(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<SpriteObject>();
	}

	/// <summary>A child with a TextMesh whose text is a localization key.</summary>
	static GameObject Text(string name, string key, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.AddComponent<TextMesh>().text = key;
		go.AddComponent<LocalizedTextMesh>();
		return go;
	}
}
