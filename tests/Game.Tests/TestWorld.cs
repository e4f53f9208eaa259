using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared builders for the tests: every test starts from an empty world with a PlayerPrefs file of its own.
/// </summary>
public abstract class TestWorld : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs");

	protected TestWorld()
	{
		Host.Reset();
		Host.SetPlayerPrefsFile(prefsFile);
	}

	public void Dispose()
	{
		Host.Reset();
		File.Delete(prefsFile);
	}

	/// <summary>A scene object at a position, under a parent when one is given.</summary>
	protected static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>An object with a box collider of the given size.</summary>
	protected static GameObject MakeBox(string name, Vector3 position, Vector3 size, bool isTrigger = false, Transform parent = null)
	{
		GameObject go = Make(name, position, parent);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		return go;
	}

	/// <summary>An orthographic main camera looking down +z.</summary>
	protected static Camera MakeCamera(Vector3 position, float size = 5f)
	{
		GameObject go = Make("Main Camera", position);
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = size;
		return camera;
	}

	/// <summary>The persistent managers, as the game-manager prefab holds them.</summary>
	protected static GameManager MakeManagers(bool temporary = false)
	{
		GameObject go = new GameObject("GameManager");
		GameManager game = go.AddComponent<GameManager>();
		game.temporaryGameManager = temporary;
		go.AddComponent<LoadManager>();
		go.AddComponent<EventSystem>();
		go.AddComponent<SoundManager>();
		go.AddComponent<VFXEventManager>();
		return game;
	}

	/// <summary>A music object listing (event, clip name) pairs, started by one frame.</summary>
	protected static MusicController Music(params object[] list)
	{
		MusicController music = new GameObject("Music").AddComponent<MusicController>();
		music.musicTrackList = new MusicController.MusicTrack[list.Length / 2];
		for(int i = 0; i < list.Length; i += 2)
			music.musicTrackList[i / 2] = new MusicController.MusicTrack { musicEvent = (MusicController.MusicTrackEvent)list[i], musicClipName = (string)list[i + 1] };
		Host.Step();
		return music;
	}

	/// <summary>Holds a key for one frame, then releases it for another.</summary>
	protected static void Press(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}

	/// <summary>Presses and releases the mouse at a world point seen through the main camera.</summary>
	protected static void Click(Vector3 worldPoint)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(worldPoint);
		Host.SetMouse(screen, true);
		Host.Step();
		Host.SetMouse(screen, false);
		Host.Step();
	}

	/// <summary>
	/// Registers a level scene (a name from Levels.xml) holding what every level holds and loads it, as a
	/// scene wakes: main camera with CameraController, "InputManager", WorldManager, GUIManager with its
	/// GUI camera and MainHUD (RotationCountDown and HUDGravityArrow in it), a ground box under the player
	/// and the player; extra builds more in the same scene. Returns the player, not yet started.
	/// </summary>
	protected static GameObject BuildLevel(Vector3 playerAt, Action extra = null, string level = "Spring04")
	{
		Host.RegisterScene(level, () =>
		{
			MakeCamera(new Vector3(playerAt.x, playerAt.y, -10f)).gameObject.AddComponent<CameraController>();
			Make("InputManager", Vector3.zero).AddComponent<GameplayInputManager>();
			Make("WorldManager", Vector3.zero).AddComponent<WorldManager>();
			GUIManager gui = Make("GUIManager", new Vector3(0f, 0f, 1000f)).AddComponent<GUIManager>();
			gui.GUICamera = Make("GUICamera", new Vector3(0f, 0f, 990f), gui.transform).AddComponent<Camera>();
			Transform hud = Make("MainHUD", new Vector3(0f, 0f, 1000f), gui.transform).transform;
			hud.gameObject.AddComponent<MainHUD>();
			Make("HUDGravityArrow", new Vector3(4f, 3f, 1000f), hud).AddComponent<HUDGravityArrow>();
			GameObject count = Make("RotationCountDown", new Vector3(-4f, 3f, 1000f), hud);
			Make("Text", count.transform.position, count.transform).AddComponent<TextMesh>();
			GameObject apple = Make("Apple", count.transform.position, count.transform);
			apple.AddComponent<MeshRenderer>().material = new Material((Shader)null);
			count.AddComponent<RotationCountDown>().apple = apple.transform;
			AddGround(new Vector3(playerAt.x, playerAt.y - 3f, 0f), new Vector3(20f, 1f, 4f));
			MakePlayer(playerAt);
			if(extra != null)
				extra();
		});
		Application.LoadLevel(level);
		return GameObject.FindGameObjectWithTag("Player");
	}

	/// <summary>Solid level geometry: a box collider centred at position.</summary>
	protected static GameObject AddGround(Vector3 position, Vector3 size, string name = "Ground")
	{
		return MakeBox(name, position, size);
	}

	/// <summary>The player as a level holds him: capsule 2 high, rigidbody, RigidbodyController,
	/// PlayerController and an animated sprite child.</summary>
	protected static GameObject MakePlayer(Vector3 position)
	{
		GameObject player = Make("Player", position);
		player.tag = "Player";
		player.AddComponent<CapsuleCollider>();
		player.AddComponent<Rigidbody>();
		player.AddComponent<RigidbodyController>();
		GameObject sprite = Make("Sprite", position, player.transform);
		sprite.AddComponent<SpriteObject>();
		sprite.AddComponent<AnimationController>();
		player.AddComponent<PlayerController>();
		return player;
	}
}
