/*
 * At start, advances the emitter's simulation by m_warmupTime one-second steps, so particles are
 * already present.
 */
using UnityEngine;

public class PrewarmParticles : MonoBehaviour {

	public ParticleEmitter	m_particleEmitter;
	public int				m_warmupTime = 1;

	// Use this for initialization
	public void Start () {

		if (m_particleEmitter != null)
		{
			for (int i = 0; i < m_warmupTime; i++)
			{
				m_particleEmitter.Simulate(1.0f);
			}
		}
	}
}
