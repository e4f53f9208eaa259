// Stand-in for the engine's host side: what the real engine's player does, as calls a test or a
// console program makes (scene builders, prefabs, frame stepping, keys and mouse, world reset).
using System;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Registers the code that builds the named scene (run by Application.LoadLevel/LoadLevelAdditive).</summary>
		public static void RegisterScene(string name, Action builder) { World.scenes[name] = builder; }

		/// <summary>A new object kept out of the scene: no messages, not found, no physics; objects parented under it are part of it. Only its clones wake.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.prefabRoot = true;
			return go;
		}

		/// <summary>One frame: Start for new scripts, fixed steps (FixedUpdate then physics) as the scaled time holds,
		/// mouse messages, Update, due Invokes, LateUpdate, deferred Destroys, then pending level loads.</summary>
		public static void Step(float deltaTime = 1f / 60f) { World.Step(deltaTime); }

		public static void Run(int frames, float dt = 1f / 60f)
		{
			for (int i = 0; i < frames; i++) World.Step(dt);
		}

		/// <summary>Holds or releases a key from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool held) { Input.Set(key, held); }

		/// <summary>Mouse position in screen pixels ((0,0) bottom-left) and whether button 0 is held, from the next frame on.</summary>
		public static void SetMouse(Vector3 screenPosition, bool buttonHeld)
		{
			Input.mousePosition = screenPosition;
			Input.Set(KeyCode.Mouse0, buttonHeld);
		}

		public static void SetPlayerPrefsFile(string path) { PlayerPrefs.SetFilePath(path); }

		public static void SetPlatform(RuntimePlatform p) { Application.platform = p; }

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get { return Application.quit; } }

		/// <summary>Clears the world: every object (kept ones and prefabs too) destroyed at once without messages,
		/// scenes, invokes, pending loads and destroys forgotten; Time, Input, Screen, Application, Physics and PlayerPrefs' memory back to their defaults.</summary>
		public static void Reset()
		{
			World.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.WindowsPlayer;
			Application.quit = false;
			Physics.Reset();
			PlayerPrefs.Reset();
		}
	}
}
