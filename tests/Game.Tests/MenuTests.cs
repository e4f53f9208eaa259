/*
 * Tests for the menu screens: buttons, main menu, options, controls, world and level select, the
 * keyboard pointer, pause and level completed. Each screen is registered as a Host scene builder,
 * then opened either straight with Go or through the game's navigation with Play and Tap. Managers
 * is called first in each test, because it loads the key bindings and creates the managers and
 * music every screen uses. Input is fed as mouse positions, converted through Camera.main and
 * stepped one frame per call, or as key presses. Buttons, Screen, Text and Sprite lay out objects
 * under a screen root so the tests can find them by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Menu jobs: buttons, main menu, options, controls, world and level select, keyboard pointer, pause and
/// level completed, each screen built as its scene holds it and clicked with the mouse.
/// </summary>
public class MenuTests : TestWorld
{
	/// <summary>Notes the button messages its screen object gets.</summary>
	class Log : MonoBehaviour
	{
		/// <summary>
		/// Entries are "P:" or "R:" followed by the button's name, in the order the messages
		/// arrive.
		/// </summary>
		public List<string> got = new List<string>();
		void ButtonPressed(string id) { got.Add("P:" + id); }
		void ButtonReleased(string id) { got.Add("R:" + id); }
	}

	/// <summary>The kept managers of the loading screen's prefabs (music with the menu and spring tracks),
	/// started by one frame; key bindings as a fresh run loads them.</summary>
	static MusicController Managers(bool temporary = true)
	{
		// The bindings are read before the managers exist, so later screens start from the stored
		// keys or the defaults.
		KeyboardControls.LoadKeyboardSetup();
		MakeManagers(temporary).gameObject.AddComponent<Localization>();
		// The main menu and spring tracks are the ones the menu and level tests play.
		return Music(MusicController.MusicTrackEvent.MainMenuTrack, "Menu", MusicController.MusicTrackEvent.SpringTrack, "Spring");
	}

	/// <summary>Buttons of a screen in rows of six at local height y under parent, sending to screen.</summary>
	static T[] Buttons<T>(Transform parent, GameObject screen, float y, params string[] names) where T : Button
	{
		T[] buttons = new T[names.Length];
		for(int i = 0; i < names.Length; i++)
		{
			GameObject go = MakeBox(names[i], Vector3.zero, new Vector3(1.5f, 1f, 1f), false, parent);
			// Six buttons fit in a row, two units apart from x -5, and each further row is 1.5
			// units lower. For example, the seventh name (i 6) goes to (-5, y - 1.5).
			go.transform.localPosition = new Vector3(-5f + 2f * (i % 6), y - 1.5f * (i / 6), 0f);
			buttons[i] = go.AddComponent<T>();
			// Every button sends to the screen object, so the screen script or a Log on it
			// receives the button messages.
			buttons[i].messageReciever = screen;
		}
		return buttons;
	}

	static Button[] Buttons(GameObject screen, params string[] names)
	{
		return Buttons<Button>(screen.transform, screen, 4f, names);
	}

	/// <summary>A screen's root with its script; an overlay's root sits in front of the level's camera.</summary>
	static T Screen<T>(string name, bool overlay = false) where T : ScreenManager
	{
		// A full screen brings its own camera 10 units behind the origin. An overlay reuses the
		// level's main camera and is placed 5 units in front of it.
		if(!overlay)
			MakeCamera(new Vector3(0f, 0f, -10f));
		Vector3 at = overlay ? Camera.main.transform.position + new Vector3(0f, 0f, 5f) : Vector3.zero;
		return Make(name, at).AddComponent<T>();
	}

	static TextMesh Text(string name, Transform parent)
	{
		return Make(name, parent.position, parent).AddComponent<TextMesh>();
	}

	static SpriteObject Sprite(string name, Transform parent)
	{
		return Make(name, parent.position, parent).AddComponent<SpriteObject>();
	}

	static void Go(string scene)
	{
		// LoadLevel goes straight to the scene without the game's navigation queue. The world
		// select test expects releases there to be ignored until a navigation has run.
		Application.LoadLevel(scene);
		Host.Step();
	}

	static void Mouse(Vector3 world, bool held)
	{
		// Camera.main is read at each call, so the mapping follows whichever scene is loaded at
		// the time.
		Host.SetMouse(Camera.main.WorldToScreenPoint(world), held);
		Host.Step();
	}

	/// <summary>Clicks the named button and lets a navigation it queued load.</summary>
	static void Tap(string name)
	{
		Click(GameObject.Find(name).transform.position);
		Host.Step();
	}

	static T Find<T>() where T : Object
	{
		// Returns null when no such object is active, which Finish relies on while it waits.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	static void MainMenu(bool pointer)
	{
		Host.RegisterScene("MainMenu", () =>
		{
			MainMenuScreen menu = Screen<MainMenuScreen>("MainMenu");
			Button[] b = Buttons(menu.gameObject, "PlayButton", "OptionsButton", "ControlsButton", "UnlockButton", "ExitButton");
			if(!pointer)
				return;
			// Play's down neighbour is set to Options, so a DownArrow press moves the arrow there.
			b[0].buttonMap.m_down = b[1].gameObject;
			GameObject arrow = Make("Pointer", Vector3.zero);
			arrow.tag = "KeyboardPointer";
			arrow.AddComponent<ArrowPointer>().m_startingObjectToHightlight = b[0].gameObject;
			// The keyboard test expects this BounceEffect to stay disabled until the pointer first
			// moves.
			arrow.AddComponent<BounceEffect>().startDelay = 100f;
		});
	}

	/// <summary>Level select with pages of 2 x 3 (world 1's twelve levels make two pages) or 2 x columns, and a
	/// sprite pointer when asked.</summary>
	static void LevelSelect(bool pointer = false, int columns = 3)
	{
		Host.RegisterScene("LevelSelect", () =>
		{
			LevelSelectScreen ls = Screen<LevelSelectScreen>("LevelSelect");
			// A page holds rowCount times columnCount buttons. World 1's twelve levels fill two
			// pages of 6, or a page of 10 plus a page holding levels 11 and 12 when columns is 5.
			ls.rowCount = 2;
			ls.columnCount = columns;
			ls.levelSelectContainer = Make("Container", Vector3.zero);
			Button[] b = Buttons(ls.gameObject, "LeftButton", "RightButton", "BackButton");
			ls.leftButton = b[0];
			ls.rightButton = b[1];
			ls.backButton = b[2];
			GameObject level = Host.CreatePrefab("LevelButton");
			// The collider gives the level button a clickable area the same size as the menu
			// buttons.
			level.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 1f);
			LevelSelectButton lb = level.AddComponent<LevelSelectButton>();
			lb.basket = Sprite("Basket", level.transform);
			lb.apples = new[] { Sprite("A1", level.transform), Sprite("A2", level.transform), Sprite("A3", level.transform) };
			lb.levelIndex = Text("Number", level.transform);
			// Each basket and apple state gets its own SpriteData instance, so Assert.Same can
			// tell which state a button shows.
			lb.lockedBasket = new SpriteData();
			lb.unlockedBasket = new SpriteData();
			lb.completedBasket = new SpriteData();
			lb.goldenApple = new SpriteData();
			lb.highlightSprite = Sprite("Glow", level.transform);
			LevelSelectGroup group = Host.CreatePrefab("LevelGroup").AddComponent<LevelSelectGroup>();
			group.levelSelectButtonPrefab = level;
			group.distanceBetweenButtons = new Vector2(2f, 2f);
			group.groupOffset = new Vector3(0f, 2f, 0f);
			ls.levelSelectGroupPrefab = group.gameObject;
			if(pointer)
			{
				GameObject sprite = Make("Pointer", Vector3.zero);
				sprite.tag = "KeyboardPointer";
				sprite.AddComponent<SpritePointer>();
			}
		});
	}

	static LevelSelectButton Level(int n)
	{
		// Level buttons are found by the name "Level-n", and their groups are checked by the name
		// "LevelGroup-n".
		return GameObject.Find("Level-" + n).GetComponent<LevelSelectButton>();
	}

	static float ContainerX()
	{
		// The container's x is the scroll position. The tests expect 0 for page 1 and -10 for page
		// 2.
		return GameObject.Find("Container").transform.position.x;
	}

	/// <summary>Presses at from, drags by step each frame for frames, releases there.</summary>
	static void Drag(Vector3 from, Vector3 step, int frames)
	{
		// The drag takes frames + 2 steps, and the release happens at the last dragged position
		// with no further move. For example, step left 0.25 over 12 frames is a 3-unit drag.
		Mouse(from, true);
		for(int i = 1; i <= frames; i++)
			Mouse(from + step * i, true);
		Mouse(from + step * frames, false);
	}

	/// <summary>A level opened through navigation, a sprite in its HUD; with end, the level's end (grandmother,
	/// wolf, swinging pivot) and an apple where the falling player meets them.</summary>
	static void Play(string scene, bool end = false, bool apple = true)
	{
		BuildLevel(Vector3.zero, () =>
		{
			// The HUD sprite lets the pause test check that the HUD is hidden and shown again.
			Sprite("HUDSprite", GameObject.Find("MainHUD").transform);
			if(!end)
				return;
			Vector3 at = new Vector3(0f, -2f, 0f);
			// The flat trigger sits at y -2, where the falling player lands on it. Its short delay
			// lets the completed overlay open within Finish's 300 steps.
			NextLevelTriggerEvent e = MakeBox("EndLevel", at, new Vector3(1f, 0.4f, 4f), true).AddComponent<NextLevelTriggerEvent>();
			e.completeLevelDelay = 0.1f;
			e.grandmother = Sprite("Grandmother", e.transform).gameObject;
			e.wolf = Sprite("Wolf", e.transform).gameObject;
			e.grandmother.AddComponent<AnimationController>();
			e.wolf.AddComponent<AnimationController>();
			Make("Pivot", at, e.transform).AddComponent<SwingEffect>();
			if(apple)
				MakeBox("Apple", at, new Vector3(1f, 0.4f, 4f), true).AddComponent<ApplePickup>();
		}, scene);
		// Reloading runs the level through LoadManager, so it counts as opened through navigation,
		// and the 30 steps settle the player.
		LoadManager.Instance.ReloadLevel();
		Host.Run(30);
	}

	/// <summary>Runs the level until the "LevelCompleted" overlay is up and started.</summary>
	static LevelCompletedScreen Finish()
	{
		for(int i = 0; i < 300 && Find<LevelCompletedScreen>() == null; i++)
			Host.Step();
		// One more step after the overlay appears lets its screen start before the test reads it.
		// The result is null if the overlay never appeared.
		Host.Step();
		return Find<LevelCompletedScreen>();
	}

	[Fact]
	public void ButtonsSendPressAndReleaseToTheirScreen()
	{
		Managers();
		Log log = Screen<ScreenManager>("Menu").gameObject.AddComponent<Log>();
		Button play = Buttons(log.gameObject, "PlayButton")[0];
		Vector3 at = play.transform.position;
		Click(at);
		// A plain click produces a press followed by a release.
		Assert.Equal(new[] { "P:PlayButton", "R:PlayButton" }, log.got);
		Drag(at, Vector3.right, 3);
		// Dragging off the button adds only the press. No release is sent and the button ends
		// unpressed.
		Assert.Equal(3, log.got.Count);
		Assert.False(play.isPressed);
		// With input off, a click adds no message.
		play.respondToInput = false;
		Click(at);
		Assert.Equal(3, log.got.Count);

		// A drag that starts on a level button scrolls the page and releases no level.
		GameManager.Instance.session.selectedWorld = 1;
		LevelSelect();
		Go("LevelSelect");
		// The drag starts on level 2 and moves 2 units left. The page is expected to scroll below
		// -2, and no level is opened.
		Drag(Level(2).transform.position, Vector3.left * 0.5f, 4);
		Assert.True(ContainerX() < -2f);
		Host.Step();
		Assert.Equal("LevelSelect", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuNavigatesUnlocksQuitsAndPlaysItsTrack()
	{
		MusicController music = Managers();
		MainMenu(false);
		Go("MainMenu");
		Assert.Equal(MusicController.MusicTrackEvent.MainMenuTrack, music.CurrentTrack);
		Assert.True(music.IsPlaying());
		// Unlock sets the progress to the last level of the last world.
		Tap("UnlockButton");
		GameManager gm = GameManager.Instance;
		int world, level;
		gm.GetPlayerProgress(out world, out level);
		Assert.Equal(gm.GetWorldCount(), world);
		Assert.Equal(gm.GetLevelCount(world), level);
		Tap("ExitButton");
		Assert.True(Host.QuitRequested);
		// Pairs of a button name and the scene it is expected to open, read two at a time.
		string[] to = { "PlayButton", "WorldSelect", "OptionsButton", "OptionsScreen", "ControlsButton", "ControlsScreen" };
		for(int i = 0; i < to.Length; i += 2)
		{
			Go("MainMenu");
			Tap(to[i]);
			Assert.Equal(to[i + 1], Application.loadedLevelName);
		}
	}

	[Fact]
	public void OptionsToggleSwitchLanguageResolutionAndReset()
	{
		MusicController music = Managers();
		Host.RegisterScene("OptionsScreen", () =>
		{
			OptionsScreen o = Screen<OptionsScreen>("Options");
			o.m_musicOption = Text("Music", o.transform);
			o.m_soundsOption = Text("Sounds", o.transform);
			o.m_languageOption = Text("Language", o.transform);
			o.m_windowedModeText = Text("WindowMode", o.transform);
			o.m_currentResolutionText = Text("Resolution", o.transform);
			Buttons(o.gameObject, "BackButton", "LanguageOptionsButton", "MusicOptionButton", "ResetGameButton", "SoundsOptionButton",
				"SetResolutionButton", "ToggleWindowModeButton", "ResolutionLeftButton", "ResolutionRightButton");
		});
		Go("OptionsScreen");
		OptionsScreen options = Find<OptionsScreen>();
		Assert.Equal("On", options.m_musicOption.text);
		Assert.Equal("en", options.m_languageOption.text);
		Assert.Equal("1024 x 768", options.m_currentResolutionText.text);

		// Click rather than Tap: toggling these opens no scene, so no extra step is needed.
		Click(GameObject.Find("MusicOptionButton").transform.position);
		Assert.Equal("Off", options.m_musicOption.text);
		Assert.False(music.IsEnabled());
		Click(GameObject.Find("SoundsOptionButton").transform.position);
		Assert.Equal("Off", options.m_soundsOption.text);
		Assert.False(SoundManager.Instance.IsEnabled());

		Tap("LanguageOptionsButton");
		// Switching the language to fr also relocalizes the other texts ("Non"). A third press
		// leaves the language on fr, which is then saved.
		Assert.Equal("fr", options.m_languageOption.text);
		Assert.Equal("Non", options.m_musicOption.text);
		Tap("LanguageOptionsButton");
		Assert.Equal("en", options.m_languageOption.text);
		Tap("LanguageOptionsButton");

		// From 1024 x 768, three presses left reach 1920 x 1080, and one press right then gives
		// 640 x 480. So the resolution list wraps around between 1920 x 1080 and 640 x 480.
		for(int i = 0; i < 3; i++)
			Tap("ResolutionLeftButton");
		Assert.Equal("1920 x 1080", options.m_currentResolutionText.text);
		Tap("ResolutionRightButton");
		Assert.Equal("640 x 480", options.m_currentResolutionText.text);
		Tap("SetResolutionButton");
		Assert.Equal(640, UnityEngine.Screen.width);
		Assert.False(UnityEngine.Screen.fullScreen);
		Tap("ToggleWindowModeButton");
		Assert.True(UnityEngine.Screen.fullScreen);
		Assert.Equal(480, UnityEngine.Screen.height);

		Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Leaving with Back is expected to store all six settings in PlayerPrefs.
		Assert.Equal("fr", PlayerPrefs.GetString("Language"));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(640, PlayerPrefs.GetInt("ScreenWidth"));
		Assert.Equal(480, PlayerPrefs.GetInt("ScreenHeight"));
		Assert.Equal(1, PlayerPrefs.GetInt("FullScreen"));

		Go("OptionsScreen");
		Tap("ResetGameButton");
		// Reset is expected to delete the stored settings, which the test checks through the
		// Language and ScreenWidth keys.
		Assert.False(PlayerPrefs.HasKey("Language") || PlayerPrefs.HasKey("ScreenWidth"));
	}

	[Fact]
	public void ControlsRebindSaveAndConfirmLeaving()
	{
		Managers();
		Host.RegisterScene("ControlsScreen", () =>
		{
			ControlsScreen c = Screen<ControlsScreen>("Controls");
			foreach(string key in new[] { "up", "down", "left", "right", "gravity", "camera", "restart", "pause", "invoke" })
				typeof(ControlsScreen).GetField("m_" + key + "Displayer").SetValue(c, Text(key, c.transform).gameObject);
			Buttons(c.gameObject, "UpButton", "DownButton", "LeftButton", "RightButton", "GravityButton", "CameraButton",
				"RestartButton", "PauseButton", "EnterButton", "BackButton", "RestoreToDefaultsButton", "SaveButton");
			c.m_changeInputAvailableMessage = Make("PressAKey", Vector3.zero, c.transform);
			c.m_saveChangesConfirmationObject = Make("Confirm", Vector3.zero, c.transform);
			// The Yes and No buttons sit inside the confirmation object but send to the controls
			// screen. The object starts hidden.
			Buttons<Button>(c.m_saveChangesConfirmationObject.transform, c.gameObject, 0f, "YesToSaveChangesButton", "NoToSaveChangesButton");
			c.m_saveChangesConfirmationObject.SetActiveRecursively(false);
		});
		Go("ControlsScreen");
		ControlsScreen screen = Find<ControlsScreen>();
		// shown reads the text that a key's displayer currently shows, looked up by the key's
		// name.
		Func<string, string> shown = key => GameObject.Find(key).GetComponent<TextMesh>().text;
		Assert.Equal("W", shown("up"));
		Assert.Equal("Enter", shown("invoke"));

		// The same key again is no change: Back leaves at once.
		Tap("EnterButton");
		Assert.True(screen.m_changeInputAvailableMessage.active);
		// Pressing the key that is already bound hides the prompt and counts as no change.
		Press(KeyCode.Return);
		Assert.False(screen.m_changeInputAvailableMessage.active);
		Assert.Equal("Enter", shown("invoke"));
		Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// Saved bindings stay for the next run.
		Go("ControlsScreen");
		Tap("UpButton");
		Press(KeyCode.UpArrow);
		Assert.Equal("UpArrow", shown("up"));
		Tap("SaveButton");
		Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		KeyboardControls.LoadKeyboardSetup();
		Assert.Equal(KeyCode.UpArrow, KeyboardControls.GetKeyCodeForButton(GameButton.Up));

		// Unsaved change: Back asks; No restores the saved bindings and leaves.
		Go("ControlsScreen");
		Tap("DownButton");
		Press(KeyCode.DownArrow);
		// A new binding takes effect before it is saved, so No has to put the saved S back.
		Assert.Equal(KeyCode.DownArrow, KeyboardControls.GetKeyCodeForButton(GameButton.Down));
		Tap("BackButton");
		Assert.Equal("ControlsScreen", Application.loadedLevelName);
		Tap("NoToSaveChangesButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(KeyCode.S, KeyboardControls.GetKeyCodeForButton(GameButton.Down));

		// Restoring the defaults is a change: Yes saves them and leaves.
		Go("ControlsScreen");
		// Restoring the defaults counts as a change even when the shown key (W) is unchanged, so
		// Back asks for confirmation and Yes stores Key_Up.
		Tap("RestoreToDefaultsButton");
		Assert.Equal("W", shown("up"));
		Tap("BackButton");
		Tap("YesToSaveChangesButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal((int)KeyCode.W, PlayerPrefs.GetInt("Key_Up"));
	}

	[Fact]
	public void WorldSelectShowsProgressAndOpensUnlockedWorlds()
	{
		// With ProgressWorld 2, world 1 shows as completed, world 2 as unlocked, and worlds 3 and
		// 4 as locked, with lock sprites visible only on those two.
		PlayerPrefs.SetInt("ProgressWorld", 2);
		Managers(false);
		Host.RegisterScene("WorldSelect", () =>
		{
			WorldSelectScreen ws = Screen<WorldSelectScreen>("WorldSelect");
			ws.worldButtons = Buttons<WorldSelectButton>(ws.transform, ws.gameObject, 4f, "World1", "World2", "World3", "World4");
			foreach(WorldSelectButton w in ws.worldButtons)
			{
				w.gameObject.AddComponent<SpriteObject>();
				w.lockedSprite = Sprite("Lock", w.transform);
				w.unlockedUI = new SpriteData();
				w.lockedUI = new SpriteData();
				w.completedUI = new SpriteData();
			}
			Buttons<Button>(ws.transform, ws.gameObject, 0f, "BackButton");
		});
		Go("WorldSelect");
		WorldSelectButton[] b = Find<WorldSelectScreen>().worldButtons;
		Assert.Same(b[0].completedUI, b[0].spriteController.spriteData);
		Assert.Same(b[1].unlockedUI, b[1].spriteController.spriteData);
		Assert.Same(b[2].lockedUI, b[2].spriteController.spriteData);
		Assert.Equal(new[] { false, false, true, true }, Array.ConvertAll(b, w => w.lockedSprite.visible));

		// Opened without navigation the session has not started: releases are ignored.
		Tap("World2");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
		// After one queued navigation and two steps, releases are handled. The locked World3 still
		// does nothing, while World2 opens level select for world 2.
		LoadManager.Instance.QueueNavigation("WorldSelect");
		Host.Run(2);
		Tap("World3");
		Assert.Equal("WorldSelect", Application.loadedLevelName);
		Tap("World2");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Assert.Equal(2, GameManager.Instance.session.selectedWorld);
		Go("WorldSelect");
		Tap("BackButton");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectShowsPagesScrollsAndOpensLevels()
	{
		// ProgressLevel 3 with golden apples on 1-1 and 1-2 makes level 1 completed, level 2
		// unlocked with one golden apple, and level 4 locked with its apples hidden.
		PlayerPrefs.SetInt("ProgressLevel", 3);
		PlayerPrefs.SetInt("GoldenApples_1-1", 3);
		PlayerPrefs.SetInt("GoldenApples_1-2", 1);
		Managers();
		GameManager.Instance.session.selectedWorld = 1;
		LevelSelect();
		Go("LevelSelect");
		Assert.Equal("LevelGroup-2", Level(7).transform.parent.name);
		Assert.Null(GameObject.Find("Level-13"));
		LevelSelectButton one = Level(1), two = Level(2), four = Level(4);
		Assert.Equal("2", two.levelIndex.text);
		Assert.Same(one.completedBasket, one.basket.spriteData);
		Assert.Same(two.unlockedBasket, two.basket.spriteData);
		Assert.Same(two.goldenApple, two.apples[0].spriteData);
		Assert.Null(two.apples[1].spriteData);
		Assert.Same(four.lockedBasket, four.basket.spriteData);
		Assert.False(four.apples[0].visible);

		// 3 units dragged on empty space would settle back; the slide after release carries it to page 2.
		Drag(new Vector3(4f, -4f, 0f), Vector3.left * 0.25f, 12);
		float x = ContainerX();
		Host.Step();
		Assert.True(x < -3f && ContainerX() < x);
		Host.Run(90);
		Assert.Equal(-10f, ContainerX(), 2);

		Tap("LeftButton");
		Host.Run(30);
		Assert.Equal(0f, ContainerX(), 2);
		Tap("RightButton");
		Host.Run(30);
		Assert.Equal(-10f, ContainerX(), 2);
		Tap("LeftButton");
		Host.Run(30);

		// Tapping locked level 4 does nothing. Tapping level 2 loads Spring02 and records level 2
		// as selected.
		Tap("Level-4");
		Assert.Equal("LevelSelect", Application.loadedLevelName);
		Tap("Level-2");
		Assert.Equal("Spring02", Application.loadedLevelName);
		Assert.Equal(2, GameManager.Instance.session.selectedLevel);
		Go("LevelSelect");
		Tap("BackButton");
		Assert.Equal("WorldSelect", Application.loadedLevelName);

		// With pages of ten, levels 11 and 12 fill part of a second page, linked for the keyboard.
		LevelSelect(false, 5);
		Go("LevelSelect");
		Assert.Equal("LevelGroup-2", Level(12).transform.parent.name);
		// Level 12 on the second page is linked as level 11's right neighbour for the keyboard.
		Assert.Same(Level(12).gameObject, Level(11).buttonMap.m_right);
	}

	[Fact]
	public void KeyboardPointerMovesHighlightsAndInvokes()
	{
		// ProgressLevel 8 unlocks level 7, the level the pointer is moved to.
		PlayerPrefs.SetInt("ProgressLevel", 8);
		Managers();
		GameManager.Instance.session.selectedWorld = 1;
		LevelSelect(true);
		Go("LevelSelect");
		Transform pointer = GameObject.Find("Pointer").transform;
		Assert.True(Level(1).highlight);
		// On 2 x 3 pages, right moves 1 to 2 to 3, and from the row's end it moves to level 7, the
		// first button of page 2. The page then scrolls to -10.
		for(int i = 0; i < 3; i++)
			Press(KeyCode.RightArrow);
		Assert.True(Level(7).highlight && Level(7).highlightSprite.visible);
		Assert.False(Level(1).highlight || Level(3).highlight || Level(3).highlightSprite.visible);
		Host.Run(30);
		Assert.Equal(-10f, ContainerX(), 2);
		Vector3 seven = Level(7).transform.position, was = pointer.position;
		Host.Step();
		// One step later the sprite pointer sits 2 units from level 7 and has moved from where it
		// was.
		Assert.Equal(2f, Vector2.Distance(pointer.position, seven), 2);
		Assert.NotEqual(was, pointer.position);
		Press(KeyCode.Return);
		Host.Step();
		Assert.Equal("Spring07", Application.loadedLevelName);

		MainMenu(true);
		Go("MainMenu");
		Transform arrow = GameObject.Find("Pointer").transform;
		// The arrow sits at the highlighted button plus (1, 1, -1).
		Assert.Equal(GameObject.Find("PlayButton").transform.position + new Vector3(1f, 1f, -1f), arrow.position);
		Assert.False(arrow.GetComponent<BounceEffect>().enabled);
		Press(KeyCode.DownArrow);
		Assert.Equal(GameObject.Find("OptionsButton").transform.position + new Vector3(1f, 1f, -1f), arrow.position);
		Assert.True(arrow.GetComponent<BounceEffect>().enabled);
		Press(KeyCode.Space);
		Host.Step();
		Assert.Equal("OptionsScreen", Application.loadedLevelName);

		// On Android the main menu is expected to end with no KeyboardPointer.
		Host.SetPlatform(RuntimePlatform.Android);
		Go("MainMenu");
		Host.Step();
		Assert.Null(Find<KeyboardPointer>());
	}

	[Fact]
	public void PauseStopsTheLevelAndItsButtonsLeaveIt()
	{
		MusicController music = Managers();
		Host.RegisterScene("PauseScreen", () =>
		{
			PauseScreen p = Screen<PauseScreen>("PauseScreen", true);
			p.musicEnable = Sprite("MusicOff", p.transform);
			p.soundEnable = Sprite("SoundOff", p.transform);
			Text("WorldLevel", p.transform);
			Buttons(p.gameObject, "ResumeButton", "RestartButton", "LevelSelectButton", "MainMenuButton", "MusicButton", "SoundButton");
		});
		Play("Spring04");
		MainHUD hud = GUIManager.Instance.MainHUD;
		SpriteObject hudSprite = GameObject.Find("HUDSprite").GetComponent<SpriteObject>();
		// Escape pauses at once. The step lets the overlay build, which then stops time, hides the
		// HUD, titles the screen "Level 1-4" and muffles the music.
		Press(KeyCode.Escape);
		Host.Step();
		Assert.Equal(0f, Time.timeScale);
		Assert.False(hud.IsInputEnabled() || hudSprite.visible);
		Assert.Equal("Level 1-4", GameObject.Find("WorldLevel").GetComponent<TextMesh>().text);
		Assert.True(music.Muffled);

		PauseScreen pause = Find<PauseScreen>();
		// musicEnable and soundEnable are the "Off" sprites, so they are shown only while music or
		// sounds are off.
		Assert.False(pause.musicEnable.visible || pause.soundEnable.visible);
		Tap("MusicButton");
		Tap("SoundButton");
		Assert.False(music.IsEnabled() || SoundManager.Instance.IsEnabled());
		Assert.True(pause.musicEnable.visible && pause.soundEnable.visible);
		Tap("MusicButton");
		Tap("SoundButton");
		Assert.False(pause.musicEnable.visible || pause.soundEnable.visible);

		Tap("ResumeButton");
		Assert.Null(Find<PauseScreen>());
		Assert.True(hud.IsInputEnabled() && hudSprite.visible);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(music.Muffled);
		Assert.Equal("Spring04", Application.loadedLevelName);

		GameObject player = GameObject.FindGameObjectWithTag("Player");
		string[] to = { "RestartButton", "Spring04", "LevelSelectButton", "LevelSelect", "MainMenuButton", "MainMenu" };
		for(int i = 0; i < to.Length; i += 2)
		{
			// Step 4 starts from level select, where the previous button left, so the level is
			// played again before testing Main Menu.
			if(i == 4)
				Play("Spring04");
			Press(KeyCode.Escape);
			Host.Step();
			Assert.True(music.Muffled);
			Tap(to[i]);
			Assert.Equal(to[i + 1], Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(music.Muffled);
			Assert.Null(Find<PauseScreen>());
		}
		// The player found before the restarts was destroyed by them, which Unity's == reports as
		// null.
		Assert.True(player == null);
	}

	[Fact]
	public void LevelCompletedAwardsApplesRecordsAndUnlocks()
	{
		Managers();
		Host.RegisterScene("LevelCompleted", () =>
		{
			LevelCompletedScreen s = Screen<LevelCompletedScreen>("LevelCompleted", true);
			GameObject[] a = new GameObject[4];
			for(int i = 0; i < 4; i++)
			{
				a[i] = Make("Award" + i, s.transform.position, s.transform);
				SimpleMover m = a[i].AddComponent<SimpleMover>();
				// Award i moves to i - 2 units right of the overlay. The record indicator, award
				// 3, therefore ends at start + (1, 0, 0).
				m.desiredPosition = s.transform.position + new Vector3(i - 2f, 0f, 0f);
				m.moveTime = 0.2f;
			}
			s.levelApple = a[0];
			s.finishedLevelApple = a[1];
			s.bonusRotationsApple = a[2];
			s.newHighscoreIndicator = a[3];
			Text("WorldLevel", s.transform);
			Buttons(s.gameObject, "NextLevelButton", "RestartButton", "LevelSelectButton");
		});
		Play("Spring04", true);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		LevelCompletedScreen done = Finish();
		Vector3 start = done.transform.position;
		Assert.Equal("Level 1-4", GameObject.Find("WorldLevel").GetComponent<TextMesh>().text);
		// After 20 steps only the level apple is bouncing. The finish apple is still at the start,
		// so the awards come in turn.
		Host.Run(20);
		Assert.NotNull(done.levelApple.GetComponent<BounceEffect>());
		Assert.Equal(start, done.finishedLevelApple.transform.position);
		Host.Run(130);
		foreach(GameObject apple in new[] { done.levelApple, done.finishedLevelApple, done.bonusRotationsApple })
			Assert.NotNull(apple.GetComponent<BounceEffect>());
		Assert.Equal(start + new Vector3(1f, 0f, 0f), done.newHighscoreIndicator.transform.position);
		// Three apples are awarded and stored for 1-4, and the progress moves on to level 5.
		Assert.Equal(3, PlayerPrefs.GetInt("GoldenApples_1-4"));
		Assert.Equal(5, PlayerPrefs.GetInt("ProgressLevel"));

		Tap("RestartButton");
		Assert.True(player == null);
		Assert.Equal("Spring04", Application.loadedLevelName);
		Finish();
		Tap("LevelSelectButton");
		Assert.Equal("LevelSelect", Application.loadedLevelName);

		// The last level of a world unlocks and plays level 1 of the next.
		Play("Spring12", true);
		Finish();
		// Next from level 12 of world 1 is expected to open Summer01 and raise ProgressWorld to 2.
		Tap("NextLevelButton");
		Assert.Equal("Summer01", Application.loadedLevelName);
		Assert.Equal(2, PlayerPrefs.GetInt("ProgressWorld"));
	}

	[Fact]
	public void LevelCompletedWithoutApplesOrBonusAwardsOnlyTheFinish()
	{
		// A stored three for 1-4 means one apple is no record, so the indicator is expected to
		// stay at zero and the stored value at 3.
		PlayerPrefs.SetInt("GoldenApples_1-4", 3);
		Managers();
		Host.RegisterScene("LevelCompleted", () =>
		{
			LevelCompletedScreen s = Screen<LevelCompletedScreen>("LevelCompleted", true);
			s.levelApple = Make("Level", Vector3.zero, s.transform);
			s.finishedLevelApple = Make("Finish", Vector3.zero, s.transform);
			s.bonusRotationsApple = Make("Bonus", Vector3.zero, s.transform);
			s.newHighscoreIndicator = Make("Record", Vector3.zero, s.transform);
			foreach(Transform t in s.transform)
				t.gameObject.AddComponent<SimpleMover>().desiredPosition = Vector3.one;
		});
		Play("Spring04", true, false);
		// Four rotations rule out the rotation bonus. With no apple in the level, only the finish
		// apple bounces, and the session count is expected to be one.
		GameManager.Instance.session.rotationCount = 4;
		LevelCompletedScreen done = Finish();
		Host.Run(180);
		Assert.NotNull(done.finishedLevelApple.GetComponent<BounceEffect>());
		Assert.Null(done.levelApple.GetComponent<BounceEffect>() ?? done.bonusRotationsApple.GetComponent<BounceEffect>());
		Assert.Equal(Vector3.zero, done.newHighscoreIndicator.transform.position);
		Assert.Equal(3, PlayerPrefs.GetInt("GoldenApples_1-4"));
		Assert.Equal(1, GameManager.Instance.session.appleCount);
	}

	[Fact]
	public void ScrollStopsAtItsLimitsAndAStillReleaseDoesNotSlide()
	{
		Managers();
		GameManager.Instance.session.selectedWorld = 1;
		LevelSelect();
		Go("LevelSelect");
		Vector3 p = new Vector3(4f, -4f, 0f);
		Mouse(p, true);
		for(int i = 1; i <= 8; i++)
			Mouse(p + Vector3.right * i, true);
		// An 8-unit drag right on page 1 is expected to stop the container at 4. After release it
		// springs back to 0.
		Assert.Equal(4f, ContainerX(), 2);
		Mouse(p + Vector3.right * 8f, false);
		Host.Run(60);
		Assert.Equal(0f, ContainerX(), 2);

		// Held still before letting go: no slide, and the page it is nearest comes back.
		Mouse(p, true);
		// The drag is 3 units left, and the mouse then holds still for one step before release.
		// The container is expected between -3 and -2, with no slide, and to return to 0, page 1.
		Mouse(p + Vector3.left * 3f, true);
		Mouse(p + Vector3.left * 3f, true);
		Mouse(p + Vector3.left * 3f, false);
		Assert.InRange(ContainerX(), -3f, -2f);
		Host.Run(60);
		Assert.Equal(0f, ContainerX(), 2);
	}
}
