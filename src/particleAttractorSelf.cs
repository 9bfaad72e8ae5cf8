using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class particleAttractorSelf : MonoBehaviour
{
	ParticleSystem ps;
	ParticleSystem.Particle[] m_Particles;

	public float speed = 5f;

	int numParticlesAlive;

	void Start()
	{
		ps = GetComponent<ParticleSystem> ();

		if (!GetComponent<Transform>())
		{
			GetComponent<Transform>();
		}
	}

	void Update()
	{
		// Sized to maxParticles so GetParticles can copy every live particle.
		m_Particles = new ParticleSystem.Particle[ps.main.maxParticles];

		numParticlesAlive = ps.GetParticles(m_Particles);

		// Change only the particles that are alive
		for (int i = 0; i < numParticlesAlive; i++)
		{
			// Each particle is pulled toward the next live particle, the last toward the first, by
			// fraction speed*deltaTime.
			m_Particles[i].position = Vector3.SlerpUnclamped(m_Particles[i].position, m_Particles[(i + 1) % numParticlesAlive].position, speed * Time.deltaTime);
		}

		// Only the first numParticlesAlive entries are written back.
		ps.SetParticles(m_Particles, numParticlesAlive);
	}
}
