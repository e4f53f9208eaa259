// Stand-in for the engine's GameObject: named holder of components in a transform hierarchy.
// Activity follows the old engine: `active` is the object's own flag (children keep theirs);
// SetActiveRecursively sets the whole tree; an object takes part in the frame when its own flag is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, kept, prefabRoot;
		Transform t;

		/// <summary>
		/// A plain field that takes any string, whereas Unity's tag property throws when set to a
		/// tag that is not defined.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			t = new Transform();
			t.gameObject = this;
			this.components.Add(t);
			World.objects.Add(this);
			foreach (Type type in components) AddComponent(type);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Not destroyed, own flag set, and in the scene (not a prefab).</summary>
		internal bool Live { get { return !destroyed && activeFlag && InScene; } }

		internal bool InScene
		{
			get
			{
				for (Transform p = t; p != null; p = p.parent)
					if (p.gameObject.prefabRoot) return false;
				return true;
			}
		}

		/// <summary>Setting it on wakes the scripts not yet awake.</summary>
		public bool active
		{
			get { return activeFlag; }
			set
			{
				if (activeFlag == value) return;
				activeFlag = value;
				if (value && InScene) World.Wake(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in t.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		/// <summary>
		/// A plain string compare that gives false for a tag that is not defined, whereas Unity
		/// throws for such a tag.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return t;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m && Live && World.deferWake == 0) World.Wake(m);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(World.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type ct = c.GetType(); ct != null; ct = ct.BaseType)
					if (ct.Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			return ToArray(list, type);
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		/// <summary>Components of this object and all below it, depth first; inactive objects only when asked.</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			return ToArray(list, type);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			return (T[])GetComponentsInChildren(typeof(T), includeInactive);
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (activeFlag || includeInactive)
				foreach (Component c in components)
					if (type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in t.children) child.gameObject.Collect(type, includeInactive, list);
		}

		static Component[] ToArray(List<Component> list, Type type)
		{
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return (Component[])a;
		}

		public void SendMessage(string methodName) { World.Send(this, methodName, World.NoArg, true, false); }
		public void SendMessage(string methodName, object value) { World.Send(this, methodName, value, true, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { World.Send(this, methodName, World.NoArg, options == SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { World.Send(this, methodName, value, options == SendMessageOptions.RequireReceiver, false); }

		public void BroadcastMessage(string methodName) { World.Send(this, methodName, World.NoArg, true, true); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { World.Send(this, methodName, parameter, options == SendMessageOptions.RequireReceiver, true); }

		/// <summary>The first active scene object of that name; a name with '/' is a path from a root.</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in World.objects)
					if (go.Live && go.t.parent == null && go.name == parts[0])
					{
						Transform found = parts.Length > 1 ? go.t.Find(parts[1]) : go.t;
						if (found != null && found.gameObject.Live) return found.gameObject;
					}
				return null;
			}
			foreach (GameObject go in World.objects)
				if (go.Live && go.name == name) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in World.objects)
				if (go.Live && go.tag == tag) return go;
			return null;
		}
	}
}
