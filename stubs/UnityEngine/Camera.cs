// Stand-in for the engine's Camera, Screen and Resolution: orthographic projection math only, no drawing.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged "MainCamera" on an active scene object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in World.objects)
					if (go.Live && go.tag == "MainCamera")
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		internal float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>Screen pixels from (0,0) bottom-left; z is the distance along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = orthographicSize, w = h * aspect;
			return new Vector3((local.x / w + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * aspect;
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * w, (position.y / Screen.height * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		static readonly int[,] sizes = { { 640, 480 }, { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		public static bool fullScreen { get; set; }

		/// <summary>The fixed list of display modes, smallest first.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				var r = new Resolution[sizes.GetLength(0)];
				for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = sizes[i, 0], height = sizes[i, 1] };
				return r;
			}
		}

		static Resolution? pending;
		static bool pendingFullScreen;

		/// <summary>Called during a frame, the switch happens when the frame is finished, as the engine documents.</summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			pending = new Resolution { width = width, height = height };
			pendingFullScreen = fullscreen;
			if (!World.inFrame) EndFrame();
		}

		internal static void EndFrame()
		{
			if (pending == null) return;
			width = pending.Value.width;
			height = pending.Value.height;
			fullScreen = pendingFullScreen;
			pending = null;
		}

		internal static void Reset() { SetResolution(1024, 768, false); }
	}
}
