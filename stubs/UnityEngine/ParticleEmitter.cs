// Stand-in for the engine's ParticleEmitter: its settings only, no particles are simulated or drawn.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		bool isEnabled = true;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool emit = true;

		/// <summary>Advances the system by deltaTime seconds (nothing to advance here).</summary>
		public void Simulate(float deltaTime) { }
		public void Emit() { }
		public void ClearParticles() { }
	}
}
