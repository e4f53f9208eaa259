// Stand-in for the engine's BoxCollider: a box of size around center in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
		public Vector3 center = Vector3.zero;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = size;
		}
	}
}
