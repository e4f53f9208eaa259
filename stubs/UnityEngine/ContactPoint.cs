// Stand-in for the engine's ContactPoint: one point of a Collision.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; private set; }

		internal ContactPoint(Vector3 point)
		{
			this.point = point;
		}
	}
}
