// Stand-in for the engine's physics: a plain box-overlap step that moves bodies by their velocity,
// pushes solid pairs apart and sends the trigger and collision messages.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>
		/// Boxes this close still count as touching (the engine's contact offset), so a body resting
		/// on another keeps its contact.
		/// </summary>
		const float Touch = .001f;

		struct Key : System.IEquatable<Key>
		{
			public Collider a, b;
			public bool trigger;

			public bool Equals(Key k)
			{
				return trigger == k.trigger && (ReferenceEquals(a, k.a) && ReferenceEquals(b, k.b) || ReferenceEquals(a, k.b) && ReferenceEquals(b, k.a));
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b) ^ (trigger ? 1 : 0);
			}
		}

		class Contact
		{
			public Key key;
			public Collision toA, toB;
			public float volume;
			public int i, j;
			public bool stay;
		}

		static Dictionary<Key, Contact> contacts = new Dictionary<Key, Contact>();

		internal static void Reset()
		{
			contacts.Clear();
		}

		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!body.isKinematic)
					body.transform.position += body.velocity * dt;

			List<Collider> cs = new List<Collider>();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
				if (Live(c))
					cs.Add(c);
			int n = cs.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				cs[i].WorldBox(out min[i], out max[i]);
				bodies[i] = cs[i].attachedRigidbody;
			}

			List<Contact> found = new List<Contact>();
			for (int i = 0; i < n; i++)
			{
				for (int j = i + 1; j < n; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if ((object)ra == null ? (object)rb == null : ReferenceEquals(ra, rb))
						continue;
					bool trigger = cs[i].isTrigger || cs[j].isTrigger;
					// As in the engine, solid contact needs a body the physics moves.
					if (!trigger && !Moves(ra) && !Moves(rb))
						continue;
					float volume = 1f;
					for (int k = 0; k < 3 && volume > 0f; k++)
						volume *= Mathf.Max(0f, Overlap(min[i], max[i], min[j], max[j], k) + Touch);
					if (volume > 0f)
						found.Add(new Contact { key = new Key { a = cs[i], b = cs[j], trigger = trigger }, volume = volume, i = i, j = j });
				}
			}
			// The deepest solid contacts are settled first, each against the boxes as earlier pushes left them.
			found.Sort((x, y) => y.volume.CompareTo(x.volume));

			Dictionary<Key, Contact> now = new Dictionary<Key, Contact>();
			foreach (Contact contact in found)
			{
				if (!contact.key.trigger && !Settle(contact, min, max, bodies))
					continue;
				now[contact.key] = contact;
			}

			Dictionary<Key, Contact> old = contacts;
			contacts = now;
			List<Contact> current = new List<Contact>(now.Values);
			foreach (Contact c in current)
				c.stay = old.Remove(c.key);
			foreach (Contact c in old.Values)
				Send(c, "Exit");
			foreach (Contact c in current)
				Send(c, c.stay ? "Stay" : "Enter");
		}

		/// <summary>
		/// Pushes the moving side(s) of a solid pair out along the shallowest axis and fills in the
		/// Collision each side receives; false when earlier pushes already parted the pair.
		/// </summary>
		static bool Settle(Contact contact, Vector3[] min, Vector3[] max, Rigidbody[] bodies)
		{
			int i = contact.i, j = contact.j, axis = 0;
			float depth = float.MaxValue;
			for (int k = 0; k < 3; k++)
			{
				float o = Overlap(min[i], max[i], min[j], max[j], k);
				if (o < -Touch)
					return false;
				if (o < depth)
				{
					depth = o;
					axis = k;
				}
			}
			Vector3 lo = new Vector3(Mathf.Max(min[i].x, min[j].x), Mathf.Max(min[i].y, min[j].y), Mathf.Max(min[i].z, min[j].z));
			Vector3 hi = new Vector3(Mathf.Min(max[i].x, max[j].x), Mathf.Min(max[i].y, max[j].y), Mathf.Min(max[i].z, max[j].z));
			Vector3 point = (lo + hi) * .5f;
			// The normal points from b towards a: the way a leaves b.
			Vector3 normal = Axis(axis, Get(min[i] + max[i], axis) < Get(min[j] + max[j], axis) ? -1f : 1f);
			Rigidbody ra = bodies[i], rb = bodies[j];
			if (depth > 0f)
			{
				float share = Moves(ra) && Moves(rb) ? .5f : 1f;
				if (Moves(ra))
					Push(ra, normal, depth * share, min, max, bodies);
				if (Moves(rb))
					Push(rb, -normal, depth * share, min, max, bodies);
			}
			Collider a = contact.key.a, b = contact.key.b;
			contact.toA = new Collision(b, rb, new ContactPoint[] { new ContactPoint(point) });
			contact.toB = new Collision(a, ra, new ContactPoint[] { new ContactPoint(point) });
			return true;
		}

		static void Push(Rigidbody body, Vector3 normal, float distance, Vector3[] min, Vector3[] max, Rigidbody[] bodies)
		{
			Vector3 move = normal * distance;
			body.transform.position += move;
			float into = Vector3.Dot(body.velocity, normal);
			if (into < 0f)
				body.velocity -= normal * into;
			for (int k = 0; k < bodies.Length; k++)
			{
				if (ReferenceEquals(bodies[k], body))
				{
					min[k] += move;
					max[k] += move;
				}
			}
		}

		/// <summary>
		/// Sends OnTrigger/OnCollision + stage to both sides that are still live, each to the
		/// collider's object and to its rigidbody's object when that is another one.
		/// </summary>
		static void Send(Contact c, string stage)
		{
			Key k = c.key;
			if (k.trigger)
			{
				Send(k.a, "OnTrigger" + stage, k.b);
				Send(k.b, "OnTrigger" + stage, k.a);
			}
			else
			{
				Send(k.a, "OnCollision" + stage, c.toA);
				Send(k.b, "OnCollision" + stage, c.toB);
			}
		}

		static void Send(Collider self, string message, object arg)
		{
			if (!Live(self))
				return;
			GameObject g = self.gameObject;
			g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != g && Live(self))
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Enabled, on a live object whose own flag is on (the old engine's `active`).
		/// </summary>
		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.active;
		}

		static bool Moves(Rigidbody body)
		{
			return (object)body != null && !body.isKinematic;
		}

		static float Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB, int k)
		{
			return Mathf.Min(Get(maxA, k), Get(maxB, k)) - Mathf.Max(Get(minA, k), Get(minB, k));
		}

		static float Get(Vector3 v, int k)
		{
			return k == 0 ? v.x : k == 1 ? v.y : v.z;
		}

		static Vector3 Axis(int k, float sign)
		{
			return new Vector3(k == 0 ? sign : 0f, k == 1 ? sign : 0f, k == 2 ? sign : 0f);
		}

		/// <summary>
		/// The nearest enabled collider of an active scene object the ray meets (the engine's mouse
		/// messages use it); the "Ignore Raycast" layer is skipped.
		/// </summary>
		internal static Collider Pick(Vector3 origin, Vector3 direction)
		{
			Collider best = null;
			float bestT = float.MaxValue;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!Live(c) || c.gameObject.layer == 2)
					continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				float t0 = 0f, t1 = float.MaxValue;
				for (int k = 0; k < 3 && t0 <= t1; k++)
				{
					float o = Get(origin, k), d = Get(direction, k), lo = Get(min, k), hi = Get(max, k);
					if (Mathf.Abs(d) < 1e-8f)
					{
						if (o < lo || o > hi)
							t0 = float.MaxValue;
						continue;
					}
					float ta = (lo - o) / d, tb = (hi - o) / d;
					t0 = Mathf.Max(t0, Mathf.Min(ta, tb));
					t1 = Mathf.Min(t1, Mathf.Max(ta, tb));
				}
				if (t0 <= t1 && t0 < bestT)
				{
					best = c;
					bestT = t0;
				}
			}
			return best;
		}
	}
}
