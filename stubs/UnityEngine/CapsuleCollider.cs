// Stand-in for the engine's CapsuleCollider: tested as its box, 2 radius wide and height long along Y.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public float radius = .5f;
		public float height = 2f;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			float d = 2f * radius, h = Mathf.Max(height, d);
			c = Vector3.zero;
			s = new Vector3(d, h, d);
		}
	}
}
