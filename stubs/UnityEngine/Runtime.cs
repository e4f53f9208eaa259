// Stand-in for the engine's Time, Application, Debug, SendMessageOptions and script attributes.
using System;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The frame's time × timeScale (fixedDeltaTime while FixedUpdate runs).</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			deltaTime = time = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum RuntimePlatform
	{
		WindowsPlayer = 2, IPhonePlayer = 8, Android = 11
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.WindowsPlayer;
		internal static bool quit;

		/// <summary>Clears the scene (all but kept objects and prefabs) and builds the named scene; inside a frame it takes effect at the frame's end.</summary>
		public static void LoadLevel(string name) { World.RequestLoad(name, false); }

		/// <summary>Builds the named scene over the current one; loadedLevelName stays.</summary>
		public static void LoadLevelAdditive(string name) { World.RequestLoad(name, true); }

		/// <summary>Asks the host to stop (Host.QuitRequested).</summary>
		public static void Quit() { quit = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }

		// Lines draw nothing here.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	// Editor and inspector attributes: markers only.
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
