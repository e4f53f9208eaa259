// Stand-in for the engine's Collision: what OnCollisionEnter/Stay/Exit receive about the other side.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get; private set; }
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public ContactPoint[] contacts { get; private set; }
		public Vector3 relativeVelocity { get; private set; }

		internal Collision(Collider other, Rigidbody otherBody, ContactPoint[] contacts, Vector3 relativeVelocity)
		{
			collider = other;
			rigidbody = otherBody;
			gameObject = other.gameObject;
			this.contacts = contacts;
			this.relativeVelocity = relativeVelocity;
		}
	}
}
