// Stand-in for the engine's Random: pseudo-random numbers backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>A float from 0 to 1, both included.</summary>
		public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);
		/// <summary>An int from min (included) to max (excluded); min when max is not above min.</summary>
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
