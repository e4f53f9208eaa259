// Stand-in for the engine's Rigidbody: a velocity the stand-in physics step applies (no engine gravity).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}
}
