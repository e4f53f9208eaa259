// Stand-in for the engine's Object: the base of everything the engine owns (null once destroyed).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextID;
		internal int id = ++nextID;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = Dead(a), bn = Dead(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !Dead(o); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		public override int GetHashCode() { return id; }

		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame, or t seconds of game time from now.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Dead(obj)) World.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!Dead(obj)) World.DestroyNow(obj);
		}

		/// <summary>Keeps the object (its root, with all children) through Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			if (go != null) go.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)World.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)World.Instantiate(original, true, position, rotation);
		}

		/// <summary>Active scene objects' components (or GameObjects) of that type; the array's element type is the type asked.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new System.Collections.Generic.List<Object>();
			foreach (GameObject go in World.objects.ToArray())
			{
				if (!go.Live) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		internal Object ShallowCopy()
		{
			var c = (Object)MemberwiseClone();
			c.id = ++nextID;
			return c;
		}
	}
}
