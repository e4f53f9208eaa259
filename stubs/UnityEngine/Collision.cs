// Stand-in for the engine's Collision: what OnCollisionEnter/Stay/Exit receive about the other side.
namespace UnityEngine
{
	public class Collision
	{
		public Rigidbody rigidbody { get; private set; }
		public GameObject gameObject { get; private set; }
		public Collider collider { get; private set; }
		public ContactPoint[] contacts { get; private set; }

		internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts)
		{
			rigidbody = otherBody;
			gameObject = other.gameObject;
			collider = other;
			this.contacts = contacts;
		}
	}
}
