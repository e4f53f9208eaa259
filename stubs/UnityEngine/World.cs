// Stand-in for the engine's player loop: object registry, lifecycle, messages by reflection,
// Invoke, deferred Destroy, Instantiate and level loading. Driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly object NoArg = new object();
		internal static int deferWake;
		internal static bool inFrame;
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, bool>> loads = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static double accumulator;
		static GameObject pressed;

		internal sealed class Pending
		{
			internal MonoBehaviour target;
			internal string method;
			internal float due;
			internal Pending(MonoBehaviour target, string method, float due) { this.target = target; this.method = method; this.due = due; }
		}

		// ---- frame ----

		internal static void Step(float dt)
		{
			inFrame = true;
			try
			{
				Input.BeginFrame();
				Time.frameCount++;
				float scaled = dt * Time.timeScale;
				Time.time += scaled;
				RunStarts();
				accumulator += scaled;
				float fixedDt = Time.fixedDeltaTime;
				// Nothing caps the catch-up fixed steps: one long dt runs FixedUpdate as many
				// times as fits, while Unity limits a frame's time by Time.maximumDeltaTime.
				while (fixedDt > 0f && accumulator >= fixedDt - 1e-6)
				{
					accumulator -= fixedDt;
					Time.deltaTime = fixedDt;
					ForEach("FixedUpdate");
					Physics.Simulate(fixedDt);
				}
				Time.deltaTime = scaled;
				RunStarts();
				Mouse();
				ForEach("Update");
				RunInvokes();
				ForEach("LateUpdate");
				foreach (KeyValuePair<Object, float> d in destroys.ToArray())
					if (d.Value <= Time.time + 1e-6f)
					{
						destroys.Remove(d);
						DestroyNow(d.Key);
					}
				while (loads.Count > 0)
				{
					KeyValuePair<string, bool> l = loads[0];
					loads.RemoveAt(0);
					Load(l.Key, l.Value);
				}
				Screen.EndFrame();
			}
			finally { inFrame = false; }
		}

		static void RunStarts()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m.awoken && !m.started && m.enabled && !m.destroyed && go.Live)
					{
						m.started = true;
						Call(m, "Start");
					}
		}

		static void ForEach(string message)
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed && go.Live) Call(m, message);
		}

		/// <summary>Mouse button 0 through Camera.main: OnMouseDown to the picked collider's object, OnMouseDrag while held after that, OnMouseUp on release.</summary>
		static void Mouse()
		{
			// Only down, drag and up are sent here; Unity also sends OnMouseEnter, OnMouseOver,
			// OnMouseExit and OnMouseUpAsButton.
			if (Input.GetMouseButtonDown(0))
			{
				pressed = null;
				Camera cam = Camera.main;
				if (cam != null)
				{
					Vector3 m = Input.mousePosition;
					Collider hit = Physics.Pick(cam.ScreenToWorldPoint(new Vector3(m.x, m.y, 0f)), cam.transform.forward);
					if (hit != null)
					{
						pressed = hit.gameObject;
						pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			else if (Input.GetMouseButton(0) && pressed != null) pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0))
			{
				if (pressed != null) pressed.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				pressed = null;
			}
		}

		static void RunInvokes()
		{
			foreach (Pending p in invokes.ToArray())
			{
				if (!invokes.Contains(p)) continue;
				if (p.target.destroyed) { invokes.Remove(p); continue; }
				if (p.due > Time.time + 1e-6f) continue;
				invokes.Remove(p);
				MethodInfo mi = Lookup(p.target.GetType(), p.method, 0);
				if (mi == null) Debug.LogWarning("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
				else Run(mi, p.target, null);
			}
		}

		// ---- lifecycle and messages ----

		/// <summary>Awake for the object's scripts not yet awake.</summary>
		internal static void Wake(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour m) Wake(m);
		}

		internal static void Wake(MonoBehaviour m)
		{
			if (m.awoken || m.destroyed) return;
			m.awoken = true;
			Call(m, "Awake");
		}

		static void WakeAll()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.Live) Wake(go);
		}

		/// <summary>The methods of that name declared on the type and its bases up to MonoBehaviour, most derived first.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && !mi.IsGenericMethodDefinition) list.Add(mi);
			return methods[key] = list.ToArray();
		}

		internal static MethodInfo Lookup(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo mi in Methods(type, name))
				if (mi.GetParameters().Length == parameterCount) return mi;
			return null;
		}

		internal static void Call(MonoBehaviour m, string name)
		{
			MethodInfo mi = Lookup(m.GetType(), name, 0);
			if (mi != null) Run(mi, m, null);
		}

		/// <summary>Calls the method; an exception thrown inside is rethrown as it was.</summary>
		static void Run(MethodInfo mi, MonoBehaviour target, object[] args)
		{
			try { mi.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>SendMessage/BroadcastMessage: the method on every script of the object (and its active children when broadcasting).
		/// With an argument: a one-parameter overload that takes it, else a parameterless one; without: a parameterless one or one with an optional parameter.</summary>
		internal static bool Send(GameObject go, string name, object arg, bool require, bool broadcast)
		{
			bool found = false;
			Component[] targets = broadcast ? go.GetComponentsInChildren(typeof(MonoBehaviour)) : go.GetComponents(typeof(MonoBehaviour));
			foreach (Component c in targets)
			{
				if (c.destroyed) continue;
				object[] args = null;
				MethodInfo chosen = null;
				foreach (MethodInfo mi in Methods(c.GetType(), name))
				{
					ParameterInfo[] ps = mi.GetParameters();
					if (arg == NoArg)
					{
						if (ps.Length == 0) { chosen = mi; args = null; break; }
						if (ps.Length == 1 && ps[0].IsOptional && chosen == null) { chosen = mi; args = new[] { ps[0].DefaultValue }; }
					}
					else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
					{
						chosen = mi; args = new[] { arg };
						break;
					}
					else if (ps.Length == 0 && chosen == null) chosen = mi;
				}
				if (chosen == null) continue;
				found = true;
				Run(chosen, (MonoBehaviour)c, args);
			}
			if (!found && require) Debug.LogWarning("SendMessage " + name + " has no receiver!");
			return found;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException) { continue; }
				foreach (Type t in all)
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return types[name] = t;
			}
			throw new ArgumentException("No component class named " + name);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		/// <summary>
		/// Destroyed scripts get no OnDisable or OnDestroy here, unlike Unity, which sends them.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) c.destroyed = true;
				Transform p = go.transform.parent;
				if (p != null) p.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			else if (obj is Component comp) comp.go.components.Remove(comp);
			obj.destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			deferWake++;
			try
			{
				clone = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			}
			finally { deferWake--; }
			clone.name = src.name + "(Clone)";
			clone.transform.localPosition = place ? position : src.transform.position;
			clone.transform.localRotation = place ? rotation : src.transform.rotation;
			foreach (Object o in map.Values)
				if (o is GameObject go && go.Live) Wake(go);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			go.activeFlag = src.activeFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = go;
				go.components.Add(cc);
				map[c] = cc;
				if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
			}
			foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		/// <summary>Copies every field declared below the engine's base classes; see CopyValue for what is copied how.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v;
					if (CopyValue(f.GetValue(src), map, depth, out v)) f.SetValue(dst, v);
				}
		}

		/// <summary>Values, strings and engine objects are copied (engine objects inside the clone re-pointed to their copies);
		/// arrays, List&lt;T&gt; and [Serializable] game classes are copied with their contents treated the same way.
		/// Anything else (dictionaries, delegates, ...) is not copied: the clone keeps what its constructor made, as the engine does not serialize those.</summary>
		static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			if (v is Object o)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped)) copy = mapped;
				return true;
			}
			if (depth > 3) return false;
			Type vt = v.GetType();
			if (v is Array a)
			{
				Array na = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, out e) ? e : a.GetValue(i), i);
				}
				copy = na;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(vt);
				foreach (object item in (IList)v)
				{
					object e;
					nl.Add(CopyValue(item, map, depth + 1, out e) ? e : item);
				}
				copy = nl;
				return true;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && (vt.Namespace == null || !vt.Namespace.StartsWith("System")))
			{
				object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				CopyFields(v, n, map, depth + 1);
				copy = n;
				return true;
			}
			return false;
		}

		// ---- levels ----

		internal static void RequestLoad(string name, bool additive)
		{
			if (inFrame) loads.Add(new KeyValuePair<string, bool>(name, additive));
			else Load(name, additive);
		}

		static void Load(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.kept && go.InScene) DestroyNow(go);
				Application.loadedLevelName = name;
			}
			Action builder;
			// An unknown name has already cleared the scene and set loadedLevelName, with nothing
			// logged. Unity instead logs an error and keeps the current scene.
			if (!scenes.TryGetValue(name, out builder)) return;
			deferWake++;
			try { builder(); }
			finally { deferWake--; }
			WakeAll();
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			invokes.Clear();
			scenes.Clear();
			destroys.Clear();
			loads.Clear();
			accumulator = 0;
			pressed = null;
			deferWake = 0;
			inFrame = false;
		}
	}
}
