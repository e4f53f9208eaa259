/*
 * Tests of the game's start-up, managers, saves, music, sound, events, localized text and
 * navigation, run frame by frame through the test host. Each test builds only the scenes or
 * managers it needs, steps the host, and checks the resulting state. Host.Step advances one frame,
 * optionally with a given frame time, and Host.Run repeats it. RegisterScene supplies a scene's
 * build action, and SetPlayerPrefsFile points saved preferences at prefsFile so a fresh manager
 * can read back what an earlier one wrote. MakeManagers, Music and prefsFile come from the
 * TestWorld base.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Track = MusicController.MusicTrackEvent;

/// <summary>
/// The start-up path, the shared managers, saved data, music, sound, events, localized text and
/// navigation, mostly through the example's own boot scenes.
/// </summary>
public class StartupTests : TestWorld
{
	/// <summary>
	/// Counts deliveries so a test can tell how many times a posted event reached this object.
	/// </summary>
	class Receiver : MonoBehaviour
	{
		public int calls;
		public void Ping(EventRequestData data) { calls++; }
	}

	class Caller : MonoBehaviour
	{
		public string scene;
		/// <summary>
		/// The navigation request is made from inside a frame's Update. scene is cleared on every
		/// frame, so each assignment queues exactly one request.
		/// </summary>
		public void Update() { if(scene != null) LoadManager.Instance.QueueNavigation(scene); scene = null; }
	}

	/// <summary>
	/// Starts the mesh showing the raw key so a test can see LocalizedTextMesh replace it;
	/// lineLength is the wrap width the text is checked against.
	/// </summary>
	static TextMesh Text(string key, int lineLength)
	{
		GameObject go = new GameObject(key);
		TextMesh text = go.AddComponent<TextMesh>();
		text.text = key;
		go.AddComponent<LocalizedTextMesh>().lineLength = lineLength;
		return text;
	}

	static T Find<T>() where T : Object
	{
		// FindObjectOfType returns null when no such object exists, which the Assert.Null checks
		// rely on.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	[Fact]
	public void Startup_AppliesDisplaySettingsThenLoadsLogoscreen()
	{
		// With no saved settings, start-up is expected to pick the last listed resolution in full
		// screen and store all three values in PlayerPrefs.
		Resolution last = Screen.resolutions[Screen.resolutions.Length - 1];
		Program.RegisterScenes();
		Application.LoadLevel(Program.StartScene);
		Host.Step();
		// fullScreen is turned into 1 or 0 so it compares directly with the stored FullScreen int.
		Assert.Equal(new[] { last.width, last.height, 1 }, new[] { Screen.width, Screen.height, Screen.fullScreen ? 1 : 0 });
		Assert.Equal(new[] { last.width, last.height, 1 }, new[] { PlayerPrefs.GetInt("ScreenWidth"), PlayerPrefs.GetInt("ScreenHeight"), PlayerPrefs.GetInt("FullScreen") });
		Assert.Equal("Logoscreen", Application.loadedLevelName);

		// Saved preferences of 800x600 windowed must override the default on the next start.
		PlayerPrefs.SetInt("ScreenWidth", 800);
		PlayerPrefs.SetInt("ScreenHeight", 600);
		PlayerPrefs.SetInt("FullScreen", 0);
		Application.LoadLevel(Program.StartScene);
		Host.Step();
		Assert.Equal(new[] { 800, 600, 0 }, new[] { Screen.width, Screen.height, Screen.fullScreen ? 1 : 0 });
		Assert.Equal("Logoscreen", Application.loadedLevelName);
	}

	[Fact]
	public void Example_PrintsLogoscreenLoadingScreenMainMenuInOrder()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured to read the printed scene headers; finally restores the real
		// writer even if Main throws.
		Console.SetOut(output);
		try { Program.Main(); }
		finally { Console.SetOut(console); }

		string text = output.ToString();
		int logo = text.IndexOf("Scene: Logoscreen"), loading = text.IndexOf("Scene: LoadingScreen"), menu = text.IndexOf("Scene: MainMenu");
		// IndexOf gives -1 when a header is missing. logo >= 0 together with the two strict
		// comparisons therefore also proves all three headers are present.
		Assert.True(logo >= 0 && logo < loading && loading < menu, text);
		Assert.Contains("Loading", text.Substring(loading, menu - loading));
		Assert.Contains("Play", text.Substring(menu));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Find<MusicController>().IsPlaying());
	}

	[Fact]
	public void LogoScreen_FadesEachLogoAlongHalfASineThenLoadsLoadingScreen()
	{
		// A LogoScreen with no sprites goes straight to LoadingScreen after one frame.
		new GameObject("NoLogos").AddComponent<LogoScreen>();
		Host.Step();
		Assert.Equal("LoadingScreen", Application.loadedLevelName);

		Program.RegisterScenes();
		Application.LoadLevel("Logoscreen");
		SpriteObject[] logos = Find<LogoScreen>().m_logoSprites;
		// At 0.25 s per frame, each logo's phase grows by 0.5 per frame. After one frame it is
		// sin(0.5); after six frames it is sin(3). The seventh frame would pass pi, so the logo is
		// hidden at zero. The next logo starts on the following frame, and after its own seven
		// frames LoadingScreen loads.
		Host.Step(0.25f);
		Assert.Equal(Mathf.Sin(0.5f), logos[0].opacity, 4);
		Assert.Equal(0f, logos[1].opacity);
		Host.Run(5, 0.25f);
		Assert.Equal(Mathf.Sin(3f), logos[0].opacity, 4);
		Host.Step(0.25f);
		Assert.False(logos[0].visible);
		Assert.Equal(0f, logos[0].opacity);
		Host.Step(0.25f);
		Assert.Equal(Mathf.Sin(0.5f), logos[1].opacity, 4);
		Host.Run(5, 0.25f);
		Assert.Equal("Logoscreen", Application.loadedLevelName);
		Host.Step(0.25f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingScreen_SpawnsManagersThenMusicAndQueuesMainMenuOnce()
	{
		Program.RegisterScenes();
		int menus = 0;
		Host.RegisterScene("MainMenu", () => menus++);
		Application.LoadLevel("LoadingScreen");
		LoadingScreen screen = Find<LoadingScreen>();
		// Keeps the screen alive through the MainMenu load, so the later frames can show that
		// MainMenu is not queued a second time.
		Object.DontDestroyOnLoad(screen.gameObject);

		// Timeline at 0.25 s per frame: "." and no GameManager at 1.0 s; a non-temporary
		// GameManager at 1.25 s; ".." at 2.0 s; "." and no music at 4.25 s; music at 4.5 s; "..."
		// at 6.0 s; MainMenu at 6.25 s.
		Host.Run(4, 0.25f);
		Assert.Null(Find<GameManager>());
		Assert.Equal(".", screen.m_ellipsis.text);
		Host.Step(0.25f);
		Assert.False(Find<GameManager>().temporaryGameManager);
		Host.Run(3, 0.25f);
		Assert.Equal("..", screen.m_ellipsis.text);
		Host.Run(9, 0.25f);
		Assert.Null(Find<MusicController>());
		Assert.Equal(".", screen.m_ellipsis.text);
		Host.Step(0.25f);
		Assert.NotNull(Find<MusicController>());
		Host.Run(6, 0.25f);
		Assert.Equal("...", screen.m_ellipsis.text);
		Assert.Equal(0, menus);
		Host.Step(0.25f);
		Assert.Equal(1, menus);
		Host.Run(20, 0.25f);
		Assert.Equal(1, menus);
	}

	[Fact]
	public void TitleScreen_GoesToMainMenuWhenItsTransitionEndsAndPlaysMenuTrack()
	{
		MakeManagers();
		MusicController music = Music(Track.MainMenuTrack, "Menu");
		Host.RegisterScene("Title", () => new GameObject("Title").AddComponent<TitleScreen>());
		LoadManager.Instance.QueueNavigation("Title");
		// First frame loads Title, second starts the menu track, third navigates to MainMenu.
		Host.Step();
		Assert.Equal("Title", Application.loadedLevelName);
		Host.Step();
		Assert.True(music.IsPlaying());
		Assert.Equal(Track.MainMenuTrack, music.CurrentTrack);
		Host.Step();
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SavedGame_IsWrittenByQueueGameSaveAndReadBack()
	{
		GameManager manager = GameManager.Instance;
		// Progress read back is 2-3, so the later, lower unlocks 1-12 and 2-2 do not move it back.
		manager.UnlockLevel(2, 3);
		manager.UnlockLevel(1, 12);
		manager.UnlockLevel(2, 2);
		GameData game = manager.game;
		game.goldenAppleCount["2-3"] = 1;
		game.musicOn = game.soundOn = false;
		game.screenWidth = 800;
		game.screenHeight = 600;
		game.fullScreenMode = true;
		manager.QueueGameSave();
		// QueueGameSave defers the write: nothing is on disk until the next frame.
		Assert.False(File.Exists(prefsFile));
		Host.Step();

		Host.SetPlayerPrefsFile(prefsFile);
		// Destroying the manager makes Instance build a new one, which must load everything from
		// the saved file.
		Object.DestroyImmediate(manager.gameObject);
		manager = GameManager.Instance;
		int world, level;
		manager.GetPlayerProgress(out world, out level);
		Assert.Equal(new[] { 2, 3 }, new[] { world, level });
		game = manager.game;
		// An entry for 4-12, never set, reads back as 0.
		Assert.Equal(new[] { 1, 0 }, new[] { game.goldenAppleCount["2-3"], game.goldenAppleCount["4-12"] });
		Assert.False(game.musicOn || game.soundOn);
		Assert.Equal(new[] { 800, 600 }, new[] { game.screenWidth, game.screenHeight });
		Assert.True(game.fullScreenMode);
	}

	[Fact]
	public void LevelData_ComesFromLevelsXml()
	{
		GameManager game = GameManager.Instance;
		Assert.Equal(4, game.GetWorldCount());
		// Worlds out of range (0 and 5) report zero levels.
		Assert.Equal(new[] { 12, 12, 0, 0 }, new[] { game.GetLevelCount(1), game.GetLevelCount(4), game.GetLevelCount(0), game.GetLevelCount(5) });

		string scene;
		int rotations, world, level;
		Assert.True(game.GetLevelInfo(2, 3, out scene, out rotations));
		Assert.Equal("Summer03", scene);
		Assert.Equal(3, rotations);
		game.GetLevelInfo("Summer03", out world, out level, out rotations);
		Assert.Equal(new[] { 2, 3, 3 }, new[] { world, level, rotations });

		Assert.False(game.GetLevelInfo(1, 13, out scene, out rotations));
		Assert.False(game.GetLevelInfo(5, 1, out scene, out rotations));
		// An unknown scene name leaves world, level and rotations at 0.
		game.GetLevelInfo("Nowhere", out world, out level, out rotations);
		Assert.Equal(new[] { 0, 0, 0 }, new[] { world, level, rotations });

		TextAsset levels = (TextAsset)Resources.Load("Levels", typeof(TextAsset));
		XMLNode root = new XMLParser().Parse(levels.text);
		// Path indices are zero-based: world>3 is the fourth world, and world>0>level>1 is level
		// 1-2 ("Spring02"). GetLevelInfo numbers from 1.
		Assert.Equal("Winter", root.GetValue("levels>0>world>3>@music"));
		Assert.Equal("Spring02", root.GetNode("levels>0>world>0>level>1").GetValue("@scene"));
	}

	[Fact]
	public void Music_ChangesTracksTogglesMufflesAndFollowsTheLevel()
	{
		GameManager game = MakeManagers();
		// Arguments pair a track with a clip name; SpringTrack has two clips, "Spring" and "Menu".
		MusicController music = Music(Track.MainMenuTrack, "Menu", Track.SpringTrack, "Spring", Track.SpringTrack, "Menu");
		AudioSource audio = music.GetComponent<AudioSource>();
		music.ChangeTrack("Menu");
		Assert.Equal("Menu", audio.clip.name);
		Assert.True(music.IsPlaying());

		// A level of the first world plays the Spring track; "Menu" is already loaded, so "Spring" is the only choice.
		LoadManager.Instance.QueueNavigation("Spring01");
		Host.Run(2);
		Assert.Equal(Track.SpringTrack, music.CurrentTrack);
		Assert.Equal("Spring", audio.clip.name);
		Assert.Equal(new[] { 1, 1 }, new[] { game.session.selectedWorld, game.session.selectedLevel });

		music.CurrentTrack = Track.None;
		music.ChangeTrack(Track.SpringTrack);
		// With "Spring" loaded, the other SpringTrack clip, "Menu", is chosen.
		Assert.Equal("Menu", audio.clip.name);

		music.Toggle();
		// Toggle switches playback and the saved musicOn flag together.
		Assert.False(music.IsPlaying() || game.game.musicOn);
		music.Toggle();
		Assert.True(music.IsPlaying() && game.game.musicOn);

		music.SetVolume(50);
		music.Muffle();
		// SetVolume(50) gives 0.5, and muffling brings it to a quarter of that, 0.125.
		Assert.Equal(0.125f, audio.volume, 4);
		music.Unmuffle();
		Assert.Equal(0.5f, audio.volume, 4);
	}

	static SoundManager.SoundEvent Sound(SoundManager sound, string id, AudioNode.Fade fade, float maxVolume, bool loop = false)
	{
		// Every test sound reuses the "Tracks/Menu" clip at fade speed 0.5.
		SoundManager.SoundEvent entry = new SoundManager.SoundEvent { eventID = id, clipName = "Tracks/Menu" };
		entry.audioNode.fadeSetting = fade;
		entry.audioNode.fadeSpeed = 0.5f;
		entry.audioNode.MaxVolume = maxVolume;
		entry.audioNode.loop = loop;
		sound.soundEventList.Add(entry);
		return entry;
	}

	static void Post(string id, string function = null, float delay = 0)
	{
		EventSystem.Instance.PostEvent(new EventRequestData(id, function, null, delay));
	}

	[Fact]
	public void Sound_PostedEventPlaysItsNodeWithFadeWhileSoundIsOn()
	{
		SoundManager sound = MakeManagers().GetComponent<SoundManager>();
		AudioNode node = Sound(sound, "Jump", AudioNode.Fade.In, 0.5f).audioNode;
		Post("Jump");
		AudioSource audio = node.AudioPlayer;
		Assert.True(audio.isPlaying);
		// A fade-in node starts at 0, reaches its MaxVolume of 0.5 within five 0.125 s frames, and
		// stops updating three frames later.
		Assert.Equal(0f, audio.volume);
		Host.Run(3, 0.125f);
		Assert.Equal(0.25f, audio.volume, 4);
		Host.Run(2, 0.125f);
		Assert.Equal(0.5f, audio.volume, 4);
		Host.Run(3, 0.125f);
		Assert.False(node.IsUpdating);
		Post("Jump");
		// Posting again restarts the fade from 0.
		Assert.Equal(0f, audio.volume);

		// With sound toggled off, posting no longer plays the node.
		sound.Toggle();
		Post("Jump");
		Assert.False(audio.isPlaying);
	}

	[Fact]
	public void Sound_FadeOutGlobalVolumeCapAndLoopingNode()
	{
		SoundManager sound = MakeManagers().GetComponent<SoundManager>();
		sound.GlobalVolume = 0.3f;
		AudioNode fadeOut = Sound(sound, "Door", AudioNode.Fade.Out, 1f).audioNode;
		AudioNode capped = Sound(sound, "Hum", AudioNode.Fade.None, 1f, true).audioNode;
		Post("Door");
		Post("Hum");
		// GlobalVolume 0.3 caps a node whose MaxVolume is 1.
		Assert.Equal(0.3f, capped.AudioPlayer.volume, 4);
		Host.Run(5, 0.125f);
		Assert.Equal(0f, fadeOut.AudioPlayer.volume, 4);
		Host.Run(5, 0.125f);
		Assert.False(fadeOut.IsUpdating);
		Post("Door");
		// A re-posted fade-out node restarts at the capped 0.3 and falls to 0 within five frames,
		// while the looping node keeps playing.
		Assert.Equal(0.3f, fadeOut.AudioPlayer.volume, 4);
		Host.Run(5, 0.125f);
		Assert.Equal(0f, fadeOut.AudioPlayer.volume, 4);
		Assert.True(capped.IsUpdating && capped.AudioPlayer.isPlaying);
		capped.SetVolume(0.2f);
		// A volume change on the looping node is in effect after two frames.
		Host.Run(2);
		Assert.Equal(0.2f, capped.AudioPlayer.volume, 4);
	}

	[Fact]
	public void Events_ReachEveryLiveReceiverAfterTheirDelay()
	{
		MakeManagers();
		Receiver first = new GameObject("First").AddComponent<Receiver>(), second = new GameObject("Second").AddComponent<Receiver>();
		EventSystem.Instance.AddEventRecieverFunction(first.Ping, true);
		EventSystem.Instance.AddEventRecieverFunction(first.Ping, true);
		EventSystem.Instance.AddEventRecieverFunction(second.Ping, false);
		Post("Bell", "Ping");
		// first.Ping was registered twice but is called once per post.
		Assert.Equal(new[] { 1, 1 }, new[] { first.calls, second.calls });

		Post("Bell", "Ping", 0.5f);
		// At 0.125 s per frame, the 0.5 s delay holds the event for three frames and delivers it
		// on the fourth.
		Host.Run(3, 0.125f);
		Assert.Equal(1, first.calls);
		Host.Step(0.125f);
		Assert.Equal(new[] { 2, 2 }, new[] { first.calls, second.calls });

		Object.DestroyImmediate(second.gameObject);
		Post("Bell", "Ping");
		Post("Bell", "Other");
		// The destroyed receiver gets nothing, and the "Other" post calls no Ping, so first rises
		// by one only.
		Assert.Equal(new[] { 3, 2 }, new[] { first.calls, second.calls });
	}

	[Fact]
	public void LocalizedText_ShowsTheLanguagesTextWithKeysAndWrapping()
	{
		// Default key bindings make the tutorial text name the key as "Space".
		KeyboardControls.SetToDefaultKeys();
		TextMesh tip = Text("TUTORIAL_GRAVITY", 12), unknown = Text("NO_SUCH_KEY", 100);
		Host.Step();
		// With a 12-character width, "Press Space" (11) cannot take "to" (14 together), so it
		// breaks there. The next line is "to turn the" (11), then "world".
		Assert.Equal("Press Space\nto turn the\nworld", tip.text);
		Assert.Equal("NO_SUCH_KEY", unknown.text);

		Localization.Instance.LoadLanguage("fr");
		// Loading a language updates existing meshes at once, with no frame needed.
		Assert.Equal("Appuyez sur\nSpace pour\ntourner le\nmonde", tip.text);
		Localization.Instance.SaveLanguage();

		Host.SetPlayerPrefsFile(prefsFile);
		Object.DestroyImmediate(Localization.Instance.gameObject);
		// The fresh Localization reads the saved "fr" code.
		Assert.Equal("fr", Localization.Instance.GetCurrentLanguageCode());
		TextMesh play = Text("PLAY", 100);
		Host.Step();
		Assert.Equal("Jouer", play.text);
	}

	[Fact]
	public void LevelStartInfo_ShowsTheLevelThenGoesAfterThreeSeconds()
	{
		Host.RegisterScene("Summer03", () =>
		{
			GameObject banner = new GameObject("LevelStart");
			banner.AddComponent<TextMesh>();
			banner.AddComponent<LevelStartInfo>();
		});
		Application.LoadLevel("Summer03");
		GameObject info = GameObject.Find("LevelStart");
		Host.Step(0.25f);
		// Summer03 is level 2-3 in the level data.
		Assert.Equal("Level 2-3", info.GetComponent<TextMesh>().text);
		Host.Run(11, 0.25f);
		// Unity's == overload makes a destroyed object compare equal to null. After twelve frames
		// (3 s) the banner still exists; the thirteenth removes it.
		Assert.True(info != null);
		Host.Step(0.25f);
		Assert.True(info == null);
	}

	[Fact]
	public void Navigation_LoadsNextFrameReloadsLevelsAndLayersOverlays()
	{
		Caller caller = new GameObject("Caller").AddComponent<Caller>();
		GameManager game = MakeManagers();
		int builds = 0;
		Host.RegisterScene("Spring01", () => { builds++; new GameObject("Level"); });
		Host.RegisterScene("PauseScreen", () => new GameObject("Pause"));
		Object.DontDestroyOnLoad(caller.gameObject);

		caller.scene = "Spring01";
		Host.Step();
		// A request made during a frame's Update is only carried out on the following frame.
		Assert.Equal(0, builds);
		Host.Step();
		Assert.Equal(1, builds);

		Host.Step();
		game.session.appleCount = 5;
		LoadManager.Instance.ReloadLevel();
		Host.Run(2);
		Assert.Equal(2, builds);
		// ReloadLevel rebuilds the level and clears the apple count.
		Assert.Equal(0, game.session.appleCount);
		Assert.Equal("Spring01", LoadManager.Instance.GetCurrentLevel());

		LoadManager.Instance.QueueOverlay("PauseScreen");
		Host.Run(2);
		Assert.NotNull(GameObject.Find("Pause"));
		// An overlay loads on top of the level without changing the loaded level name.
		Assert.Equal("Spring01", Application.loadedLevelName);
		LoadManager.Instance.QueueOverlay(null);
		Host.Step();
		Assert.Null(GameObject.Find("Pause"));
		Assert.NotNull(GameObject.Find("Level"));
		// Clearing the overlay removes it without rebuilding the level.
		Assert.Equal(2, builds);
	}

	[Fact]
	public void GameManager_LevelOpenedOnItsOwnStartsItsSession()
	{
		Host.RegisterScene("Fall05", () => new GameObject("Level"));
		Application.LoadLevel("Fall05");
		GameManager game = GameManager.Instance;
		Host.Step();
		// A level opened directly gets a temporary GameManager that fills in the session from the
		// scene name: Fall05 gives world 3, level 5.
		Assert.True(game.temporaryGameManager);
		Assert.Equal(new[] { 3, 5 }, new[] { game.session.selectedWorld, game.session.selectedLevel });
		Assert.True(game.session.gameStarted);
		Host.Run(29);
		// The 30 default-length frames so far add up to 0.5 s on the level clock; after PauseGame,
		// 30 more frames leave it unchanged.
		Assert.Equal(0.5f, game.session.timeSpentOnlevel, 3);
		game.PauseGame();
		Host.Run(30);
		Assert.Equal(0.5f, game.session.timeSpentOnlevel, 3);
	}
}
