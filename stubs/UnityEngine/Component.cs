// Stand-in for the engine's Component, Behaviour and MonoBehaviour (scripts: messages, Invoke).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
	}

	public class Behaviour : Component
	{
		bool on = true;

		/// <summary>Disabled behaviours get no Start, Update, FixedUpdate or LateUpdate.</summary>
		public bool enabled
		{
			get { return on; }
			// Setting this only stores the flag; Unity also calls OnEnable or OnDisable when the
			// value changes.
			set { on = value; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Calls the named method after `time` seconds of game time (at the frame's Invoke step).</summary>
		public void Invoke(string methodName, float time) { World.invokes.Add(new World.Pending(this, methodName, Time.time + time)); }

		public static void print(object message) { Debug.Log(message); }
	}
}
