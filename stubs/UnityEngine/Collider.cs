// Stand-in for the engine's Collider: the base of the box shapes the stand-in physics step tests.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// The world box: the eight corners of the local box turned, scaled and moved by the transform.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				WorldBox(out min, out max);
				return new Bounds((min + max) * .5f, max - min);
			}
		}

		/// <summary>
		/// The rigidbody on this object or the nearest parent holding one.
		/// </summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c, s;
			LocalBox(out c, out s);
			Transform t = transform;
			Vector3 p = t.position, ls = t.lossyScale;
			Quaternion r = t.rotation;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 k = new Vector3(c.x + s.x * ((i & 1) == 0 ? -.5f : .5f), c.y + s.y * ((i & 2) == 0 ? -.5f : .5f), c.z + s.z * ((i & 4) == 0 ? -.5f : .5f));
				Vector3 w = p + r * new Vector3(k.x * ls.x, k.y * ls.y, k.z * ls.z);
				min = new Vector3(Mathf.Min(min.x, w.x), Mathf.Min(min.y, w.y), Mathf.Min(min.z, w.z));
				max = new Vector3(Mathf.Max(max.x, w.x), Mathf.Max(max.y, w.y), Mathf.Max(max.z, w.z));
			}
		}
	}
}
