// Stand-in for the engine's ParticleEmitter: counts the particles it would hold and how long each lives (none are drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		List<float> lives = new List<float>();
		float due;

		public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
		public int particleCount { get { return lives.Count; } }

		/// <summary>Advances the system by deltaTime seconds: particles age and die, and new ones appear
		/// at minEmission to maxEmission a second, each living minEnergy to maxEnergy seconds.</summary>
		public void Simulate(float deltaTime)
		{
			for (int i = lives.Count - 1; i >= 0; i--)
				if ((lives[i] -= deltaTime) <= 0f) lives.RemoveAt(i);
			for (due += Random.Range(minEmission, maxEmission) * deltaTime; due >= 1f; due--)
				lives.Add(Random.Range(minEnergy, maxEnergy));
		}
	}
}
