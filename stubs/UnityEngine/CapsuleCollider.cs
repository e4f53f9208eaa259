// Stand-in for the engine's CapsuleCollider: tested as its box, 2 radius wide and height long along direction.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public float radius = .5f;
		public float height = 2f;
		public Vector3 center;
		/// <summary>
		/// Axis of the height: 0 X, 1 Y, 2 Z.
		/// </summary>
		public int direction = 1;

		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			float d = 2f * radius, h = Mathf.Max(height, d);
			c = center;
			s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}
	}
}
